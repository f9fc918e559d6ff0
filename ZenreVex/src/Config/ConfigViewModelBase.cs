using System.Reflection;
using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// A settings page for the settings singleton T.I. The page edits a copy of T.I (its Model), so
    /// GetModel() snapshots unsaved edits without touching the live settings; Save writes the page's
    /// values into T.I and saves its file.
    /// </summary>
    public abstract class ConfigViewModelBase<T> : ViewModelBase<T> where T : SingleFileObject<T>
    {
        protected ConfigViewModelBase()
            : base(GetInstance().CloneByProto())
        {
        }

        /// <summary>Writes the page's values into the settings singleton and saves it.</summary>
        public void Save()
        {
            var instance = GetInstance();
            GetModel(instance);
            instance.Save();
        }

        /// <summary>The settings class's singleton, its static property I.</summary>
        private static T GetInstance()
        {
            return (T)typeof(T).GetProperty("I", BindingFlags.Public | BindingFlags.Static).GetValue(null);
        }
    }
}
