/*
 * Checks FeatureFlagDotNetHelper. Before Init, flag queries return fixed defaults and leave the
 * status untouched. After Init, the answers follow environment variables named after each flag.
 * The file also covers plugin statuses added into the caller's dictionary, Init with an empty path
 * loading from the Receiver subfolder of the registry's install folder, and Init failing for a
 * folder without the library even when the working directory holds one. Cases that need an
 * unloaded helper run through Fresh.Run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Xunit;
using Helper = FeatureFlagDotNetHelper.FeatureFlagDotNetHelper;
using Status = FeatureFlagDotNetHelper.FeatureFlagDotNetHelper.FEATURE_FLAG_STATUS;

namespace Tests
{
    public class FeatureFlagHelperTests
    {
        [Fact]
        public void FlagsKeepTheirDefaultsUntilLoadedThenFollowTheLibrary()
        {
            object[] r = Fresh.Run(() =>
            {
                // Everything is set before the helper loads, so the default answers in "before"
                // can be told apart from the environment's values.
                Environment.SetEnvironmentVariable("FF_FLAG_ON", "1");
                Environment.SetEnvironmentVariable("FF_FLAG_TEXT", "hello");
                Environment.SetEnvironmentVariable("FF_FLAG_NUMBER", "42");
                Environment.SetEnvironmentVariable("isAccountMigrationEnabled", "1");
                Environment.SetEnvironmentVariable("GetUpdaterChannelingConfig", "3");
                Helper helper = Helper.GetFeatureFlagHelper();
                // The status starts as FLAG_FOUND, so the expected FLAG_FOUND shows that the
                // unloaded string getter leaves it unchanged while returning "".
                Status untouched = Status.FLAG_FOUND;
                var plugins = new Dictionary<string, bool>();
                // The name is listed twice, and the call is expected not to throw; unloaded, it
                // reports true for the name.
                helper.GetPluginsFeatureFlagStatus(new List<string> { "FF_FLAG_OFF", "FF_FLAG_OFF" }, ref plugins);
                // Expected defaults are true, false, 0 and 1, even though account migration is "1"
                // and the channel config is "3" in the environment.
                var before = new object[] { helper.isAuthmanLiteEnabled(), helper.isAccountMigrationEnabled(), helper.GetUpdaterChannelingConfig(),
                    helper.GetSelectedUpdaterChannelFromLD(), helper.getFeatureFlagStringValue("FF_FLAG_TEXT", ref untouched), untouched, plugins["FF_FLAG_OFF"] };

                bool init = helper.Init(Fresh.Stubs);
                // Each status starts opposite to its expected result, so the asserts prove it was
                // written; missing goes from FLAG_FOUND to FLAG_NOTFOUND.
                Status on = Status.FLAG_NOTFOUND, missing = Status.FLAG_FOUND, text = Status.FLAG_NOTFOUND, number = Status.FLAG_NOTFOUND;
                Fresh.Return(before, init, helper.isFeatureEnabled("FF_FLAG_ON", ref on), on, helper.isFeatureEnabled("FF_FLAG_MISSING", ref missing), missing,
                    helper.getFeatureFlagStringValue("FF_FLAG_TEXT", ref text), text, helper.getFeatureFlagDwordValue("FF_FLAG_NUMBER", ref number), number,
                    helper.isAccountMigrationEnabled(), helper.GetUpdaterChannelingConfig());
            });
            Assert.Equal(new object[] { true, false, 0, 1, "", Status.FLAG_FOUND, true }, r[0]);
            // The "before" array sits at r[0], so the rest is compared through a segment that
            // starts at index 1. For example, "42" comes back as 42 and "3" as 3.
            Assert.Equal(new object[] { true, true, Status.FLAG_FOUND, false, Status.FLAG_NOTFOUND, "hello", Status.FLAG_FOUND, 42, Status.FLAG_FOUND, true, 3 },
                new ArraySegment<object>(r, 1, r.Length - 1));
        }

        [Fact]
        public void PluginStatusesGoIntoTheCallersDictionary()
        {
            // This test runs in the test's own domain, not a fresh one, so it uses whatever helper
            // instance that domain already has.
            Environment.SetEnvironmentVariable("FF_PLUGIN_ON", "1");
            Helper helper = Helper.GetFeatureFlagHelper();
            Assert.True(helper.Init(Fresh.Stubs));
            // The entry already in the dictionary must survive, which shows that the call adds to
            // the caller's dictionary rather than replacing it.
            var plugins = new Dictionary<string, bool> { { "FF_PLUGIN_KEPT", true } };
            helper.GetPluginsFeatureFlagStatus(new List<string> { "FF_PLUGIN_ON", "FF_PLUGIN_UNSET" }, ref plugins);
            // A flag with no variable comes back false.
            Assert.Equal(new Dictionary<string, bool> { { "FF_PLUGIN_KEPT", true }, { "FF_PLUGIN_ON", true }, { "FF_PLUGIN_UNSET", false } }, plugins);
        }

        [Fact]
        public void InitWithoutPathLoadsFromTheReceiverFolderOfTheInstallFolder()
        {
            // The library sits only in the Receiver subfolder while the registry value names the
            // parent folder, so a passing Init("") shows that Receiver is appended to it.
            string install = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(install, Helper.Receiver));
            File.Copy(Path.Combine(Fresh.Stubs, "FeatureFlagHelper.dll"), Path.Combine(install, Helper.Receiver, "FeatureFlagHelper.dll"));
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Helper.CWARegistryLocation))
            {
                key.SetValue(Helper.CWALaunchLocation, install + "/");
            }
            try
            {
                Assert.Equal(true, Fresh.Run(() => Fresh.Return(Helper.GetFeatureFlagHelper().Init("")))[0]);
            }
            finally
            {
                // Cleanup removes both the registry key and the temp folder, even when the assert
                // fails.
                Registry.CurrentUser.DeleteSubKeyTree(Helper.CWARegistryLocation);
                Directory.Delete(install, true);
            }
        }

        [Fact]
        public void InitFailsForAFolderWithoutTheLibraryEvenWhenTheWorkingDirectoryHasOne()
        {
            string work = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), before = Environment.CurrentDirectory;
            Directory.CreateDirectory(Path.Combine(work, Helper.Receiver));
            File.Copy(Path.Combine(Fresh.Stubs, "FeatureFlagHelper.dll"), Path.Combine(work, Helper.Receiver, "FeatureFlagHelper.dll"));
            // Receiver/FeatureFlagHelper.dll now sits under the working directory, so a lookup
            // relative to it would find the library.
            Environment.CurrentDirectory = work;
            try
            {
                // Both an explicit missing folder and an empty path must fail. The empty case
                // relies on no registry value being present.
                Assert.Equal(false, Fresh.Run(() => Fresh.Return(Helper.GetFeatureFlagHelper().Init(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()))))[0]);
                Assert.Equal(false, Fresh.Run(() => Fresh.Return(Helper.GetFeatureFlagHelper().Init("")))[0]);
            }
            finally
            {
                // The working directory is restored before the folder is deleted.
                Environment.CurrentDirectory = before;
                Directory.Delete(work, true);
            }
        }
    }
}
