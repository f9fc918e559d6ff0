using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a Badge's name, description and condition (Expression).
    /// </summary>
    public class BadgeViewModel : NamedEntityViewModel<Badge>
    {
        public BadgeViewModel(Badge model) : base(model)
        {
        }

        public StatisticalExpressionViewModel Expression { get; private set; }

        public override void SetModel(Badge model)
        {
            base.SetModel(model);
            Expression = new StatisticalExpressionViewModel(model.Condition, true, null) { ShouldBeBoolean = true };
        }

        public override Badge GetModel(Badge model)
        {
            model.Condition = Expression.GetModel();
            return base.GetModel(model);
        }
    }
}
