/*
 * Loads a native feature-flag DLL at run time and exposes its exported queries as managed methods
 * that fall back to defaults. GetFeatureFlagHelper hands out one shared instance, and its
 * constructor loads nothing. Init first tries an explicit folder or the install folder read from
 * the registry, then two folders relative to the application base directory, and looks up each
 * export by name with GetProcAddress. Delegates are bound only when every tested export resolves,
 * so the instance is either fully bound or not bound at all. Each public query calls its delegate
 * when it is set; otherwise, or when the call throws, it returns a fixed per-method default.
 * Callers must therefore run Init first to get library answers, and cannot tell a default from a
 * real answer by the return value alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

namespace FeatureFlagDotNetHelper
{
    /// <summary>
    /// Sealed with a private constructor, so the only instance comes from GetFeatureFlagHelper and
    /// is kept in the static _ClassInstance. The module handle and the bound delegates all live on
    /// that one object and are shared by every caller.
    /// </summary>
    public sealed class FeatureFlagDotNetHelper
    {
        /// <summary>
        /// Declared without a CharSet, so the runtime uses ANSI marshalling and binds the ANSI
        /// entry point of kernel32, and the path is converted to the system code page before the
        /// call. Returns IntPtr.Zero when the module cannot be loaded, and SetLastError keeps the
        /// Win32 error code for Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        public static extern IntPtr LoadLibrary
        ([MarshalAs(UnmanagedType.LPStr)] string lpFileName);

        /// <summary>
        /// ExactSpelling with ANSI stops the runtime from adding a suffix, so the export name
        /// passed in is looked up exactly as written. A name that does not match an export gives
        /// IntPtr.Zero rather than an exception.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = true,
        SetLastError = true)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        /// <summary>
        /// Subkey path relative to a hive root. GetInstallPath opens it first under LocalMachine
        /// and, only when that key cannot be opened, under CurrentUser.
        /// </summary>
        public const string CWARegistryLocation = @"Software\Obrotro\Install\ICA Client";
        /// <summary>
        /// Name of the value read from that subkey. Its text is used as a folder prefix with no
        /// separator added, so it is expected to end in a backslash.
        /// </summary>
        public const string CWALaunchLocation = @"InstallFolder";

        /// <summary>
        /// Folder name inserted between the registry install folder and the DLL name. The
        /// explicit-path branch in IntializeFeatureFlagLibrary does not add it.
        /// </summary>
        public const string Receiver = "Receiver";
        /// <summary>
        /// Starts with a backslash so it can be appended straight onto a folder with no trailing
        /// separator, as in the explicit-path branch. The two fallback loads spell the file name
        /// out themselves and do not use this constant.
        /// </summary>
        public const string FeatureFlagHelperDLL = @"\FeatureFlagHelper.dll";
        /// <summary>
        /// Status reported by the native key lookups. The members take the implicit values 0 and 1
        /// and cross the boundary as plain integers, so their order must match the native
        /// enumeration. Reordering or inserting members would swap the meaning of what the library
        /// reports.
        /// </summary>
        public enum FEATURE_FLAG_STATUS
        {
            /// <summary>
            /// Value 0, which is also default(FEATURE_FLAG_STATUS). A status variable that is
            /// declared but never set reads as found, so a caller that wants to notice an unbound
            /// library should start from FLAG_NOTFOUND.
            /// </summary>
            FLAG_FOUND,
            FLAG_NOTFOUND,
        }

        /// <summary>
        /// Each handler delegate describes the signature of one export, and StdCall must match the
        /// native calling convention. A bool return with no MarshalAs uses the default interop
        /// form, a four-byte Win32 BOOL. The key is sent as a null-terminated UTF-16 string and is
        /// not copied back. The status is passed by pointer, so the native side writes found or not
        /// found straight into the caller's variable.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        delegate bool isFeatureEnabledHandler
            ([In][MarshalAs(UnmanagedType.LPWStr)] StringBuilder strFlagKey,
            ref FEATURE_FLAG_STATUS FeatureFlagStatus);

        /// <summary>
        /// The native function returns the status directly and writes the value into the caller's
        /// buffer, and FlagValSize tells it the buffer length in UTF-16 characters. [Out] on the
        /// StringBuilder makes the marshaller copy the written text back after the call without
        /// sending the builder's contents in.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]

        delegate FEATURE_FLAG_STATUS getFeatureFlagStringValueHandler
            ([In][MarshalAs(UnmanagedType.LPWStr)] StringBuilder strFlagKey,
            [Out][MarshalAs(UnmanagedType.LPWStr)] StringBuilder strFlagVal,
            int FlagValSize);
        /// <summary>
        /// Returns the numeric value itself, so whether the key was found can only be learned from
        /// the status written through the pointer. A return of 0 is ambiguous on its own.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        delegate int getFeatureFlagDwordValueHandler
            ([In][MarshalAs(UnmanagedType.LPWStr)] StringBuilder strFlagKey,
            ref FEATURE_FLAG_STATUS FeatureFlagStatus);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        delegate bool isAuthmanLiteEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        delegate bool isLongLivedTokenEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        delegate bool isConnectionLeaseEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        delegate bool isSentryCrashReportingEnabledHandler();
        /// <summary>
        /// These zero-argument queries pass no strings, so whether their attribute names a CharSet
        /// does not change how they are called. Each returns a four-byte BOOL.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isIcaFileInMemoryEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isSendNetworkInfoToCASEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isHTTPRedirectionEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        delegate bool isUserAgentControllerEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        delegate bool isTokenStoringEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isConfigAccountFromSelfServiceEnabledHandler();
        /// <summary>
        /// Returns a plain int whose meaning is defined by the native side, and the managed wrapper
        /// passes it through unchanged.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate int GetUpdaterChannelingConfigHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isSoftwareRenderingEnabledforSelfServiceHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isAnalyticsBufferingEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isAccountMigrationEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isEdgeWebviewEnabledHandler();
        /// <summary>
        /// The single bool argument is marshalled explicitly as a four-byte BOOL, the same form
        /// used for the return value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isSilentAutoUpdateEnabledHandler([In][MarshalAs(UnmanagedType.Bool)] bool isProcessImpersonationNeeded);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isOverLayGreyScreenRemovalEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool UseWorkspaceBrowserAsSystemBrowserHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isWorkspaceBrowserSSOEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isJumpListSupportEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isStartMenuActionsSupportEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isReconnectionPromptEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isNewLaunchExpEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isPerformanceInstrumentationEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isAppProtectionAntiDllInjectionEnabledHandler();
        /// <summary>
        /// The native side learns the array lengths only from pluginCount, so it must equal the
        /// length of both arrays. Each id is sent as its own UTF-16 string pointer. Because bool is
        /// not blittable, the status array is converted on the way back, and the [Out] attribute is
        /// what makes the runtime copy the native results into the managed array.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        // In the function below, the marshalling for bool arrays cannot be specified as default and should be specified as UnmanagedType.Bool for C++ bool, Ref: https://bit.ly/3kHflJX
        // If there is a mismatch or missing marshalling on bool arrays, the results are disastrous with a random behaviour GetPluginsFeatureFlagStatus() C# interface and its C++ counterpart getPluginsFeatureFlagStatusForCsharp()
        delegate void GetPluginsFeatureFlagStatusHandler(int pluginCount,
            [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] pluginIds,
            [Out][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Bool)] bool[] pluginStatus,
            [In][MarshalAs(UnmanagedType.Bool)] bool isProcessImpersonationNeeded);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isPolicyDocVerificationEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isAppProtectionScreenShotToastEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isQuickDesktopLaunchEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isWorkspaceBrowserGACSEnabledHandler();
        /// <summary>
        /// Like GetUpdaterChannelingConfigHandler, this returns a plain int. Its wrapper uses a
        /// different default (1 rather than 0) when the export is not bound.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate int GetSelectedUpdaterChannelFromLDHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isOpenCWBOutsideCWAEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isMakeWorkBrowserEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isLaunchCEBFromWSUIEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isDesktopViewerPowerSavingEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isNewLaunchExperienceForSFEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isCompressedGroupsEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isDesktopShortcutsViaWSUIEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isSPAOnPremWithCEBEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isQuickDesktopLaunchForSFEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isUnifiedAuthenticationEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isAADSSOEnabledHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate bool isAMLWithCEBEnabledHandler();
        /// <summary>
        /// Module handle from LoadLibrary, IntPtr.Zero until a load succeeds. It can be non-zero
        /// while the delegates are still null, when the DLL loaded but an export was absent, which
        /// is why the early-return check in IntializeFeatureFlagLibrary tests both.
        /// </summary>
        IntPtr _hFeatureFlagHelper;
        /// <summary>
        /// Delegate fields bound from the exports. They are either all assigned together in
        /// IntializeFeatureFlagLibrary or left null. Each public wrapper tests its own field for
        /// null and falls back to a fixed default, so an absent library gives defaults rather than
        /// exceptions from these calls.
        /// </summary>
        isFeatureEnabledHandler _ptrisFeatureEnabledHandler;
        isAuthmanLiteEnabledHandler _ptrisAuthmanLiteEnabledHandler;
        isLongLivedTokenEnabledHandler _ptrisLongLivedTokenEnabledHandler;
        isConnectionLeaseEnabledHandler _ptrisConnectionLeaseEnabledHandler;
        isSentryCrashReportingEnabledHandler _ptrisSentryCrashReportingEnabledHandler;
        isIcaFileInMemoryEnabledHandler _ptrisIcaFileInMemoryEnabledHandler;
        isSendNetworkInfoToCASEnabledHandler _ptrisSendNetworkInfoToCASEnabledHandler;
        isHTTPRedirectionEnabledHandler _ptrisHTTPRedirectionEnabledHandler;
        isUserAgentControllerEnabledHandler _ptrisUserAgentControllerEnabledHandler;
        isTokenStoringEnabledHandler _ptrisTokenStoringEnabledHandler;
        getFeatureFlagStringValueHandler _ptrgetFeatureFlagStringValueHandler;
        getFeatureFlagDwordValueHandler _ptrgetFeatureFlagDwordValueHandler;
        /// <summary>
        /// Holds the single instance, which GetFeatureFlagHelper creates lazily and never replaces.
        /// The handle and delegates loaded by one Init are therefore seen by every later caller.
        /// </summary>
        static FeatureFlagDotNetHelper _ClassInstance;
        isConfigAccountFromSelfServiceEnabledHandler _ptrisConfigAccountFromSelfServiceEnabledHandler;
        GetUpdaterChannelingConfigHandler _ptrGetUpdaterChannelingConfigHandler;
        isSoftwareRenderingEnabledforSelfServiceHandler _ptrisSoftwareRenderingEnabledforSelfServiceHandler;
        isAnalyticsBufferingEnabledHandler _ptrisAnalyticsBufferingEnabledHandler;
        isAccountMigrationEnabledHandler _ptrisAccountMigrationEnabledHandler;
        isEdgeWebviewEnabledHandler _ptrisEdgeWebviewEnabledHandler;
        isSilentAutoUpdateEnabledHandler _ptrisSilentAutoUpdateEnabledHandler;
        isOverLayGreyScreenRemovalEnabledHandler _ptrisOverLayGreyScreenRemovalEnabledHandler;
        UseWorkspaceBrowserAsSystemBrowserHandler _ptrUseWorkspaceBrowserAsSystemBrowserHandler;
        isWorkspaceBrowserSSOEnabledHandler _ptrisWorkspaceBrowserSSOEnabledHandler;
        isJumpListSupportEnabledHandler _ptrisJumpListSupportEnabledHandler;
        isStartMenuActionsSupportEnabledHandler _ptrisStartMenuActionsSupportEnabledHandler;
        isReconnectionPromptEnabledHandler _ptrisReconnectionPromptEnabledHandler;
        isNewLaunchExpEnabledHandler _ptrisNewLaunchExpEnabledHandler;
        isPerformanceInstrumentationEnabledHandler _ptrisPerformanceInstrumentationEnabledHandler;
        isAppProtectionAntiDllInjectionEnabledHandler _ptrisAppProtectionAntiDllInjectionEnabledHandler;
        GetPluginsFeatureFlagStatusHandler _ptrGetPluginsFeatureFlagStatusHandler;
        isPolicyDocVerificationEnabledHandler _ptrisPolicyDocVerificationEnabledHandler;
        isAppProtectionScreenShotToastEnabledHandler _ptrisAppProtectionScreenShotToastEnabledHandler;
        isQuickDesktopLaunchEnabledHandler _ptrisQuickDesktopLaunchEnabledHandler;
        isWorkspaceBrowserGACSEnabledHandler _ptrisWorkspaceBrowserGACSEnabledHandler;
        GetSelectedUpdaterChannelFromLDHandler _ptrGetSelectedUpdaterChannelFromLDHandler;
        isOpenCWBOutsideCWAEnabledHandler _ptrisOpenCWBOutsideCWAEnabledHandler;
        isMakeWorkBrowserEnabledHandler _ptrisMakeWorkBrowserEnabledHandler;
        isLaunchCEBFromWSUIEnabledHandler _ptrisLaunchCEBFromWSUIEnabledHandler;
        isDesktopViewerPowerSavingEnabledHandler _ptrisDesktopViewerPowerSavingEnabledHandler;
        isNewLaunchExperienceForSFEnabledHandler _ptrisNewLaunchExperienceForSFEnabledHandler;
        isCompressedGroupsEnabledHandler _ptrisCompressedGroupsEnabledHandler;
        isDesktopShortcutsViaWSUIEnabledHandler _ptrisDesktopShortcutsViaWSUIEnabledHandler;
        isSPAOnPremWithCEBEnabledHandler _ptrisSPAOnPremWithCEBEnabledHandler;
        isQuickDesktopLaunchForSFEnabledHandler _ptrisQuickDesktopLaunchForSFEnabledHandler;
        isUnifiedAuthenticationEnabledHandler _ptrisUnifiedAuthenticationEnabledHandler;
        isAADSSOEnabledHandler _ptrisAADSSOEnabledHandler;
        isAMLWithCEBEnabledHandler _ptrisAMLWithCEBEnabledHandler;
        /// <summary>
        /// Returns the install folder text from the registry, or an empty string. The LocalMachine
        /// key is used whenever it opens, and CurrentUser is consulted only when it does not. If
        /// the key exists but the value is absent, GetValue returns null, ToString throws, and the
        /// catch returns "", so CurrentUser is not tried in that case either. No registry view is
        /// chosen, so normal registry redirection for 32-bit processes applies.
        /// </summary>
        string GetInstallPath()
        {
            try
            {
                // Starts empty, so when neither hive has the key the method returns "" and
                // IntializeFeatureFlagLibrary goes on to its base-directory locations.
                string strInstallPath = "";
                using (
                    Microsoft.Win32.RegistryKey reg =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(CWARegistryLocation))
                {
                    if (reg != null)
                    {
                        // GetValue returns an object, and ToString gives the text of a string
                        // value. A null result, meaning the value is absent, throws here and ends
                        // in the catch below.
                        strInstallPath = reg.GetValue(CWALaunchLocation).ToString();
                    }
                    else
                    {
                        // Reached only when OpenSubKey returned null for LocalMachine. The
                        // CurrentUser value is read the same way and has the same null behaviour.
                        using (Microsoft.Win32.RegistryKey reg2 =
                            Microsoft.Win32.Registry.CurrentUser.OpenSubKey(CWARegistryLocation))
                        {
                            if (reg2 != null)
                                strInstallPath = reg2.GetValue(CWALaunchLocation).ToString();
                        }

                    }
                }
                return strInstallPath;
            }
            catch (Exception)
            {
                // Any exception from opening or reading either key, including the absent-value
                // case above, becomes an empty path, which the caller treats as no install folder.
                return "";
            }
        }
        /// <summary>
        /// Leaves every delegate field null. Nothing is loaded until Init runs, so an instance
        /// fresh from GetFeatureFlagHelper answers every query with its default.
        /// </summary>
        private FeatureFlagDotNetHelper()
        {
            _hFeatureFlagHelper = IntPtr.Zero;
        }
        /// <summary>
        /// Loads the DLL and binds its exports, returning true only when all the tested exports are
        /// present. It first tries the explicit folder if one is given, otherwise the registry
        /// install folder. If neither produced a handle, it tries the parent-relative and then the
        /// base-relative Receiver folders. Failures inside are swallowed and reported only as
        /// false.
        /// </summary>
        private bool IntializeFeatureFlagLibrary(string path)
        {
            // Fast path for repeated Init calls. Once the handle and all the delegates tested here
            // are set, the method returns true without touching the file system or registry. A new
            // delegate needs adding both here and in the export check further down, or a partly
            // bound state could pass as ready.
            if (((_hFeatureFlagHelper != IntPtr.Zero) && (_ptrisFeatureEnabledHandler != null) && (_ptrisAuthmanLiteEnabledHandler != null) &&
                (_ptrisLongLivedTokenEnabledHandler != null) && (_ptrisConnectionLeaseEnabledHandler != null) && (_ptrgetFeatureFlagStringValueHandler != null) && (_ptrgetFeatureFlagDwordValueHandler != null) && (_ptrisSentryCrashReportingEnabledHandler != null)
                && (_ptrisIcaFileInMemoryEnabledHandler != null) && (_ptrisSendNetworkInfoToCASEnabledHandler != null) && (_ptrisHTTPRedirectionEnabledHandler != null)
                && (_ptrisUserAgentControllerEnabledHandler != null) && (_ptrisTokenStoringEnabledHandler != null) && (_ptrisConfigAccountFromSelfServiceEnabledHandler != null) && (_ptrGetUpdaterChannelingConfigHandler != null)
                && (_ptrisSoftwareRenderingEnabledforSelfServiceHandler != null)  && (_ptrisEdgeWebviewEnabledHandler != null) && (_ptrisAnalyticsBufferingEnabledHandler != null) && (_ptrisAccountMigrationEnabledHandler != null)
                && (_ptrisOverLayGreyScreenRemovalEnabledHandler != null) && (_ptrisSilentAutoUpdateEnabledHandler != null) && (_ptrUseWorkspaceBrowserAsSystemBrowserHandler != null) && (_ptrisJumpListSupportEnabledHandler != null) && (_ptrisStartMenuActionsSupportEnabledHandler != null)
                && (_ptrisReconnectionPromptEnabledHandler != null) && (_ptrisWorkspaceBrowserSSOEnabledHandler != null) && (_ptrisNewLaunchExpEnabledHandler != null) && (_ptrisPerformanceInstrumentationEnabledHandler != null) && (_ptrisAppProtectionAntiDllInjectionEnabledHandler != null)
                && (_ptrGetPluginsFeatureFlagStatusHandler != null) && (_ptrisPolicyDocVerificationEnabledHandler != null) && (_ptrisAppProtectionScreenShotToastEnabledHandler != null) && (_ptrisQuickDesktopLaunchEnabledHandler != null) && (_ptrisWorkspaceBrowserGACSEnabledHandler != null) && (_ptrGetSelectedUpdaterChannelFromLDHandler != null) && (_ptrisOpenCWBOutsideCWAEnabledHandler != null)
                && (_ptrisMakeWorkBrowserEnabledHandler != null) && (_ptrisLaunchCEBFromWSUIEnabledHandler != null) && (_ptrisDesktopViewerPowerSavingEnabledHandler != null) && (_ptrisNewLaunchExperienceForSFEnabledHandler != null) && (_ptrisCompressedGroupsEnabledHandler != null) && (_ptrisDesktopShortcutsViaWSUIEnabledHandler != null) && (_ptrisSPAOnPremWithCEBEnabledHandler != null) && (_ptrisAMLWithCEBEnabledHandler != null) && (_ptrisQuickDesktopLaunchForSFEnabledHandler != null) && (_ptrisUnifiedAuthenticationEnabledHandler != null) && (_ptrisAADSSOEnabledHandler != null)))
                return true;
            else
            {
                // Stays false unless the final binding block runs to the end, so a failed load and
                // an absent export both give false.
                bool returnvalue = false;
                try
                {
                    // An empty path selects the registry lookup. Null is not equal to "", so a
                    // null path takes the else branch, where string concatenation treats null as
                    // empty and the bare "\FeatureFlagHelper.dll" path is tried.
                    if (path == "")
                    {
                        string installDirectory = GetInstallPath();
                        // Example: an install folder of "C:\Prog\App\" gives
                        // "C:\Prog\App\Receiver\FeatureFlagHelper.dll". The registry value
                        // therefore needs its own trailing separator. An empty install path loads
                        // nothing here and leaves the load to the fallbacks.
                        if (!string.IsNullOrEmpty(installDirectory))
                        {
                            string folderpath = installDirectory + Receiver + FeatureFlagHelperDLL;
                            _hFeatureFlagHelper = LoadLibrary(folderpath);
                        }
                    }
                    else
                    {
                        // The caller's path names the folder that directly holds the DLL, and no
                        // Receiver folder is added. For example, "C:\Tools" becomes
                        // "C:\Tools\FeatureFlagHelper.dll". A failure here still falls through to
                        // the relative locations below.
                        _hFeatureFlagHelper = LoadLibrary(path + FeatureFlagHelperDLL);
                    }                                       
                    // Fallbacks are resolved against the application base directory, not the
                    // current directory. The first covers an application in a sibling folder of
                    // Receiver, the second an application in its parent.
                    if (_hFeatureFlagHelper == IntPtr.Zero)
                    {
                        string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                        // Example: with a base directory of "C:\App\Bin\", Path.Combine gives
                        // "C:\App\Bin\..\Receiver\FeatureFlagHelper.dll" and GetFullPath collapses
                        // it to "C:\App\Receiver\FeatureFlagHelper.dll". Passing a full path keeps
                        // LoadLibrary from applying its own search order to a relative name.
                        _hFeatureFlagHelper = LoadLibrary(Path.GetFullPath(Path.Combine(baseDir, @"..\Receiver\FeatureFlagHelper.dll")));
                        if (_hFeatureFlagHelper == IntPtr.Zero)
                        {
                            // With the same base directory this tries
                            // "C:\App\Bin\Receiver\FeatureFlagHelper.dll". If both attempts fail,
                            // the handle stays zero and the method returns false.
                            _hFeatureFlagHelper = LoadLibrary(Path.GetFullPath(Path.Combine(baseDir, @"Receiver\FeatureFlagHelper.dll")));
                        }
                    }
                    // From here on the handle is kept even if the export check fails. The fast
                    // path at the top therefore also requires the delegates, not just the handle.
                    if (_hFeatureFlagHelper != IntPtr.Zero)
                    {
                        // Each lookup uses the exact native export name, which need not match the
                        // managed field or wrapper name. Changing a string here without the
                        // matching native export leaves that pointer zero and fails the whole
                        // binding.
                        IntPtr ptrisFeatureEnabled = GetProcAddress(_hFeatureFlagHelper, "isFeatureEnabled");
                        IntPtr ptrisAuthmanLiteEnabled = GetProcAddress(_hFeatureFlagHelper, "isAuthmanLiteEnabled");
                        IntPtr ptrisLongLivedTokenEnabled = GetProcAddress(_hFeatureFlagHelper, "isLongLivedTokenEnabled");
                        IntPtr ptrisConnectionLeaseEnabled = GetProcAddress(_hFeatureFlagHelper, "isConnectionLeaseEnabled");
                        IntPtr ptrisSentryCrashReportingEnabled = GetProcAddress(_hFeatureFlagHelper, "isSentryCrashReportingEnabled");
                        IntPtr ptrisIcaFileInMemoryEnabled = GetProcAddress(_hFeatureFlagHelper, "isIcaFileInMemoryEnabled");
                        IntPtr ptrisSendNetworkInfoToCASEnabled = GetProcAddress(_hFeatureFlagHelper, "isSendNetworkInfoToCASEnabled");
                        IntPtr ptrisHTTPRedirectionEnabled = GetProcAddress(_hFeatureFlagHelper, "isHTTPRedirectionEnabled");
                        IntPtr ptrisUserAgentControllerEnabled = GetProcAddress(_hFeatureFlagHelper, "isUserAgentControllerEnabled");
                        IntPtr ptrisTokenStoringEnabled = GetProcAddress(_hFeatureFlagHelper, "isTokenStoringEnabled");
                        IntPtr ptrgetFeatureFlagStringValue = GetProcAddress(_hFeatureFlagHelper, "getFeatureFlagStringValue");
                        IntPtr ptrgetFeatureFlagDwordValue = GetProcAddress(_hFeatureFlagHelper, "getFeatureFlagDwordValue");
                        IntPtr ptrisConfigAccountFromSelfServiceEnabled = GetProcAddress(_hFeatureFlagHelper, "isConfigAccountFromSelfServiceEnabled");
                        IntPtr ptrGetUpdaterChannelingConfig = GetProcAddress(_hFeatureFlagHelper, "GetUpdaterChannelingConfig");
                        IntPtr ptrisSoftwareRenderingEnabledforSelfService = GetProcAddress(_hFeatureFlagHelper, "isSoftwareRenderingEnabledforSelfService");
                        IntPtr ptrisEdgeWebviewEnabled = GetProcAddress(_hFeatureFlagHelper, "isEdgeWebviewEnabled");
                        IntPtr ptrisAnalyticsBufferingEnabled = GetProcAddress(_hFeatureFlagHelper, "isAnalyticsBufferingEnabled");
                        IntPtr ptrisAccountMigrationEnabled = GetProcAddress(_hFeatureFlagHelper, "isAccountMigrationEnabled");
                        IntPtr ptrisSilentAutoUpdateEnabled = GetProcAddress(_hFeatureFlagHelper, "isSilentAutoUpdateEnabled");
                        IntPtr ptrisOverLayGreyScreenRemovalEnabled = GetProcAddress(_hFeatureFlagHelper, "isOverLayGreyScreenRemovalEnabled");
                        IntPtr ptrUseWorkspaceBrowserAsSystemBrowser = GetProcAddress(_hFeatureFlagHelper, "UseWorkspaceBrowserAsSystemBrowser");
                        IntPtr ptrisJumpListSupportEnabled = GetProcAddress(_hFeatureFlagHelper, "isJumpListSupportEnabled");
                        IntPtr ptrisStartMenuActionsSupportEnabled = GetProcAddress(_hFeatureFlagHelper, "isStartMenuActionsSupportEnabled");
                        IntPtr ptrisReconnectionPromptEnabled = GetProcAddress(_hFeatureFlagHelper, "isReconnectionPromptEnabled");
                        IntPtr ptrisWorkspaceBrowserSSOEnabled = GetProcAddress(_hFeatureFlagHelper, "isWorkspaceBrowserSSOEnabled");
                        IntPtr ptrisNewLaunchExpEnabled = GetProcAddress(_hFeatureFlagHelper, "isNewLaunchExpEnabled");
                        IntPtr ptrisPerformanceInstrumentationEnabled = GetProcAddress(_hFeatureFlagHelper, "isPerformanceInstrumentationEnabled");
                        IntPtr ptrisAppProtectionAntiDllInjectionEnabled = GetProcAddress(_hFeatureFlagHelper, "isAppProtectionAntiDllInjectionEnabled");
                        // The export name differs from the managed wrapper
                        // GetPluginsFeatureFlagStatus. Renaming either side needs this string kept
                        // in step with the native export.
                        IntPtr ptrGetPluginsFeatureFlagStatus = GetProcAddress(_hFeatureFlagHelper, "getPluginsFeatureFlagStatusForCsharp");
                        IntPtr ptrisPolicyDocVerificationEnabled = GetProcAddress(_hFeatureFlagHelper, "isPolicyDocVerificationEnabled");
                        IntPtr ptrisAppProtectionScreenShotToastEnabled = GetProcAddress(_hFeatureFlagHelper, "isAppProtectionScreenShotToastEnabled");
                        IntPtr ptrisQuickDesktopLaunchEnabled = GetProcAddress(_hFeatureFlagHelper, "isQuickDesktopLaunchEnabled");
                        IntPtr ptrisWorkspaceBrowserGACSEnabled = GetProcAddress(_hFeatureFlagHelper, "isWorkspaceBrowserGACSEnabled");
                        IntPtr ptrGetSelectedUpdaterChannelFromLD = GetProcAddress(_hFeatureFlagHelper, "GetSelectedUpdaterChannelFromLD");
                        IntPtr ptrisOpenCWBOutsideCWAEnabled = GetProcAddress(_hFeatureFlagHelper, "isOpenCWBOutsideCWAEnabled");
                        IntPtr ptrisMakeWorkBrowserEnabled = GetProcAddress(_hFeatureFlagHelper, "isMakeWorkBrowserEnabled");
                        IntPtr ptrisLaunchCEBFromWSUIEnabled = GetProcAddress(_hFeatureFlagHelper, "isLaunchCEBFromWSUIEnabled");
                        IntPtr ptrisDesktopViewerPowerSavingEnabled = GetProcAddress(_hFeatureFlagHelper, "isDesktopViewerPowerSavingEnabled");
                        IntPtr ptrisNewLaunchExperienceForSFEnabled = GetProcAddress(_hFeatureFlagHelper, "isNewLaunchExperienceForSFEnabled");
                        IntPtr ptrisCompressedGroupsEnabled = GetProcAddress(_hFeatureFlagHelper, "isCompressedGroupsEnabled");
                        IntPtr ptrisDesktopShortcutsViaWSUIEnabled = GetProcAddress(_hFeatureFlagHelper, "isDesktopShortcutsViaWSUIEnabled");
                        IntPtr ptrisSPAOnPremWithCEBEnabled = GetProcAddress(_hFeatureFlagHelper, "isSPAOnPremWithCEBEnabled");
                        IntPtr ptrisQuickDesktopLaunchForSFEnabled = GetProcAddress(_hFeatureFlagHelper, "isQuickDesktopLaunchForSFEnabled");
                        IntPtr ptrisUnifiedAuthenticationEnabled = GetProcAddress(_hFeatureFlagHelper, "isUnifiedAuthenticationEnabled");
                        IntPtr ptrisAADSSOEnabled = GetProcAddress(_hFeatureFlagHelper, "isAADSSOEnabled");
                        IntPtr ptrisAMLWithCEBEnabled = GetProcAddress(_hFeatureFlagHelper, "isAMLWithCEBEnabled");
                        // All-or-nothing: if any one of the tested exports is absent, none of the
                        // delegates is assigned, and the wrappers keep returning their defaults
                        // even for exports that did resolve. A DLL lacking a single newer export
                        // therefore turns off every flag query.
                        if ((ptrisFeatureEnabled != IntPtr.Zero) && (ptrgetFeatureFlagStringValue != IntPtr.Zero) &&
                             (ptrgetFeatureFlagDwordValue != IntPtr.Zero) && (ptrisAuthmanLiteEnabled != IntPtr.Zero)
                            && (ptrisLongLivedTokenEnabled != IntPtr.Zero) && (ptrisConnectionLeaseEnabled != IntPtr.Zero)
                            && (ptrisSentryCrashReportingEnabled != IntPtr.Zero) && (ptrisIcaFileInMemoryEnabled != IntPtr.Zero)
                            && (ptrisSendNetworkInfoToCASEnabled != IntPtr.Zero) && (ptrisHTTPRedirectionEnabled != IntPtr.Zero)
                            && (ptrisUserAgentControllerEnabled != IntPtr.Zero) && (ptrisConfigAccountFromSelfServiceEnabled != IntPtr.Zero) && (ptrisTokenStoringEnabled != IntPtr.Zero) && (ptrGetUpdaterChannelingConfig != IntPtr.Zero) && (ptrisSoftwareRenderingEnabledforSelfService != IntPtr.Zero) && (ptrisEdgeWebviewEnabled != IntPtr.Zero) && (ptrisAnalyticsBufferingEnabled != IntPtr.Zero) && (ptrisAccountMigrationEnabled != IntPtr.Zero) && (ptrisSilentAutoUpdateEnabled != IntPtr.Zero) && (ptrisOverLayGreyScreenRemovalEnabled != IntPtr.Zero) && (ptrUseWorkspaceBrowserAsSystemBrowser != IntPtr.Zero) && (ptrisWorkspaceBrowserSSOEnabled != IntPtr.Zero) && (ptrisJumpListSupportEnabled != IntPtr.Zero) && (ptrisStartMenuActionsSupportEnabled != IntPtr.Zero) &&
                             (ptrisReconnectionPromptEnabled != IntPtr.Zero) && (ptrisNewLaunchExpEnabled != IntPtr.Zero) && (ptrisPerformanceInstrumentationEnabled != IntPtr.Zero) && (ptrisAppProtectionAntiDllInjectionEnabled != IntPtr.Zero) && (ptrGetPluginsFeatureFlagStatus != IntPtr.Zero) && (ptrisPolicyDocVerificationEnabled != IntPtr.Zero) && (ptrisAppProtectionScreenShotToastEnabled != IntPtr.Zero) && (ptrisQuickDesktopLaunchEnabled != IntPtr.Zero) && (ptrisWorkspaceBrowserGACSEnabled != IntPtr.Zero) && (ptrGetSelectedUpdaterChannelFromLD != IntPtr.Zero) && (ptrisOpenCWBOutsideCWAEnabled != IntPtr.Zero)
                             && (ptrisMakeWorkBrowserEnabled != IntPtr.Zero) && (ptrisLaunchCEBFromWSUIEnabled != IntPtr.Zero) && (ptrisDesktopViewerPowerSavingEnabled != IntPtr.Zero) && (ptrisNewLaunchExperienceForSFEnabled != IntPtr.Zero) && (ptrisCompressedGroupsEnabled != IntPtr.Zero) && (ptrisDesktopShortcutsViaWSUIEnabled != IntPtr.Zero) && (ptrisSPAOnPremWithCEBEnabled != IntPtr.Zero) && (ptrisAMLWithCEBEnabled != IntPtr.Zero) && (ptrisQuickDesktopLaunchForSFEnabled != IntPtr.Zero) && (ptrisUnifiedAuthenticationEnabled != IntPtr.Zero) && (ptrisAADSSOEnabled != IntPtr.Zero))
                        {
                            // GetDelegateForFunctionPointer wraps the raw address in a callable
                            // delegate built from the handler type's signature and attributes. If
                            // that type does not match the real native signature, the failure
                            // shows up during later calls, not here. The delegates stay usable
                            // only while the module stays loaded, and this class does not release
                            // it.
                            _ptrisFeatureEnabledHandler = (isFeatureEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisFeatureEnabled, typeof(isFeatureEnabledHandler));
                            _ptrisAuthmanLiteEnabledHandler = (isAuthmanLiteEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisAuthmanLiteEnabled, typeof(isAuthmanLiteEnabledHandler));
                            _ptrisLongLivedTokenEnabledHandler = (isLongLivedTokenEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisLongLivedTokenEnabled, typeof(isLongLivedTokenEnabledHandler));
                            _ptrisConnectionLeaseEnabledHandler = (isConnectionLeaseEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisConnectionLeaseEnabled, typeof(isConnectionLeaseEnabledHandler));
                            _ptrisSentryCrashReportingEnabledHandler = (isSentryCrashReportingEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisSentryCrashReportingEnabled, typeof(isSentryCrashReportingEnabledHandler));
                            _ptrisIcaFileInMemoryEnabledHandler = (isIcaFileInMemoryEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisIcaFileInMemoryEnabled, typeof(isIcaFileInMemoryEnabledHandler));
                            _ptrisSendNetworkInfoToCASEnabledHandler = (isSendNetworkInfoToCASEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisSendNetworkInfoToCASEnabled, typeof(isSendNetworkInfoToCASEnabledHandler));
                            _ptrisHTTPRedirectionEnabledHandler = (isHTTPRedirectionEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisHTTPRedirectionEnabled, typeof(isHTTPRedirectionEnabledHandler));
                            _ptrisUserAgentControllerEnabledHandler = (isUserAgentControllerEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisUserAgentControllerEnabled, typeof(isUserAgentControllerEnabledHandler));
                            _ptrisTokenStoringEnabledHandler = (isTokenStoringEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisTokenStoringEnabled, typeof(isTokenStoringEnabledHandler));
                            _ptrgetFeatureFlagStringValueHandler = (getFeatureFlagStringValueHandler)Marshal.GetDelegateForFunctionPointer(ptrgetFeatureFlagStringValue, typeof(getFeatureFlagStringValueHandler));
                            _ptrgetFeatureFlagDwordValueHandler = (getFeatureFlagDwordValueHandler)Marshal.GetDelegateForFunctionPointer(ptrgetFeatureFlagDwordValue, typeof(getFeatureFlagDwordValueHandler));
                            _ptrisConfigAccountFromSelfServiceEnabledHandler = (isConfigAccountFromSelfServiceEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisConfigAccountFromSelfServiceEnabled, typeof(isConfigAccountFromSelfServiceEnabledHandler));
                            _ptrGetUpdaterChannelingConfigHandler = (GetUpdaterChannelingConfigHandler)Marshal.GetDelegateForFunctionPointer(ptrGetUpdaterChannelingConfig, typeof(GetUpdaterChannelingConfigHandler));
                            _ptrisSoftwareRenderingEnabledforSelfServiceHandler = (isSoftwareRenderingEnabledforSelfServiceHandler)Marshal.GetDelegateForFunctionPointer(ptrisSoftwareRenderingEnabledforSelfService, typeof(isSoftwareRenderingEnabledforSelfServiceHandler));
                            _ptrisAnalyticsBufferingEnabledHandler = (isAnalyticsBufferingEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisAnalyticsBufferingEnabled, typeof(isAnalyticsBufferingEnabledHandler));
                            _ptrisAccountMigrationEnabledHandler = (isAccountMigrationEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisAccountMigrationEnabled, typeof(isAccountMigrationEnabledHandler));
                            _ptrisEdgeWebviewEnabledHandler = (isEdgeWebviewEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisEdgeWebviewEnabled, typeof(isEdgeWebviewEnabledHandler));
                            _ptrisSilentAutoUpdateEnabledHandler = (isSilentAutoUpdateEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisSilentAutoUpdateEnabled, typeof(isSilentAutoUpdateEnabledHandler));
                            _ptrisOverLayGreyScreenRemovalEnabledHandler = (isOverLayGreyScreenRemovalEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisOverLayGreyScreenRemovalEnabled, typeof(isOverLayGreyScreenRemovalEnabledHandler));
                            _ptrUseWorkspaceBrowserAsSystemBrowserHandler = (UseWorkspaceBrowserAsSystemBrowserHandler)Marshal.GetDelegateForFunctionPointer(ptrUseWorkspaceBrowserAsSystemBrowser, typeof(UseWorkspaceBrowserAsSystemBrowserHandler));
                            _ptrisWorkspaceBrowserSSOEnabledHandler = (isWorkspaceBrowserSSOEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisWorkspaceBrowserSSOEnabled, typeof(isWorkspaceBrowserSSOEnabledHandler));
                            _ptrisJumpListSupportEnabledHandler = (isJumpListSupportEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisJumpListSupportEnabled, typeof(isJumpListSupportEnabledHandler));
                            _ptrisStartMenuActionsSupportEnabledHandler = (isStartMenuActionsSupportEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisStartMenuActionsSupportEnabled, typeof(isStartMenuActionsSupportEnabledHandler));
                            _ptrisReconnectionPromptEnabledHandler = (isReconnectionPromptEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisReconnectionPromptEnabled, typeof(isReconnectionPromptEnabledHandler));
                            _ptrisNewLaunchExpEnabledHandler = (isNewLaunchExpEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisNewLaunchExpEnabled, typeof(isNewLaunchExpEnabledHandler));
                            _ptrisPerformanceInstrumentationEnabledHandler = (isPerformanceInstrumentationEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisPerformanceInstrumentationEnabled, typeof(isPerformanceInstrumentationEnabledHandler));
                            _ptrisAppProtectionAntiDllInjectionEnabledHandler = (isAppProtectionAntiDllInjectionEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisAppProtectionAntiDllInjectionEnabled, typeof(isAppProtectionAntiDllInjectionEnabledHandler));
                            _ptrGetPluginsFeatureFlagStatusHandler = (GetPluginsFeatureFlagStatusHandler)Marshal.GetDelegateForFunctionPointer(ptrGetPluginsFeatureFlagStatus, typeof(GetPluginsFeatureFlagStatusHandler));
                            _ptrisPolicyDocVerificationEnabledHandler = (isPolicyDocVerificationEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisPolicyDocVerificationEnabled, typeof(isPolicyDocVerificationEnabledHandler));
                            _ptrisAppProtectionScreenShotToastEnabledHandler = (isAppProtectionScreenShotToastEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisAppProtectionScreenShotToastEnabled, typeof(isAppProtectionScreenShotToastEnabledHandler));
                            _ptrisQuickDesktopLaunchEnabledHandler = (isQuickDesktopLaunchEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisQuickDesktopLaunchEnabled, typeof(isQuickDesktopLaunchEnabledHandler));
                            _ptrisWorkspaceBrowserGACSEnabledHandler = (isWorkspaceBrowserGACSEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisWorkspaceBrowserGACSEnabled, typeof(isWorkspaceBrowserGACSEnabledHandler));
                            _ptrGetSelectedUpdaterChannelFromLDHandler = (GetSelectedUpdaterChannelFromLDHandler)Marshal.GetDelegateForFunctionPointer(ptrGetSelectedUpdaterChannelFromLD, typeof(GetSelectedUpdaterChannelFromLDHandler));
                            _ptrisOpenCWBOutsideCWAEnabledHandler = (isOpenCWBOutsideCWAEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisOpenCWBOutsideCWAEnabled, typeof(isOpenCWBOutsideCWAEnabledHandler));
                            _ptrisMakeWorkBrowserEnabledHandler = (isMakeWorkBrowserEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisMakeWorkBrowserEnabled, typeof(isMakeWorkBrowserEnabledHandler));
                            _ptrisLaunchCEBFromWSUIEnabledHandler = (isLaunchCEBFromWSUIEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisLaunchCEBFromWSUIEnabled, typeof(isLaunchCEBFromWSUIEnabledHandler));
                            _ptrisDesktopViewerPowerSavingEnabledHandler = (isDesktopViewerPowerSavingEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisDesktopViewerPowerSavingEnabled, typeof(isDesktopViewerPowerSavingEnabledHandler));
                            _ptrisNewLaunchExperienceForSFEnabledHandler = (isNewLaunchExperienceForSFEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisNewLaunchExperienceForSFEnabled, typeof(isNewLaunchExperienceForSFEnabledHandler));
                            _ptrisCompressedGroupsEnabledHandler = (isCompressedGroupsEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisCompressedGroupsEnabled, typeof(isCompressedGroupsEnabledHandler));
                            _ptrisDesktopShortcutsViaWSUIEnabledHandler = (isDesktopShortcutsViaWSUIEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisDesktopShortcutsViaWSUIEnabled, typeof(isDesktopShortcutsViaWSUIEnabledHandler));
                            _ptrisSPAOnPremWithCEBEnabledHandler = (isSPAOnPremWithCEBEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisSPAOnPremWithCEBEnabled, typeof(isSPAOnPremWithCEBEnabledHandler));
                            _ptrisAMLWithCEBEnabledHandler = (isAMLWithCEBEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisAMLWithCEBEnabled, typeof(isAMLWithCEBEnabledHandler));
                            _ptrisQuickDesktopLaunchForSFEnabledHandler = (isQuickDesktopLaunchForSFEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisQuickDesktopLaunchForSFEnabled, typeof(isQuickDesktopLaunchForSFEnabledHandler));
                            _ptrisUnifiedAuthenticationEnabledHandler = (isUnifiedAuthenticationEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisUnifiedAuthenticationEnabled, typeof(isUnifiedAuthenticationEnabledHandler));
                            _ptrisAADSSOEnabledHandler = (isAADSSOEnabledHandler)Marshal.GetDelegateForFunctionPointer(ptrisAADSSOEnabled, typeof(isAADSSOEnabledHandler));
                            // The only place a fresh load reports success. After this, later Init
                            // calls take the fast path at the top.
                            returnvalue = true;
                        }
                    }
                }
                catch
                {
                }
                // Exceptions from loading or binding were swallowed above, so the caller sees only
                // false with no error detail.
                return returnvalue;
            }
        }
        /// <summary>
        /// Lazily creates the shared instance without loading anything. Callers still need Init
        /// before the queries return values from the library.
        /// </summary>
        public static FeatureFlagDotNetHelper GetFeatureFlagHelper()
        {
            if (_ClassInstance == null)
            {
                _ClassInstance = new FeatureFlagDotNetHelper();
            }
            return _ClassInstance;
        }
        /// <summary>
        /// Thin entry point over IntializeFeatureFlagLibrary, where the default "" selects the
        /// registry-based lookup. Calling it again after a success returns true at once without
        /// reloading.
        /// </summary>
        public bool Init(string path = "")
        {
            return IntializeFeatureFlagLibrary(path);

        }
        /// <summary>
        /// Returns false when the library is not bound or the call throws, and leaves
        /// FeatureFlagStatus as the caller passed it. For example, a caller starting from
        /// FLAG_NOTFOUND that gets false with FLAG_NOTFOUND cannot tell an unbound library from an
        /// unknown key. One starting from the default FLAG_FOUND would still read FLAG_FOUND.
        /// </summary>
        public bool isFeatureEnabled(string strFeatureKey,
                                     ref FEATURE_FLAG_STATUS FeatureFlagStatus)
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisFeatureEnabledHandler != null)
                {
                    // A fresh StringBuilder carries the key. A null key gives an empty builder, so
                    // the native side receives an empty string rather than a null pointer.
                    returnvalue = _ptrisFeatureEnabledHandler(new StringBuilder(strFeatureKey), ref FeatureFlagStatus);
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to true, so without the library, or if the native call throws, this feature
        /// counts as on. Every boolean wrapper below follows the same pattern: a fixed default that
        /// only a successful native call overwrites, each with its own default.
        /// </summary>
        public bool isAuthmanLiteEnabled()
        {
            bool returnvalue = true;
            try
            {
                if (_ptrisAuthmanLiteEnabledHandler != null)
                {
                    returnvalue = _ptrisAuthmanLiteEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Same shape as isAuthmanLiteEnabled, and also treats an unbound library or a throwing
        /// call as enabled.
        /// </summary>
        public bool isLongLivedTokenEnabled()
        {
            bool returnvalue = true;
            try
            {
                if (_ptrisLongLivedTokenEnabledHandler != null)
                {
                    returnvalue = _ptrisLongLivedTokenEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to true, and the native answer replaces it only when the delegate is bound and
        /// the call returns normally.
        /// </summary>
        public bool isConnectionLeaseEnabled()
        {
            bool returnvalue = true;
            try
            {
                if (_ptrisConnectionLeaseEnabledHandler != null)
                {
                    returnvalue = _ptrisConnectionLeaseEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
       
        /// <summary>
        /// Defaults to true when the library is not bound or the call throws.
        /// </summary>
        public bool isSentryCrashReportingEnabled()
        {
            bool returnvalue = true;
            try
            {
                if (_ptrisSentryCrashReportingEnabledHandler != null)
                {
                    returnvalue = _ptrisSentryCrashReportingEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false. The returns inside both the try and the catch give the same result as
        /// the single trailing return used by most other wrappers.
        /// </summary>
        public bool isIcaFileInMemoryEnabled()
        {
            bool returnValue = false;
            try
            {
                if (_ptrisIcaFileInMemoryEnabledHandler != null)
                {
                    returnValue = _ptrisIcaFileInMemoryEnabledHandler();
                }
                return returnValue;
            }
            catch (Exception) { return returnValue; }
        }
        /// <summary>
        /// Defaults to false, with the same try-and-catch return shape as isIcaFileInMemoryEnabled.
        /// </summary>
        public bool isSendNetworkInfoToCASEnabled()
        {
            bool returnValue = false;
            try
            {
                if (_ptrisSendNetworkInfoToCASEnabledHandler != null)
                {
                    returnValue = _ptrisSendNetworkInfoToCASEnabledHandler();
                }
                return returnValue;
            }
            catch (Exception) { return returnValue; }
        }
        /// <summary>
        /// Defaults to true, and it returns from both the try and the catch like the two wrappers
        /// above.
        /// </summary>
        public bool isTokenStoringEnabled()
        {
            bool returnValue = true;
            try
            {
                if (_ptrisTokenStoringEnabledHandler != null)
                {
                    returnValue = _ptrisTokenStoringEnabledHandler();
                }
                return returnValue;
            }
            catch (Exception) { return returnValue; }
        }
        /// <summary>
        /// Defaults to true when the library is not bound or the native call throws.
        /// </summary>
        public bool isHTTPRedirectionEnabled()
        {
            bool returnvalue = true;
            try
            {
                if (_ptrisHTTPRedirectionEnabledHandler != null)
                {
                    returnvalue = _ptrisHTTPRedirectionEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }

        /// <summary>
        /// Defaults to true and returns from both the try and the catch.
        /// </summary>
        public bool isUserAgentControllerEnabled()
        {
            bool returnvalue = true;
            try
            {
                if (_ptrisUserAgentControllerEnabledHandler != null)
                {
                    returnvalue = _ptrisUserAgentControllerEnabledHandler();
                }
                return returnvalue;
            }
            catch (Exception) { return returnvalue; }
        }
        /// <summary>
        /// Defaults to true when the library is not bound or the native call throws.
        /// </summary>
        public bool isConfigAccountFromSelfServiceEnabled()
        {
            bool returnvalue = true;
            try
            {
                if (_ptrisConfigAccountFromSelfServiceEnabledHandler != null)
                {
                    returnvalue = _ptrisConfigAccountFromSelfServiceEnabledHandler();
                }
            }
            catch (Exception) { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isSoftwareRenderingEnabledforSelfService()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisSoftwareRenderingEnabledforSelfServiceHandler != null)
                {
                    returnvalue = _ptrisSoftwareRenderingEnabledforSelfServiceHandler();
                }
            }
            catch (Exception) { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to true when the library is not bound or the native call throws.
        /// </summary>
        public bool isAnalyticsBufferingEnabled()
        {
            bool returnvalue = true;
            try
            {
                if (_ptrisAnalyticsBufferingEnabledHandler != null)
                {
                    returnvalue = _ptrisAnalyticsBufferingEnabledHandler();
                }
            }
            catch (Exception) { }
            return returnvalue;
        }
        /// <summary>
        /// Returns the flag's text value, or "" when the library is not bound or the call throws.
        /// In those cases FeatureFlagStatus is left unchanged, so check it rather than the text.
        /// For example, a found flag whose value is empty and an unbound library both return "".
        /// </summary>
        public string getFeatureFlagStringValue(string strFeatureKey,
                                     ref FEATURE_FLAG_STATUS FeatureFlagStatus)
        {
            // A 256-character buffer, and the same number is passed as FlagValSize so the native
            // side knows how much it may write. A longer value cannot come back in full through
            // this wrapper.
            StringBuilder strFlagValue = new StringBuilder(256);
            try
            {
                if (_ptrgetFeatureFlagStringValueHandler != null)
                {
                    // Here the status comes from the return value, whereas isFeatureEnabled and
                    // getFeatureFlagDwordValue receive it through the ref argument.
                    FeatureFlagStatus = _ptrgetFeatureFlagStringValueHandler(new StringBuilder(strFeatureKey), strFlagValue, 256);
                }
            }
            catch { }
            return strFlagValue.ToString();
        }

        /// <summary>
        /// Returns 0 when the library is not bound or the call throws. Because 0 can also be a real
        /// value, only FeatureFlagStatus, written by the native side through the pointer, tells the
        /// two apart, and only if the caller set it first.
        /// </summary>
        public int getFeatureFlagDwordValue(string strFeatureKey,
                                     ref FEATURE_FLAG_STATUS FeatureFlagStatus)
        {
            int iFlagValue = 0;
            try
            {
                if (_ptrgetFeatureFlagDwordValueHandler != null)
                {
                    iFlagValue = _ptrgetFeatureFlagDwordValueHandler(new StringBuilder(strFeatureKey), ref FeatureFlagStatus);
                }
            }
            catch { }
            return iFlagValue;
        }
        /// <summary>
        /// Returns 0 when the library is not bound or the call throws. Otherwise it returns
        /// whatever int the native side gives, unchanged.
        /// </summary>
        public int GetUpdaterChannelingConfig()
        {
            int updateChannel = 0;
            try
            {
                if (_ptrGetUpdaterChannelingConfigHandler != null)
                {
                    updateChannel =_ptrGetUpdaterChannelingConfigHandler();
                }
            }
            catch (Exception) { }
            return updateChannel;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isAccountMigrationEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisAccountMigrationEnabledHandler != null)
                {
                    returnvalue = _ptrisAccountMigrationEnabledHandler();
                }
            }
            catch (Exception) { }
            return returnvalue;
        }

        /// <summary>
        /// Defaults to true when the library is not bound or the native call throws.
        /// </summary>
        public bool isOverLayGreyScreenRemovalEnabled()
        {
            bool returnvalue = true;
            try
            {
                if (_ptrisOverLayGreyScreenRemovalEnabledHandler != null)
                {
                    returnvalue = _ptrisOverLayGreyScreenRemovalEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }

        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isJumpListSupportEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisJumpListSupportEnabledHandler != null)
                {
                    returnvalue = _ptrisJumpListSupportEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isStartMenuActionsSupportEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisStartMenuActionsSupportEnabledHandler != null)
                {
                    returnvalue = _ptrisStartMenuActionsSupportEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isReconnectionPromptEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisReconnectionPromptEnabledHandler != null)
                {
                    returnvalue = _ptrisReconnectionPromptEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isNewLaunchExpEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisNewLaunchExpEnabledHandler != null)
                {
                    returnvalue = _ptrisNewLaunchExpEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }

        /// <summary>
        /// Defaults to true when the library is not bound or the native call throws.
        /// </summary>
        public bool isEdgeWebviewEnabled()
        {
            bool returnvalue = true;
            try
            {
                if (_ptrisEdgeWebviewEnabledHandler != null)
                {
                    returnvalue = _ptrisEdgeWebviewEnabledHandler();
                }
            }
            catch (Exception) { }
            return returnvalue;
        }

        /// <summary>
        /// Forwards its argument as a four-byte BOOL and returns false when the library is not
        /// bound. The optional parameter defaults to false here, whereas
        /// GetPluginsFeatureFlagStatus defaults its argument of the same name to true.
        /// </summary>
        public bool isSilentAutoUpdateEnabled(bool isProcessImpersonationNeeded = false)
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisSilentAutoUpdateEnabledHandler != null)
                {
                    returnvalue = _ptrisSilentAutoUpdateEnabledHandler(isProcessImpersonationNeeded);
                }
            }
            catch (Exception) { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool UseWorkspaceBrowserAsSystemBrowser()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrUseWorkspaceBrowserAsSystemBrowserHandler != null)
                {
                    returnvalue = _ptrUseWorkspaceBrowserAsSystemBrowserHandler();
                }
            }
            catch (Exception) { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isWorkspaceBrowserSSOEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisWorkspaceBrowserSSOEnabledHandler != null)
                {
                    returnvalue = _ptrisWorkspaceBrowserSSOEnabledHandler();
                }
            }
            catch (Exception) { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isPerformanceInstrumentationEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisPerformanceInstrumentationEnabledHandler != null)
                {
                    returnvalue = _ptrisPerformanceInstrumentationEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isAppProtectionAntiDllInjectionEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisAppProtectionAntiDllInjectionEnabledHandler != null)
                {
                    returnvalue = _ptrisAppProtectionAntiDllInjectionEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isPolicyDocVerificationEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisPolicyDocVerificationEnabledHandler != null)
                {
                    returnvalue = _ptrisPolicyDocVerificationEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isAppProtectionScreenShotToastEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisAppProtectionScreenShotToastEnabledHandler != null)
                {
                    returnvalue = _ptrisAppProtectionScreenShotToastEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isQuickDesktopLaunchEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisQuickDesktopLaunchEnabledHandler != null)
                {
                    returnvalue = _ptrisQuickDesktopLaunchEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isQuickDesktopLaunchForSFEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisQuickDesktopLaunchForSFEnabledHandler != null)
                {
                    returnvalue = _ptrisQuickDesktopLaunchForSFEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isAADSSOEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisAADSSOEnabledHandler != null)
                {
                    returnvalue = _ptrisAADSSOEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isWorkspaceBrowserGACSEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisWorkspaceBrowserGACSEnabledHandler != null)
                {
                    returnvalue = _ptrisWorkspaceBrowserGACSEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to true, one of the few later wrappers that treat an unbound library as
        /// enabled.
        /// </summary>
        public bool isOpenCWBOutsideCWAEnabled()
        {
            bool returnvalue = true;
            try
            {
                if (_ptrisOpenCWBOutsideCWAEnabledHandler != null)
                {
                    returnvalue = _ptrisOpenCWBOutsideCWAEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isMakeWorkBrowserEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisMakeWorkBrowserEnabledHandler != null)
                {
                    returnvalue = _ptrisMakeWorkBrowserEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isLaunchCEBFromWSUIEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisLaunchCEBFromWSUIEnabledHandler != null)
                {
                    returnvalue = _ptrisLaunchCEBFromWSUIEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isUnifiedAuthenticationEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisUnifiedAuthenticationEnabledHandler != null)
                {
                    returnvalue = _ptrisUnifiedAuthenticationEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isDesktopViewerPowerSavingEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisDesktopViewerPowerSavingEnabledHandler != null)
                {
                    returnvalue = _ptrisDesktopViewerPowerSavingEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isNewLaunchExperienceForSFEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisNewLaunchExperienceForSFEnabledHandler != null)
                {
                    returnvalue = _ptrisNewLaunchExperienceForSFEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isCompressedGroupsEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisCompressedGroupsEnabledHandler != null)
                {
                    returnvalue = _ptrisCompressedGroupsEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false when the library is not bound or the native call throws.
        /// </summary>
        public bool isDesktopShortcutsViaWSUIEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisDesktopShortcutsViaWSUIEnabledHandler != null)
                {
                    returnvalue = _ptrisDesktopShortcutsViaWSUIEnabledHandler();
                }
            }
            catch { }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to true, and the empty catch keeps that value if the native call throws.
        /// </summary>
        public bool isSPAOnPremWithCEBEnabled()
        {
            bool returnvalue = true;
            try
            {
                if (_ptrisSPAOnPremWithCEBEnabledHandler != null)
                {
                    returnvalue = _ptrisSPAOnPremWithCEBEnabledHandler();
                }
            }
            catch
            {
            }
            return returnvalue;
        }
        /// <summary>
        /// Defaults to false, and the empty catch keeps that value if the native call throws.
        /// </summary>
        public bool isAMLWithCEBEnabled()
        {
            bool returnvalue = false;
            try
            {
                if (_ptrisAMLWithCEBEnabledHandler != null)
                {
                    returnvalue = _ptrisAMLWithCEBEnabledHandler();
                }
            }
            catch
            {
            }
            return returnvalue;
        }
        /// <summary>
        /// This API is used to get plugin feature flag status.
        /// </summary>
        public void GetPluginsFeatureFlagStatus(List<string> pluginIds, ref Dictionary<string, bool> dictOfPlugins, bool isProcessImpersonationNeeded = true)
        {
            // Fills dictOfPlugins with one entry per id from the native status array. Entries
            // already in the caller's dictionary stay unless an id overwrites them. For example,
            // ids ["a","b"] with native results [true,false] give a→true and b→false.
            try
            {
                if (_ptrGetPluginsFeatureFlagStatusHandler != null)
                {
                    // The count and the array length both come from pluginIds, which keeps
                    // pluginCount equal to the length of both marshalled arrays.
                    var count = pluginIds.Count;
                    var pluginStatusArray = new bool[count];
                    // ToArray hands the ids to the marshaller as an array of UTF-16 string
                    // pointers. pluginStatusArray starts all false on the managed side and holds
                    // the native results once the call returns.
                    _ptrGetPluginsFeatureFlagStatusHandler(count, pluginIds.ToArray(), pluginStatusArray, isProcessImpersonationNeeded);
                    for (int itr = 0; itr < count; itr++)
                    {
                        // Uses indexer assignment rather than Add, so a repeated id does not
                        // throw. With ["a","a"], the second result overwrites the first.
                        dictOfPlugins[pluginIds[itr]] = pluginStatusArray[itr];
                    }
                }
            }
            catch
            {
            }
            // At this point, if there's no value in dictOfPlugins dictionary, then we must define default value as true for all the plugins passed.
            if (!dictOfPlugins.Any())
            {
                // Runs only when the dictionary is still empty, so a non-empty dictionary from the
                // caller is left as it was even when the library is not bound. It assigns a new
                // dictionary through the ref parameter instead of filling the caller's object.
                // Distinct keeps ToDictionary from throwing on repeated ids, and an empty id list
                // gives an empty dictionary.
                dictOfPlugins = pluginIds.Distinct().ToDictionary(pluginId => pluginId, pluginId => true);
            }
        }

        /// <summary>
        /// Returns 1 when the library is not bound or the call throws, unlike
        /// GetUpdaterChannelingConfig, which returns 0 in that case. Callers comparing the two
        /// should allow for this. The native value is passed through without interpretation.
        /// </summary>
        public int GetSelectedUpdaterChannelFromLD()
        {
            var updateChannelFromLd = 1;
            try
            {
                if (_ptrGetSelectedUpdaterChannelFromLDHandler != null)
                {
                    updateChannelFromLd = _ptrGetSelectedUpdaterChannelFromLDHandler();
                }
            }
            catch (Exception) { }
            return updateChannelFromLd;
        }
    }
}
