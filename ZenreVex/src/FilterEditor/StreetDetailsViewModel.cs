using System;
using Common;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The street's conditions beside its actions; IsDefaultChanged tells the tab when IsDefault
    /// changes. The street's model stores none of them yet, so a street's details are default.
    /// </summary>
    public class StreetDetailsViewModel : ObservableObject
    {
        private bool isDefault = true;

        public event Action IsDefaultChanged = delegate { };

        public bool IsDefault
        {
            get { return isDefault; }
            set
            {
                bool changed = isDefault != value;
                isDefault = value;
                RaisePropertyChanged("IsDefault");
                if (changed)
                    IsDefaultChanged();
            }
        }
    }
}
