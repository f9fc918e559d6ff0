using System;
using System.Linq;
using System.Windows;

namespace Common
{
    /// <summary>
    /// Finds and closes the program's open windows.
    /// </summary>
    public static class AppWindowsHelper
    {
        public static Window FindWindow(Func<Window, bool> predicate)
        {
            return Application.Current?.Windows.OfType<Window>().FirstOrDefault(predicate);
        }

        public static void CloseWindows(Func<Window, bool> predicate)
        {
            var application = Application.Current;
            if (application == null)
                return;
            foreach (var window in application.Windows.OfType<Window>().Where(predicate).ToList())
                window.Close();
        }
    }
}
