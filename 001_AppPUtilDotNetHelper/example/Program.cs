using System;
using AppPUtilDotNetHelper;

namespace AppPUtilExample
{
    /// <summary>
    /// Loads the app-protection library from the folder given as the first argument (the
    /// registry's install folder when there is none) and prints both answers.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            AppPUtilHelper helper = AppPUtilHelper.GetAppPUtilHelper();
            Console.WriteLine("Init: " + helper.Init(args.Length > 0 ? args[0] : ""));
            Console.WriteLine("AppPSdkIsAppProtectionRunning: " + helper.AppPSdkIsAppProtectionRunning());
            Console.WriteLine("AppPSdkCommunicateToUpdaterService: " + helper.AppPSdkCommunicateToUpdaterService());
        }
    }
}
