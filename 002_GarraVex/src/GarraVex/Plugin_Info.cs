using System;
using System.Diagnostics;
using System.Diagnostics.Eventing;
using System.IO;
using Newtonsoft.Json;
using UtilityDotNet;
using UpdaterServiceUtility;
using UpdaterServiceUtility.Models;

namespace GarraVex
{
    public interface IPluginJsonReader
    {
        PluginInstallInfo GetPluginInstallInfoJson();

        string GetPluginInfoJsonPath();
    }

    /// <summary>
    /// Implements the plugin json read functionality
    /// </summary>
    public class PluginJsonReader : IPluginJsonReader
    {
        /// <summary>
        /// This method reads the plugin install info json file.
        /// </summary>
        /// <returns> PluginInstallInfo object </returns>
        public PluginInstallInfo GetPluginInstallInfoJson()
        {
            // Catch and consume any exceptions in the Updater app.
            try
            {
                // Any error, such as a missing file or malformed JSON, is logged and turned into
                // null, which the window treats as nothing to show.
                return JsonConvert.DeserializeObject<PluginInstallInfo>(File.ReadAllText(GetPluginInfoJsonPath()));
            }
            catch (Exception ex)
            {
                Tracer.WriteLine(CdfTrace.Category.Error, "Exception while reading json: " + ex.Message);
                return null;
            }

        }

        /// <summary>
        /// This method returns the plugin install info json file path.
        /// </summary>
        /// <returns> PluginInfo Json path </returns>
        public string GetPluginInfoJsonPath()
        {
            CWAHelper cwaHelper = new CWAHelper();
            string FileLocation;
            // Admin installs keep the file under the program files location; other installs use
            // the current user's temp folder. Both use the same file name.
            if (NativeReceiverUpdaterHelper.NativeUpdaterHelper.IsPreviousAdminInstall())
            {
                FileLocation = cwaHelper.GetProgramFilesObrotroLocation();
            }
            else
            {
                FileLocation = Path.GetTempPath();
            }

            return Path.Combine(FileLocation, "ObrotroPluginInstallInfo.json");
        }
    }

    /// <summary>
    /// Static class used for tracing concerning Plugin_Info.
    /// </summary>
    public static class Tracer
    {
        /// <summary>
        /// Trace object.
        /// </summary>
        static private readonly CdfTrace Cdf;

        /// <summary>
        /// ETW trace GUID
        /// </summary>
        static readonly Guid GarraVexGuid = new Guid("84182DF3-F63B-4A67-AC3D-99BFB811C9D1");

        /// <summary>
        /// Static Constructor
        /// </summary>
        static Tracer()
        {
            // Created once per process. The GUID identifies this ETW provider, so trace sessions
            // enabled for it stop receiving events if it changes.
            Cdf = new CdfTrace(GarraVexGuid, "AppReceiver_GarraVex");
        }

        /// <summary>
        /// Returns the enabled value.
        /// </summary>
        static public Boolean Enabled
        {
            get
            {
                return Cdf.Enabled;
            }
        }

        /// <summary>
        /// Outputs trace to ETW
        /// </summary>
        /// <param name="errType">category</param>
        /// <param name="message">a diagnostic string</param>
        static public void WriteLine(CdfTrace.Category errType, string message)
        {
            // Every message is traced at Normal severity; only the category varies.
            Cdf.Trace(errType, CdfTrace.SeverityLevel.Normal, message);
        }
    }
}
