using System.Reflection;

namespace ZenreVex.Telemetry
{
    /// <summary>
    /// The running program's version: the version of the started program's assembly (CalsaLia), else of this library.
    /// </summary>
    public static class VersionProvider
    {
        public static string CurrentVersion
        {
            get { return (Assembly.GetEntryAssembly() ?? typeof(VersionProvider).Assembly).GetName().Version.ToString(); }
        }
    }
}
