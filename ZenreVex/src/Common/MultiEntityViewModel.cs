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

        /// <summary>For a view model whose model is given later by SetModel.</summary>
        protected MultiEntityViewModel() : base(null, false)
        {
        }

        public int Id => Model.Id;

        public string Name => Model.Name;

        public override void SetModel(T model)
        {
            Model = model;
        }

        public override T GetModel(T model)
        {
            return model;
        }
    }
}
