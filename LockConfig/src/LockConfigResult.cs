/*
 * Counts of filters, HUD profiles and popup profiles one run wrote.
 */
namespace LockConfig
{
    public class LockConfigResult
    {
        public int FiltersLocked;
        public int PopupProfilesLocked;
        public int HudProfilesLocked;
    }
}
