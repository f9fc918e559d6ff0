using System;
using System.Linq;
using System.Windows;

namespace Common
{
    /// <summary>
    /// The program's open windows.
    /// </summary>
    public static class AppWindowsHelper
    {
        /// <summary>
        /// The first open window that matches, or null.
        /// </summary>
        public static Window FindWindow(Func<Window, bool> predicate)
        {
            var application = Application.Current;
            return application == null ? null : application.Windows.OfType<Window>().FirstOrDefault(predicate);
        }
    }
}
