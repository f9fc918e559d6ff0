using System;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Picks a colour, kept as its "#AARRGGBB" text.
    /// </summary>
    public class ColorPickerViewModel : ViewModelBase<string>
    {
        private string selectedColor;

        public ColorPickerViewModel(string color = null) : base(color)
        {
        }

        public event Action<string> SelectedColorChanged;

        public string SelectedColor
        {
            get { return selectedColor; }
            set
            {
                if (selectedColor == value)
                    return;
                selectedColor = value;
                RaisePropertyChanged();
                SelectedColorChanged?.Invoke(value);
            }
        }

        public override void SetModel(string model)
        {
            SelectedColor = model;
        }

        public override string GetModel(string model)
        {
            return SelectedColor;
        }
    }
}
