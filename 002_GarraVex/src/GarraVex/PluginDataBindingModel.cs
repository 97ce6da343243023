using System;
using UpdaterServiceUtility.Models;

namespace GarraVex
{
    /// <summary>
    /// This class is used to map an installer to item in the plugin data grid.
    /// </summary>
    public class PluginDataBindingModel
    {
        /// <summary>
        /// Relative path to the checkmark icon.
        /// </summary>
        private const string successImgPath = @"Resources\install_successful.png";

        /// <summary>
        /// Relative path to the red x icon.
        /// </summary>
        private const string failedImgPath = @"Resources\install_failed.png";

        /// <summary>
        /// Get the status of the install based on the install status enum value.
        /// </summary>
        /// <param name="status">InstallStatus enum value</param>
        /// <returns>Install status based on InstallStatus's value.</returns>
        public string GetInstallStatusString(InstallStatus status)
        {
            // Any status other than installed or updated, including unknown values, shows the
            // failed text.
            switch (status)
            {
                case InstallStatus.PluginInstalled:
                    return Resources.Resource.PluginInstalled;
                case InstallStatus.PluginUpdated:
                    return Resources.Resource.PluginUpdated;
                default:
                    return Resources.Resource.PluginFailedToInstall;
            }
        }

        /// <summary>
        /// Plugin's name shown in PIU.
        /// </summary>
        public string PluginNameDetails { get; set; }

        /// <summary>
        /// Status of installation e.g., "Installed at 1/1/2022 9:56 PM" or "Failed to install at 1/1/2022 9:56 PM"
        /// </summary>
        public string PluginStatusTime { get; set; }

        /// <summary>
        /// Path to the image that will be displayed besides the plugin info.
        /// </summary>
        public string PluginInstallIconPath { get; set; }

        /// <summary>
        /// Version of the plugin update that was installed or failed to install.
        /// </summary>
        public string PluginVersion { get; set; }

        public PluginDataBindingModel(Installer installer)
        {
            // Falls back to the catalog name when the config name is null, empty or whitespace.
            PluginNameDetails = !string.IsNullOrWhiteSpace(installer.NameInAppConfig) ? installer.NameInAppConfig : installer.NameInCatalog;
            string leftPad = " ";
            string installStatus = GetInstallStatusString(installer.InstallStatus);
            string rightPad = " ";

            // NOTE: DateTime is stored in UTC, so we need to use ToLocalTime to get the correct local time.
            var localtime = installer.InstallTime.ToLocalTime();
            // ToLocalTime treats an Unspecified kind as UTC and leaves Local values unchanged. For
            // example, status "installed" gives " installed " followed by the local time in the
            // current culture's format.
            PluginStatusTime = leftPad + installStatus + rightPad + localtime.ToString();
            // With InstallerVersion "X" this reads " version: X"; the leading spaces separate the
            // two Runs in the details template.
            PluginVersion = " " + Resources.Resource.Version + " " + installer.InstallerVersion;
            // Only a failed status gets the failed icon; every other status shows the success
            // icon.
            PluginInstallIconPath = installer.InstallStatus == InstallStatus.PluginInstallFailed ? failedImgPath : successImgPath;
        }
    }
}
