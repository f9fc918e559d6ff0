using System.Windows;
using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A rectangle whose sides can be bound and changed one by one.
    /// </summary>
    public class RectViewModel : ObservableObject
    {
        private double x;
        private double y;
        private double width;
        private double height;

        public RectViewModel(Rect rect)
        {
            x = rect.X;
            y = rect.Y;
            width = rect.Width;
            height = rect.Height;
        }

        public double X { get => x; set { x = value; RaisePropertyChanged(); } }
        public double Y { get => y; set { y = value; RaisePropertyChanged(); } }
        public double Width { get => width; set { width = value; RaisePropertyChanged(); } }
        public double Height { get => height; set { height = value; RaisePropertyChanged(); } }
    }
}
