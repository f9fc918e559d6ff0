using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// An entity (filter, badge...) shown by name in a list; the entity itself is edited elsewhere.
    /// </summary>
    public class MultiEntityViewModel<T> : ViewModelBase<T> where T : MultiEntity
    {
        public MultiEntityViewModel(T model) : base(model)
        {
        }

        public int Id => Model.Id;

        public string Name => Model.Name;

        public override void SetModel(T model)
        {
        }

        public override T GetModel(T model)
        {
            return model;
        }
    }
}
