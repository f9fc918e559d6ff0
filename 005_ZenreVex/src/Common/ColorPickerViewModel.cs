using System;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// One colour setting on a settings page, held as "#AARRGGBB" text; SelectedColorChanged tells
    /// of each change.
    /// </summary>
    public class ColorPickerViewModel : ObservableObject
    {
        public ColorPickerViewModel(string color)
        {
            selectedColor = color;
        }

        /// <summary>Starts with an empty handler so it can be invoked without a null check.</summary>
        public event Action<string> SelectedColorChanged = x => { };

        private string selectedColor;

        public string SelectedColor
        {
            get { return selectedColor; }
            set
            {
                selectedColor = value;
                RaisePropertyChanged("SelectedColor");
                SelectedColorChanged(value);
            }
        }
    }
}
