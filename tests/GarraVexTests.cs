/*
 * Checks how GarraVex reads the plugin install report, the display model built for one installer,
 * and AutoUpdateHelper's retry paths. The native helper's admin-install answer is switched through
 * the IsPreviousAdminInstall variable. Classes that set or read it share one collection so they
 * run one at a time, and each test resets the variable to null in a finally block.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using GarraVex;
using NativeReceiverUpdaterHelper;
using UpdaterServiceUtility.Models;
using UtilityDotNet;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The native helper's IsPreviousAdminInstall answers from the process's environment, so the
    /// tests that set or read it run one at a time.
    /// </summary>
    [CollectionDefinition("IsPreviousAdminInstall")]
    public class AdminInstallCollection
    {
    }

    /// <summary>
    /// In the shared collection because one test here sets IsPreviousAdminInstall.
    /// </summary>
    [Collection("IsPreviousAdminInstall")]
    public class PluginJsonReaderTests
    {
        [Fact]
        public void ReadsTheInstallReportFromTheTempFolder()
        {
            // With the variable unset, the reader is expected to look for the report in the temp
            // folder.
            string report = Path.Combine(Path.GetTempPath(), "ObrotroPluginInstallInfo.json");
            // InstallStatus is given as numbers, and 0 and 2 map by enum order to PluginInstalled
            // and PluginInstallFailed.
            File.WriteAllText(report, @"{ ""RebootRequired"": true, ""Installers"": [
                { ""NameInAppConfig"": ""Teams"", ""NameInCatalog"": ""teams"", ""InstallerVersion"": ""1.2"", ""InstallStatus"": 0, ""InstallTime"": ""2022-01-01T16:26:00Z"" },
                { ""NameInAppConfig"": ""Zoom"", ""NameInCatalog"": ""zoom"", ""InstallerVersion"": ""5.0"", ""InstallStatus"": 2, ""InstallTime"": ""2022-01-02T08:00:00Z"" } ] }");
            try
            {
                PluginInstallInfo info = new PluginJsonReader().GetPluginInstallInfoJson();
                Assert.True(info.RebootRequired);
                Assert.Equal(new[] { "Teams teams 1.2 PluginInstalled", "Zoom zoom 5.0 PluginInstallFailed" },
                    info.Installers.ConvertAll(i => i.NameInAppConfig + " " + i.NameInCatalog + " " + i.InstallerVersion + " " + i.InstallStatus));
                // The value is compared after ToUniversalTime, so the check holds whatever
                // DateTimeKind the reader returns.
                Assert.Equal(new DateTime(2022, 1, 1, 16, 26, 0, DateTimeKind.Utc), info.Installers[0].InstallTime.ToUniversalTime());

                // For unparsable JSON, the reader is expected to return null rather than throw.
                File.WriteAllText(report, "{ not json");
                Assert.Null(new PluginJsonReader().GetPluginInstallInfoJson());
            }
            finally
            {
                File.Delete(report);
            }
        }

        [Fact]
        public void AnAdminInstallKeepsTheReportUnderProgramFiles()
        {
            // A value of "1" makes the native helper report a previous admin install.
            Environment.SetEnvironmentVariable("IsPreviousAdminInstall", "1");
            try
            {
                string path = new PluginJsonReader().GetPluginInfoJsonPath();
                Assert.Equal(Path.Combine(new CWAHelper().GetProgramFilesObrotroLocation(), "ObrotroPluginInstallInfo.json"), path);
                // The path must lie under the Program Files (x86) Obrotro folder and not under
                // temp.
                Assert.False(path.StartsWith(Path.GetTempPath()));
            }
            finally
            {
                Environment.SetEnvironmentVariable("IsPreviousAdminInstall", null);
            }
        }
    }

    public class PluginDataBindingModelTests
    {
        [Fact]
        public void AFailedInstallerGetsTheFailedIconAndText()
        {
            // A failed installer expects the failed icon and status text beginning " failed to
            // install ".
            var row = new PluginDataBindingModel(new Installer { NameInAppConfig = "Zoom", InstallStatus = InstallStatus.PluginInstallFailed, InstallTime = DateTime.UtcNow });
            Assert.Equal(@"Resources\install_failed.png", row.PluginInstallIconPath);
            Assert.StartsWith(" failed to install ", row.PluginStatusTime);
        }

        [Fact]
        public void AnInstalledRowShowsTheCatalogNameVersionAndLocalTime()
        {
            string zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Asia/Kolkata");
            // ClearCachedData makes TimeZoneInfo.Local read TZ again; the finally block clears the
            // cache again after restoring the old value.
            TimeZoneInfo.ClearCachedData();
            try
            {
                // NameInAppConfig is a single space, and the expected name is the catalog name
                // "teams".
                var row = new PluginDataBindingModel(new Installer { NameInAppConfig = " ", NameInCatalog = "teams", InstallerVersion = "1.2",
                    InstallStatus = InstallStatus.PluginInstalled, InstallTime = new DateTime(2022, 1, 1, 16, 26, 0, DateTimeKind.Utc) });
                Assert.Equal("teams", row.PluginNameDetails);
                Assert.Equal(" version: 1.2", row.PluginVersion);
                // 16:26 UTC plus the zone's 5:30 offset gives 21:56 local time, formatted the way
                // DateTime's ToString formats it in the current culture.
                Assert.Equal(" installed " + new DateTime(2022, 1, 1, 21, 56, 0), row.PluginStatusTime);
                Assert.Equal(@"Resources\install_successful.png", row.PluginInstallIconPath);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }
    }

    [Collection("IsPreviousAdminInstall")]
    public class AutoUpdateHelperTests
    {
        [Fact]
        public void WithoutAnAdminInstallTheRetryStartsTheUpdaterFromATempCopy()
        {
            // ObrotroReceiverUpdater appends its arguments to a log in its own folder. A log under
            // temp ObrotroAU therefore shows it was started from a copy there.
            string log = Path.Combine(Path.GetTempPath(), "ObrotroAU", "ObrotroReceiverUpdater.log");
            // File.Delete does not throw when the file is absent, so the first run works.
            File.Delete(log);
            new AutoUpdateHelper().CheckForUpdatesUtil();
            // The updater runs as its own process, so the test polls up to 300 times at 100 ms,
            // which is 30 seconds.
            for (int wait = 0; wait < 300 && !File.Exists(log); wait++)
            {
                Thread.Sleep(100);
            }
            // The updater is expected to be started with the single argument "fromsystray".
            Assert.Equal("fromsystray", File.ReadAllText(log).Trim());
        }

        [Fact]
        public void AnAdminRetryWithNoServiceListeningFails()
        {
            // The admin path talks to the service, and with nothing listening the result is
            // expected to be int.MaxValue cast to uint.
            Environment.SetEnvironmentVariable("IsPreviousAdminInstall", "1");
            try
            {
                Assert.Equal((uint)int.MaxValue, new AutoUpdateHelper().CheckForUpdates());
            }
            finally
            {
                Environment.SetEnvironmentVariable("IsPreviousAdminInstall", null);
            }
        }

        [Fact]
        public void TheStubWrapsTheNativeHelper()
        {
            Environment.SetEnvironmentVariable("IsPreviousAdminInstall", "1");
            Environment.SetEnvironmentVariable("GetAutoUpdatePolicyOwner", "2");
            try
            {
                var stub = new NativeUpdaterHelperStub();
                // The capacity of 260 gives the native call room to write the folder path.
                var folder = new StringBuilder("", 260);
                Assert.True(stub.IsPreviousAdminInstall());
                Assert.Equal(2, (int)stub.GetAutoUpdatePolicyOwner());
                // A return of 0 comes with a folder path that must now hold
                // ObrotroReceiverUpdater.exe.
                Assert.Equal(0, stub.CopyAUBinariesToTempLoc(folder));
                Assert.True(File.Exists(Path.Combine(folder.ToString(), "ObrotroReceiverUpdater.exe")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("IsPreviousAdminInstall", null);
                Environment.SetEnvironmentVariable("GetAutoUpdatePolicyOwner", null);
            }
        }
    }
}
