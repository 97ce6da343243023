/*
 * Loads the native AppProtectionUtil.dll at runtime, binds two of its exports to delegates and
 * exposes them through one shared instance. Callers get the instance from GetAppPUtilHelper, call
 * Init, then call the two query methods. Init tries the passed folder, or else the install folder
 * read from the registry, then the parent of the application base directory, then the base
 * directory itself. The query methods return false until Init has bound both exports, and also
 * when the native call throws.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace AppPUtilDotNetHelper
{
    public sealed class AppPUtilHelper
    {
        //Constants
        public const string CWARegistryLocation = "Software\\Citrix\\Install\\ICA Client";
        /// <summary>
        /// Name of the registry value that holds the install folder, read from the machine-wide key
        /// first and the per-user key second.
        /// </summary>
        public const string CWALaunchLocation = "InstallFolder";
        /// <summary>
        /// Appended directly to a folder string, so a folder must already end with a separator,
        /// e.g. "C:\\X\\" + this name gives "C:\\X\\AppProtectionUtil.dll".
        /// </summary>
        public const string AppProtectionUtilDll = "AppProtectionUtil.dll";

        //Variables
        private IntPtr _hAppPUtilHelper;
        /// <summary>
        /// These stay null until both exports resolve, and the query methods test them for null
        /// before calling.
        /// </summary>
        private isAppProtectionRunningHandler _ptrIsAppProtectionRunningHandler;
        private communicateToUpdaterServiceHandler _ptrCommunicateToUpdaterServiceHandler;
        /// <summary>
        /// Created lazily by GetAppPUtilHelper and shared by all callers.
        /// </summary>
        private static AppPUtilHelper _ClassInstance;

        //Function pointers
        [DllImport(@"kernel32", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true)]
        public static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPStr)]string lpFileName);
        /// <summary>
        /// Looks up an export by its ANSI name and returns IntPtr.Zero when the module has no such
        /// export.
        /// </summary>
        [DllImport(@"kernel32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        //Internal
        private string GetInstallPath()
        {
            try
            {
                string launchPath = "";
                //Determine the CWA installation location
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(CWARegistryLocation))
                {
                    // When the machine-wide key exists, the per-user key is never read.
                    if (regKey != null)
                    {
                        // If the value is absent, GetValue gives null and ToString throws, which
                        // the catch below turns into an empty result.
                        launchPath = regKey.GetValue(CWALaunchLocation).ToString();
                    }
                    else
                    {
                        using (RegistryKey regKey2 = Registry.CurrentUser.OpenSubKey(CWARegistryLocation))
                        {
                            if (regKey2 != null)
                            {
                                launchPath = regKey2.GetValue(CWALaunchLocation).ToString();
                            }
                        }
                    }
                }
                return launchPath;
            }
            catch (Exception)
            {
                // AppUtilHelperInit treats an empty result as meaning no install folder was found.
                return "";
            }
        }

        private AppPUtilHelper()
        {
            _hAppPUtilHelper = IntPtr.Zero;
        }

        /// <summary>
        /// Returns true only when the library handle and both delegates are set.
        /// </summary>
        private bool AppUtilHelperInit(string path)
        {
            //Skip if everything id loaded
            if (_hAppPUtilHelper != IntPtr.Zero && _ptrIsAppProtectionRunningHandler != null && _ptrCommunicateToUpdaterServiceHandler != null)
            {
                // Later Init calls return here, so the library is loaded only once after a full
                // success.
                return true;
            }

            bool bRetVal = false;
            try
            {
                // Only the exact empty string selects the registry lookup. A null path goes to the
                // else branch, and null plus the file name is just the file name.
                if (path == "") //Search in the CWA installation location
                {
                    string installPath = GetInstallPath();
                    if (!string.IsNullOrEmpty(installPath))
                    {
                        string launchPath = installPath + AppProtectionUtilDll;
                        _hAppPUtilHelper = LoadLibrary(launchPath);
                    }
                }
                else //Use passed path
                {
                    _hAppPUtilHelper = LoadLibrary(path + AppProtectionUtilDll);
                }

                // Also runs when no load was attempted because the registry gave no folder. With
                // base directory "C:\\App\\bin\\", it tries "C:\\App\\AppProtectionUtil.dll" and
                // then "C:\\App\\bin\\AppProtectionUtil.dll".
                if (_hAppPUtilHelper == IntPtr.Zero)   //If load of libray fails try up one folder, then local folder
                {
                    string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                    _hAppPUtilHelper = LoadLibrary(Path.GetFullPath(Path.Combine(baseDir, "..", AppProtectionUtilDll)));
                    if (_hAppPUtilHelper == IntPtr.Zero)
                    {
                        _hAppPUtilHelper = LoadLibrary(Path.GetFullPath(Path.Combine(baseDir, AppProtectionUtilDll)));
                    }
                }

                //CWA - AppPUtilsDll found
                if (_hAppPUtilHelper != IntPtr.Zero)
                {
                    IntPtr ptrIsAppProtectionRunning;
                    IntPtr ptrCommunicateToUpdaterService;

                    // Export names must match exactly. If either export is missing, the delegates
                    // stay null and a later Init tries again.
                    ptrIsAppProtectionRunning = GetProcAddress(_hAppPUtilHelper, "AppPSdkIsAppProtectionRunning");
                    ptrCommunicateToUpdaterService = GetProcAddress(_hAppPUtilHelper, "AppPSdkCommunicateToUpdaterService");

                    //If the ProcAddress is not found, than also fail and use fallback method
                    if (ptrIsAppProtectionRunning != IntPtr.Zero && ptrCommunicateToUpdaterService != IntPtr.Zero)
                    {
                        //Get delegate for the function pointer
                        _ptrIsAppProtectionRunningHandler = (isAppProtectionRunningHandler)Marshal.GetDelegateForFunctionPointer(ptrIsAppProtectionRunning, typeof(isAppProtectionRunningHandler));
                        // Both delegates are set together, which the early return at the top of
                        // this method relies on.
                        _ptrCommunicateToUpdaterServiceHandler = (communicateToUpdaterServiceHandler)Marshal.GetDelegateForFunctionPointer(ptrCommunicateToUpdaterService, typeof(communicateToUpdaterServiceHandler));

                        //Successfull load
                        bRetVal = true;
                    }
                }
            }
            catch
            {
            }

            //Return the value
            return bRetVal;
        }

        //Outside
        public static AppPUtilHelper GetAppPUtilHelper()
        {
            if(_ClassInstance == null)
            {
                _ClassInstance = new AppPUtilHelper();
            }
            return _ClassInstance;
        }

        /// <summary>
        /// The default empty path selects the registry lookup.
        /// </summary>
        public bool Init(string path = "")
        {
            //AppProtectionUtil.dll will be loaded, this should be called as seldom as possible
            return AppUtilHelperInit(path);
        }

        public bool AppPSdkIsAppProtectionRunning()
        {
            bool bRet = false;
            try
            {
                // Before a successful Init this returns false without calling native code.
                if (_ptrIsAppProtectionRunningHandler != null)
                {
                    bRet = _ptrIsAppProtectionRunningHandler();
                }
            }
            catch
            {
            }

            //Return the value
            return bRet;
        }

        public bool AppPSdkCommunicateToUpdaterService()
        {
            bool bRet = false;
            try
            {
                // Before a successful Init this returns false without calling native code.
                if (_ptrCommunicateToUpdaterServiceHandler != null)
                {
                    bRet = _ptrCommunicateToUpdaterServiceHandler();
                }
            }
            catch
            {
            }

            //Return the value
            return bRet;
        }

        //Delegate
        [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool isAppProtectionRunningHandler();
        /// <summary>
        /// Both delegates use StdCall, take no arguments, and marshal the native return as a 4-byte
        /// Win32 BOOL, the default for a bool return.
        /// </summary>
        [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool communicateToUpdaterServiceHandler();
    }
}
