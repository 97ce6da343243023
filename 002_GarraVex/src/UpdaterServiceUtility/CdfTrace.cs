using System;

namespace UpdaterServiceUtility
{
    /// <summary>
    /// Named trace provider. Each message goes through System.Diagnostics.Trace, tagged with the
    /// provider's name, category and severity.
    /// </summary>
    public class CdfTrace
    {
        public enum Category
        {
            Info,
            Error
        }

        public enum SeverityLevel
        {
            Normal
        }

        private readonly string name;

        /// <summary>
        /// The provider id names an ETW provider, which System.Diagnostics.Trace has no use for.
        /// </summary>
        public CdfTrace(Guid providerId, string name)
        {
            this.name = name;
        }

        /// <summary>
        /// True while a trace listener is attached.
        /// </summary>
        public bool Enabled
        {
            get { return System.Diagnostics.Trace.Listeners.Count > 0; }
        }

        public void Trace(Category category, SeverityLevel severity, string message)
        {
            System.Diagnostics.Trace.WriteLine(string.Format("{0} [{1}/{2}] {3}", name, category, severity, message));
        }
    }
}
