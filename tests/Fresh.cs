using System;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Runs a body in a new AppDomain, where the helpers' per-process instances start unloaded.
    /// The body hands its results back through Return.
    /// </summary>
    static class Fresh
    {
        public static object[] Run(CrossAppDomainDelegate body)
        {
            AppDomain domain = AppDomain.CreateDomain("fresh", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(body);
                return (object[])domain.GetData("result");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public static void Return(params object[] values)
        {
            AppDomain.CurrentDomain.SetData("result", values);
        }

        /// <summary>
        /// stubs/bin of the repository, where stubs/build.sh puts the stand-ins.
        /// </summary>
        public static string Stubs
        {
            get
            {
                for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    string stubs = Path.Combine(dir.FullName, "stubs", "bin");
                    if (Directory.Exists(stubs))
                        return stubs;
                }
                throw new DirectoryNotFoundException("stubs/bin: run stubs/build.sh first");
            }
        }
    }
}
