/*
 * Holds a color string as the dialog's value, exposes it as SelectedColor, and maps the model to
 * and from that property.
 */
using System;

namespace ZenreVex.Common
{
    public class ColorDialogViewModel : global::Common.ViewModelBase<String>
    {
        public ColorDialogViewModel(String model) : base(model, true, null)
        {

            // The empty handler keeps SelectedColorChanged non-null, because the setter invokes it
            // without a null check.
            SelectedColorChanged += (x, y) => { };
        }

        private String _SelectedColor;
        public String SelectedColor
        {
            get { return _SelectedColor; }
            set
            {
                // Strings compare by value, so setting the same text raises PropertyChanged but
                // not SelectedColorChanged.
                bool changed = _SelectedColor != value;
                _SelectedColor = value;
                if (changed)
                    SelectedColorChanged(this, new global::Common.SingleValueEventArgs<String>(value));

                RaisePropertyChanged("SelectedColor");
            }
        }

        public override void SetModel(string model)
        {
            SelectedColor = model;
        }

        public override string GetModel(string model)
        {
            // The argument is not read; the result is the current SelectedColor.
            return SelectedColor;
        }

        public event EventHandler<global::Common.SingleValueEventArgs<String>> SelectedColorChanged;
    }
}
