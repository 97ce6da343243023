using System;
using Helper = FeatureFlagDotNetHelper.FeatureFlagDotNetHelper;

namespace FeatureFlagExample
{
    /// <summary>
    /// Loads the feature-flag library from the folder given as the first argument and prints each
    /// further argument's flag as a switch, a string and a number.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            Helper helper = Helper.GetFeatureFlagHelper();
            Console.WriteLine("Init: " + helper.Init(args.Length > 0 ? args[0] : ""));
            for (int i = 1; i < args.Length; i++)
            {
                var status = Helper.FEATURE_FLAG_STATUS.FLAG_NOTFOUND;
                bool enabled = helper.isFeatureEnabled(args[i], ref status);
                Console.WriteLine(args[i] + ": isFeatureEnabled " + enabled + " (" + status + ")");
                status = Helper.FEATURE_FLAG_STATUS.FLAG_NOTFOUND;
                Console.WriteLine(args[i] + ": getFeatureFlagStringValue \"" + helper.getFeatureFlagStringValue(args[i], ref status) + "\" (" + status + ")");
                status = Helper.FEATURE_FLAG_STATUS.FLAG_NOTFOUND;
                Console.WriteLine(args[i] + ": getFeatureFlagDwordValue " + helper.getFeatureFlagDwordValue(args[i], ref status) + " (" + status + ")");
            }
        }
    }
}
