/*
 * Inputs to one lock run: the pack identity, optional filter hand limits, and flags that hide
 * things in editors.
 */
namespace LockConfig
{
    public class LockConfigOptions
    {
        public string PackId;
        public string PackName;

        public double? MaxBb;
        public double? MaxBuyIn;

        public bool HideHudsPopupsInEditor;
        public bool HideFiltersInEditor;

        public bool HideDisplayOptionsInHudEditor;

        public bool HideAutoDescriptions;
    }
}
