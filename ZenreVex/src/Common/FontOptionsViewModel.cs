using System;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a font: size, colour, underline.
    /// </summary>
    public class FontOptionsViewModel : ViewModelBase<FontOptions>, IHasChangedEvent<FontOptionsViewModel>
    {
        private double fontSize;
        private string foreground;
        private bool isUnderlined;

        public FontOptionsViewModel(FontOptions model) : base(model)
        {
        }

        public event Action<FontOptionsViewModel> Changed;

        public double FontSize
        {
            get { return fontSize; }
            set
            {
                fontSize = value;
                RaisePropertyChanged();
                // Changed fires on every set, even when the value is the same as before.
                Changed?.Invoke(this);
            }
        }

        public string Foreground
        {
            get { return foreground; }
            set
            {
                foreground = value;
                RaisePropertyChanged();
                Changed?.Invoke(this);
            }
        }

        public bool IsUnderlined
        {
            get { return isUnderlined; }
            set
            {
                isUnderlined = value;
                RaisePropertyChanged();
                Changed?.Invoke(this);
            }
        }

        public override void SetModel(FontOptions model)
        {
            // A null model loads as the default options, so the fields always hold values after
            // SetModel.
            model = model ?? FontOptions.Default;
            // Fields are set directly rather than through the properties, so loading raises
            // PropertyChanged but never Changed.
            fontSize = model.FontSize;
            foreground = model.Foreground;
            isUnderlined = model.IsUnderlined;
            RaisePropertyChanged(nameof(FontSize));
            RaisePropertyChanged(nameof(Foreground));
            RaisePropertyChanged(nameof(IsUnderlined));
        }

        public override FontOptions GetModel(FontOptions model)
        {
            // The shared default instance is never written to; a new FontOptions is made for it,
            // as for null.
            if (model == null || ReferenceEquals(model, FontOptions.Default))
                model = new FontOptions();
            model.FontSize = FontSize;
            model.Foreground = Foreground;
            model.IsUnderlined = IsUnderlined;
            return model;
        }
    }
}
