/*
 * Checks AppPUtilHelper in three cases: before Init both queries answer false, and after Init the
 * answers follow two environment variables of the same names; Init with an empty path finds the
 * folder through a registry value under the current user; Init with a folder that lacks the
 * library returns false. Each case runs through Fresh.Run, so the helper's per-process instance
 * starts unloaded.
 */
using System;
using System.IO;
using AppPUtilDotNetHelper;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class AppPUtilHelperTests
    {
        [Fact]
        public void AnswersFollowTheLibraryOnceLoaded()
        {
            object[] r = Fresh.Run(() =>
            {
                AppPUtilHelper helper = AppPUtilHelper.GetAppPUtilHelper();
                // The variables are set before Init, so the two false answers read on the next
                // line show that the helper does not read them until the library is loaded.
                Environment.SetEnvironmentVariable("AppPSdkIsAppProtectionRunning", "1");
                Environment.SetEnvironmentVariable("AppPSdkCommunicateToUpdaterService", "0");
                bool runningBefore = helper.AppPSdkIsAppProtectionRunning(), updaterBefore = helper.AppPSdkCommunicateToUpdaterService();
                // The folder is given with a trailing slash, the same form the registry value
                // takes below.
                bool init = helper.Init(Fresh.Stubs + "/");
                bool runningOn = helper.AppPSdkIsAppProtectionRunning(), updaterOn = helper.AppPSdkCommunicateToUpdaterService();
                // Flipping both variables after Init and expecting the answers to flip shows that
                // each call reads the current value instead of keeping the first one.
                Environment.SetEnvironmentVariable("AppPSdkIsAppProtectionRunning", "0");
                Environment.SetEnvironmentVariable("AppPSdkCommunicateToUpdaterService", "1");
                Fresh.Return(runningBefore, updaterBefore, init, runningOn, updaterOn, helper.AppPSdkIsAppProtectionRunning(), helper.AppPSdkCommunicateToUpdaterService());
            });
            Assert.Equal(new object[] { false, false, true, true, false, false, true }, r);
        }

        [Fact]
        public void InitWithoutPathFindsTheInstallFolderInTheRegistry()
        {
            // The key goes under the current user, and the finally block deletes its whole subtree
            // so that later tests do not find a leftover install folder.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AppPUtilHelper.CWARegistryLocation))
            {
                key.SetValue(AppPUtilHelper.CWALaunchLocation, Fresh.Stubs + "/");
            }
            try
            {
                Assert.Equal(true, Fresh.Run(() => Fresh.Return(AppPUtilHelper.GetAppPUtilHelper().Init("")))[0]);
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(AppPUtilHelper.CWARegistryLocation);
            }
        }

        [Fact]
        public void InitFailsForAFolderWithoutTheLibrary()
        {
            // A random name under the temp folder is never created, so no library can be found
            // there.
            Assert.Equal(false, Fresh.Run(() => Fresh.Return(AppPUtilHelper.GetAppPUtilHelper().Init(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/")))[0]);
        }
    }
}
