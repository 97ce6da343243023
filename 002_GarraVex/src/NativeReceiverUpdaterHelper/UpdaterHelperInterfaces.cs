using System.Text;
using UpdaterServiceUtility.Models;

namespace NativeReceiverUpdaterHelper
{
    /// <summary>
    /// Auto update operations used by the plugin info window.
    /// </summary>
    public interface IAutoUpdateHelper
    {
        /// <summary>
        /// Returns the updater service's exit code, or int.MaxValue on failure.
        /// </summary>
        uint CheckForUpdates();

        void AdminCheckForUpdates(string tempLocPath);

        /// <summary>
        /// Chooses the service or the updater program by the previous install type.
        /// </summary>
        void CheckForUpdatesUtil();
    }

    /// <summary>
    /// Wrapper over the native updater helper functions.
    /// </summary>
    public interface INativeUpdaterHelperStub
    {
        AUTOUPADTE_POLICY_OWNER GetAutoUpdatePolicyOwner();

        bool IsPreviousAdminInstall();

        int CopyAUBinariesToTempLoc(StringBuilder tempLocPath);
    }
}
