using System;
using System.Collections.Generic;

namespace UpdaterServiceUtility.Models
{
    /// <summary>
    /// Contents of ObrotroPluginInstallInfo.json: the installers of the last plugin install and
    /// whether a restart is needed.
    /// </summary>
    public class PluginInstallInfo
    {
        public List<Installer> Installers { get; set; }

        public bool RebootRequired { get; set; }
    }

    /// <summary>
    /// One plugin installer and the result of its install.
    /// </summary>
    public class Installer
    {
        public string NameInAppConfig { get; set; }

        public string NameInCatalog { get; set; }

        public string InstallerVersion { get; set; }

        public InstallStatus InstallStatus { get; set; }

        /// <summary>
        /// Stored in UTC.
        /// </summary>
        public DateTime InstallTime { get; set; }
    }

    public enum InstallStatus
    {
        PluginInstalled,
        PluginUpdated,
        PluginInstallFailed
    }

    public enum MessageType
    {
        TriggerUpdate,
        InstallationStatus,
        UpdateUnavailable,
        Disconnect
    }

    /// <summary>
    /// A message exchanged with the updater service over its named pipe, one JSON line each.
    /// </summary>
    public class NamedPipeMessage
    {
        public MessageType MessageType { get; set; }
    }

    public class UpdateMessage : NamedPipeMessage
    {
    }

    /// <summary>
    /// The service's reply once an installation has run.
    /// </summary>
    public class InstallationMessage : NamedPipeMessage
    {
        public uint ExitCode { get; set; }
    }

    /// <summary>
    /// Auto update state as the native updater helper returns it (an int).
    /// </summary>
    public enum AUTOUPDATE_STATE
    {
    }

    /// <summary>
    /// Owner of the auto update policy as the native updater helper returns it (an int).
    /// </summary>
    public enum AUTOUPADTE_POLICY_OWNER
    {
    }
}
