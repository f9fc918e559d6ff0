/*
 * Edits a badge cell by keeping only the badge's id. SetModel copies the id from a model and
 * raises a change notification for Badge. Badge looks the entity up from the id on every read, and
 * GetModel writes the id back into the model it is given.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell showing a badge.
    /// </summary>
    public class BadgeCellContentViewModel : ViewModelBase<BadgeCellContent>, IMultiEntityContainer<Badge>
    {
        private int badgeId;

        public BadgeCellContentViewModel(BadgeCellContent model, bool isNew, object parent) : base(model, false, parent)
        {
            IsNew = isNew;
            // SetModel runs here so that badgeId is filled before anything reads Badge or
            // EntityId.
            SetModel(model);
        }

        public bool IsNew { get; }

        public int EntityId => badgeId;

        public Badge Badge => badgeId.GetEntity<Badge>();

        public override void SetModel(BadgeCellContent model)
        {
            badgeId = model.BadgeId;
            RaisePropertyChanged(nameof(Badge));
        }

        public override BadgeCellContent GetModel(BadgeCellContent model)
        {
            model.BadgeId = badgeId;
            return model;
        }
    }
}
