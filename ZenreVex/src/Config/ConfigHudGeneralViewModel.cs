/*
 * Lets the settings window edit ConfigHudGeneral through bindable properties. SetModel copies a
 * model into the page, and GetModel copies the page back into a given model.
 * ConfigViewModelBase.Save calls GetModel with the live singleton and then saves it, so edits
 * reach the settings only through that path. Each property setter raises PropertyChanged.
 */
namespace ZenreVex.Config
{
    /// <summary>
    /// The view model of ConfigHudGeneralView: the general HUD settings (ConfigHudGeneral).
    /// </summary>
    public class ConfigHudGeneralViewModel : ConfigViewModelBase<ConfigHudGeneral>
    {
        /// <summary>
        /// The backing fields mirror the seven ConfigHudGeneral fields one to one. A new setting
        /// needs a field, a property and a line in both SetModel and GetModel, or it will not load
        /// or save.
        /// </summary>
        private bool enableHudScaling;
        private double hudAreaGapX;
        private double hudAreaGapY;
        private bool hideHudIfFolded;
        private bool isHudLocked;
        private bool updateHudOnlyOnHerosAction;
        private bool enableHudBasedOnConvertedHh;

        /// <summary>
        /// Assigns through the public setters rather than the fields, so every copied value raises
        /// PropertyChanged and bound controls refresh.
        /// </summary>
        public override void SetModel(ConfigHudGeneral model)
        {
            EnableHudScaling = model.EnableHudScaling;
            HudAreaGapX = model.HudAreaGapX;
            HudAreaGapY = model.HudAreaGapY;
            HideHudIfFolded = model.HideHudIfFolded;
            IsHudLocked = model.IsHudLocked;
            UpdateHudOnlyOnHerosAction = model.UpdateHudOnlyOnHerosAction;
            EnableHudBasedOnConvertedHh = model.EnableHudBasedOnConvertedHh;
        }

        /// <summary>
        /// Overwrites all seven fields of the given object and returns that same object, so the
        /// caller can pass the live singleton and save it right after.
        /// </summary>
        public override ConfigHudGeneral GetModel(ConfigHudGeneral model)
        {
            model.EnableHudScaling = EnableHudScaling;
            model.HudAreaGapX = HudAreaGapX;
            model.HudAreaGapY = HudAreaGapY;
            model.HideHudIfFolded = HideHudIfFolded;
            model.IsHudLocked = IsHudLocked;
            model.UpdateHudOnlyOnHerosAction = UpdateHudOnlyOnHerosAction;
            model.EnableHudBasedOnConvertedHh = EnableHudBasedOnConvertedHh;

            return model;
        }

        /// <summary>
        /// Each setter raises PropertyChanged on every assignment, even when the value has not
        /// changed.
        /// </summary>
        public bool EnableHudScaling
        {
            get { return enableHudScaling; }
            set { enableHudScaling = value; RaisePropertyChanged("EnableHudScaling"); }
        }

        public double HudAreaGapX
        {
            get { return hudAreaGapX; }
            set { hudAreaGapX = value; RaisePropertyChanged("HudAreaGapX"); }
        }

        public double HudAreaGapY
        {
            get { return hudAreaGapY; }
            set { hudAreaGapY = value; RaisePropertyChanged("HudAreaGapY"); }
        }

        public bool HideHudIfFolded
        {
            get { return hideHudIfFolded; }
            set { hideHudIfFolded = value; RaisePropertyChanged("HideHudIfFolded"); }
        }

        public bool IsHudLocked
        {
            get { return isHudLocked; }
            set { isHudLocked = value; RaisePropertyChanged("IsHudLocked"); }
        }

        public bool UpdateHudOnlyOnHerosAction
        {
            get { return updateHudOnlyOnHerosAction; }
            set { updateHudOnlyOnHerosAction = value; RaisePropertyChanged("UpdateHudOnlyOnHerosAction"); }
        }

        public bool EnableHudBasedOnConvertedHh
        {
            get { return enableHudBasedOnConvertedHh; }
            set { enableHudBasedOnConvertedHh = value; RaisePropertyChanged("EnableHudBasedOnConvertedHh"); }
        }
    }
}
