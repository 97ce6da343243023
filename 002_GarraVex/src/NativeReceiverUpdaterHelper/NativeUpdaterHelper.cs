/*
 * Declares the platform-invoke entry points into the native updater helper library and the Win32
 * SetEvent function, so managed code can call them as static methods. In the shown code,
 * PluginJsonReader and AutoUpdateHelper call IsPreviousAdminInstall, CopyAUBinariesToTempLoc and
 * WriteUILog directly. NativeUpdaterHelperStub forwards its three interface methods to the
 * matching declarations here.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using UpdaterServiceUtility.Models;

namespace NativeReceiverUpdaterHelper
{
    /// <summary>
    /// Entry points of the native updater helper library.
    /// </summary>
    public static class NativeUpdaterHelper
    {
        [DllImport("ObrotroReceiverUpdaterHelper.dll", EntryPoint = "GetAutoUpdateState", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern AUTOUPDATE_STATE GetAutoUpdateState(IntPtr policyInfo);

        [DllImport("ObrotroReceiverUpdaterHelper.dll", EntryPoint = "GetAutoUpdatePolicyOwner", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern AUTOUPADTE_POLICY_OWNER GetAutoUpdatePolicyOwner();

        /// <summary>
        /// The caller allocates each StringBuilder and passes its capacity in the int that follows
        /// it. With CharSet.Unicode, the native side writes UTF-16 text into those buffers.
        /// </summary>
        [DllImport("ObrotroReceiverUpdaterHelper.dll", EntryPoint = "GetPrimaryStorefrontInfo", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetPrimaryStorefrontInfo([Out][MarshalAs(UnmanagedType.LPWStr)] StringBuilder szStoreURL, int dwStoreURLBuffSize, [Out][MarshalAs(UnmanagedType.LPWStr)] StringBuilder szRegPath, int dwRegPathBuff);

        /// <summary>
        /// The return value is marshaled as a 4-byte Win32 BOOL, the platform-invoke default for
        /// bool.
        /// </summary>
        [DllImport("ObrotroReceiverUpdaterHelper.dll", EntryPoint = "IsPreviousAdminInstall", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern bool IsPreviousAdminInstall();

        /// <summary>
        /// No buffer size is passed with tempLocPath; AutoUpdateHelper gives the builder a capacity
        /// of 260 characters.
        /// </summary>
        [DllImport("ObrotroReceiverUpdaterHelper.dll", EntryPoint = "CopyAUBinariesToTempLoc", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int CopyAUBinariesToTempLoc([Out][MarshalAs(UnmanagedType.LPWStr)] StringBuilder tempLocPath);

        [DllImport("ObrotroReceiverUpdaterHelper.dll", EntryPoint = "WriteUILog", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern void WriteUILog([In][MarshalAs(UnmanagedType.LPWStr)] string log);

        /// <summary>
        /// Without CharSet or CallingConvention, the defaults apply, and the default Winapi
        /// convention is StdCall on Windows.
        /// </summary>
        [DllImport("ObrotroReceiverUpdaterHelper.dll", EntryPoint = "BootstrapUpdaterValidation")]
        public static extern uint BootstrapUpdaterValidation(IntPtr handleToWindow);

        [DllImport("ObrotroReceiverUpdaterHelper.dll", EntryPoint = "CompareSelectedChannelVersion", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int CompareSelectedChannelVersion([Out][MarshalAs(UnmanagedType.LPWStr)] StringBuilder CWACDNVersion, int CWACDNVersionBuffSize, [Out][MarshalAs(UnmanagedType.LPWStr)] StringBuilder CWAInstalledVersion, int CWAInstalledVersionBuffSize);

        [DllImport("ObrotroReceiverUpdaterHelper.dll", EntryPoint = "SetUpdaterCheckStatus")]
        public static extern void SetUpdaterCheckStatus(uint dwStatus);

        /// <summary>
        /// SetLastError is not set, so Marshal.GetLastWin32Error does not reliably report why this
        /// call returned false.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetEvent")]
        public static extern bool SetEvent(IntPtr hEvent);
    }
}
