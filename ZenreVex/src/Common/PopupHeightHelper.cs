/*
 * Caps popup height at 75% of working areas taller than 1080; 1440 gives 1080.
 */
namespace ZenreVex.Common
{
    public class PopupHeightHelper
    {
        public static double GetPopupMaxHeight(double workingAreaHeight)
        {
            return workingAreaHeight > 1080 ? workingAreaHeight * 0.75 : workingAreaHeight;
        }
    }
}
