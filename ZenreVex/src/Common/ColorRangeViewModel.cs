using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a ColorRange: its range and its colour. Range and ColorPicker stay the same objects
    /// for the view model's life, so their change events can be subscribed once.
    /// </summary>
    public class ColorRangeViewModel : ViewModelBase<ColorRange>
    {
        public ColorRangeViewModel(ColorRange model) : base(model, false)
        {
            Range = new RangeViewModel(model.Range, Common.Range.ZeroToInfInstance);
            ColorPicker = new ColorPickerViewModel(model.Color);
        }

        public RangeViewModel Range { get; }

        public ColorPickerViewModel ColorPicker { get; }

        public override void SetModel(ColorRange model)
        {
            Range.SetModel(model.Range);
            ColorPicker.SetModel(model.Color);
        }

        public override ColorRange GetModel(ColorRange model)
        {
            return new ColorRange { Range = Range.GetModel(), Color = ColorPicker.GetModel() };
        }
    }
}
