using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a ExpressionStat's name and description.
    /// </summary>
    public class ExpressionStatViewModel : NamedEntityViewModel<ExpressionStat>
    {
        public ExpressionStatViewModel(ExpressionStat model) : base(model)
        {
        }
    }
}
