using System;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a border: its type, width and colour.
    /// </summary>
    public class BorderOptionsViewModel : ViewModelBase<BorderOptions>, IHasChangedEvent<BorderOptionsViewModel>
    {
        private BorderTypes borderType;
        private double edgeValue;
        private string color;

        public BorderOptionsViewModel(BorderOptions model) : base(model)
        {
        }

        public event Action<BorderOptionsViewModel> Changed;

        public BorderTypes BorderType
        {
            get { return borderType; }
            set
            {
                borderType = value;
                RaisePropertyChanged();
                Changed?.Invoke(this);
            }
        }

        public double EdgeValue
        {
            get { return edgeValue; }
            set
            {
                edgeValue = value;
                RaisePropertyChanged();
                Changed?.Invoke(this);
            }
        }

        public string Color
        {
            get { return color; }
            set
            {
                color = value;
                RaisePropertyChanged();
                Changed?.Invoke(this);
            }
        }

        public override void SetModel(BorderOptions model)
        {
            // A missing border edits as the default one and is written back as a new object.
            model = model ?? new BorderOptions();
            borderType = model.BorderType;
            edgeValue = model.EdgeValue;
            color = model.Color;
        }

        public override BorderOptions GetModel(BorderOptions model)
        {
            model = model ?? new BorderOptions();
            model.BorderType = BorderType;
            model.EdgeValue = EdgeValue;
            model.Color = Color;
            return model;
        }
    }
}
