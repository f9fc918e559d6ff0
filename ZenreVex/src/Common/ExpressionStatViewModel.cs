using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a ExpressionStat's name, description and expression.
    /// </summary>
    public class ExpressionStatViewModel : NamedEntityViewModel<ExpressionStat>
    {
        public ExpressionStatViewModel(ExpressionStat model) : base(model)
        {
        }

        public StatisticalExpressionViewModel Expression { get; private set; }

        public override void SetModel(ExpressionStat model)
        {
            base.SetModel(model);
            // A new expression view model is built on every SetModel, so a reference to Expression
            // held from before a reload no longer edits the current model.
            Expression = new StatisticalExpressionViewModel(model.Expression, true, null);
        }

        public override ExpressionStat GetModel(ExpressionStat model)
        {
            // The expression is written into the model before the base writes its parts, and the
            // same model instance is returned.
            model.Expression = Expression.GetModel();
            return base.GetModel(model);
        }
    }
}
