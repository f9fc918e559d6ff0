using System.Reflection;
using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// A settings page: it edits the settings singleton T.I. SetModel copies the saved values in
    /// when the page is made; Save writes the page's values back into T.I and saves its file.
    /// </summary>
    public abstract class ConfigViewModelBase<T> : ViewModelBase<T> where T : SingleFileObject<T>
    {
        protected ConfigViewModelBase()
            : base(GetInstance())
        {
        }

        /// <summary>Writes the page's values into the settings singleton and saves it.</summary>
        public void Save()
        {
            GetModel().Save();
        }

        /// <summary>The settings class's singleton, its static property I.</summary>
        private static T GetInstance()
        {
            return (T)typeof(T).GetProperty("I", BindingFlags.Public | BindingFlags.Static).GetValue(null);
        }
    }
}
