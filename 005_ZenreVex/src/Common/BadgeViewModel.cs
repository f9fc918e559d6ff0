using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a Badge's name and description.
    /// </summary>
    public class BadgeViewModel : NamedEntityViewModel<Badge>
    {
        public BadgeViewModel(Badge model) : base(model)
        {
        }
    }
}
