using System;
using System.Globalization;
using System.Threading;
using ZenreVex.Config;

namespace ZenreVex.Common
{
    public static class LanguageHelper
    {
        /// <summary>
        /// Runs before anything is shown: a user who has not chosen a language gets the system's
        /// when it is one the program has.
        /// </summary>
        public static void OnPreviewApplicatonLoading()
        {
            if (ConfigLanguage.I.CustomLanguage.HasValue)
                return;

            if (CultureInfo.InstalledUICulture.TwoLetterISOLanguageName == "ru")
                ConfigLanguage.I.CustomLanguage = Languages.Russian;
        }
    }

    public static class DotNetVersionHelper
    {
        /// <summary>
        /// True on .NET Framework 4.6 (runtime 4.0.30319.42000) or any later runtime.
        /// </summary>
        public static bool Is46RCOrHigher()
        {
            return Environment.Version >= new Version(4, 0, 30319, 42000);
        }
    }

    public static class ApplicationInstanceHelper
    {
        private static Mutex instanceMutex;

        /// <summary>
        /// Takes the program's one-instance lock, waiting up to timeout ms for an instance that is
        /// closing; true when another instance still holds it.
        /// </summary>
        public static bool IsAnotherInstanceExisted(int timeout)
        {
            var mutex = new Mutex(false, "CalsaLia.SingleInstance");
            bool acquired;
            try
            {
                acquired = mutex.WaitOne(timeout);
            }
            catch (AbandonedMutexException)
            {
                acquired = true;
            }

            if (!acquired)
            {
                mutex.Dispose();
                return true;
            }

            instanceMutex = mutex;
            return false;
        }
    }

    /// <summary>
    /// Unhandled exceptions of threads other than the UI thread.
    /// </summary>
    public static class UnhandledExceptionMonitor
    {
        public static event Action<Exception> UnhandledException;

        static UnhandledExceptionMonitor()
        {
            AppDomain.CurrentDomain.UnhandledException += (s, e) => UnhandledException?.Invoke(e.ExceptionObject as Exception);
        }
    }
}
