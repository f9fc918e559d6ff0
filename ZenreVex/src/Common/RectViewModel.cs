/*
 * Holds a rectangle as four editable numbers, each raising its own change notice; an IntRect from
 * stored bounds is first widened to a Rect.
 */
using System.Windows;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a rectangle (an item's bounds); NaN width or height means sized by the content.
    /// </summary>
    public class RectViewModel : ViewModelBase<Rect>
    {
        private double x;
        private double y;
        private double width;
        private double height;

        public RectViewModel(Rect model) : base(model)
        {
        }

        /// <summary>
        /// Whole-pixel bounds are turned into a Rect and go through the Rect constructor.
        /// </summary>
        public RectViewModel(IntRect model) : this(new Rect(model.X, model.Y, model.Width, model.Height))
        {
        }

        public double X
        {
            get { return x; }
            set
            {
                x = value;
                RaisePropertyChanged();
            }
        }

        public double Y
        {
            get { return y; }
            set
            {
                y = value;
                RaisePropertyChanged();
            }
        }

        public double Width
        {
            get { return width; }
            set
            {
                width = value;
                RaisePropertyChanged();
            }
        }

        public double Height
        {
            get { return height; }
            set
            {
                height = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The middle of the rectangle: an X of 10 and a Width of 20 give a center X of 20.
        /// </summary>
        public Point Center => new Point(X + Width / 2, Y + Height / 2);

        public override void SetModel(Rect model)
        {
            // Each value is set through its property, so the view hears of every change.
            X = model.X;
            Y = model.Y;
            Width = model.Width;
            Height = model.Height;
        }

        /// <summary>The rectangle (Rect cannot hold a NaN size; an auto-sized one reads as empty size).</summary>
        public override Rect GetModel(Rect model)
        {
            // A Width of NaN and a Height of 30 at (5, 5) give the Rect (5, 5, 0, 30).
            return new Rect(X, Y, double.IsNaN(Width) ? 0 : Width, double.IsNaN(Height) ? 0 : Height);
        }
    }
}
