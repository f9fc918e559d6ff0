/*
 * Edits a cell's background colour. SetModel copies the colour from a model, or from the shared
 * default when none is given. The Color setter notifies bindings and Changed listeners, and
 * GetModel writes the colour back.
 */
using System;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// Edits a cell's background colour.
    /// </summary>
    public class CellBackgroundViewModel : ViewModelBase<CellBackground>, IHasChangedEvent<CellBackgroundViewModel>
    {
        private string color;

        public CellBackgroundViewModel(CellBackground model) : base(model)
        {
        }

        public event Action<CellBackgroundViewModel> Changed;

        public string Color
        {
            get { return color; }
            set
            {
                color = value;
                RaisePropertyChanged();
                // Raised on every set, even when the value is unchanged.
                Changed?.Invoke(this);
            }
        }

        public override void SetModel(CellBackground model)
        {
            // Sets the field rather than the property, so loading a model raises neither
            // PropertyChanged nor Changed.
            color = (model ?? CellBackground.Default).Color;
        }

        public override CellBackground GetModel(CellBackground model)
        {
            // The shared default is never written to: a new background is returned instead.
            if (model == null || ReferenceEquals(model, CellBackground.Default))
                model = new CellBackground();
            model.Color = Color;
            return model;
        }
    }
}
