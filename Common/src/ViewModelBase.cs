namespace Common
{
    /// <summary>
    /// A view model whose model type its holder does not know: an editor item's content, for one.
    /// </summary>
    public abstract class ViewModelBase : ObservableObject, IHasParent
    {
        public object Parent { get; set; }

        /// <summary>Writes the view model back into its model and returns the model.</summary>
        public abstract object GetModelBase();
    }

    /// <summary>
    /// A view model that edits a model of type T: SetModel copies the model into the view model's
    /// properties, GetModel(model) writes them back into the given model and returns it.
    /// </summary>
    public abstract class ViewModelBase<T> : ViewModelBase
    {
        protected ViewModelBase(T model, bool setModel = true, object parent = null)
        {
            Model = model;
            Parent = parent;
            if (setModel)
                SetModel(model);
        }

        /// <summary>The model this view model was made for.</summary>
        public T Model { get; set; }

        public abstract void SetModel(T model);

        public abstract T GetModel(T model);

        /// <summary>Writes the view model's properties back into its own model.</summary>
        public T GetModel()
        {
            return GetModel(Model);
        }

        public override object GetModelBase()
        {
            return GetModel();
        }
    }
}
