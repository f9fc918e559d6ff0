namespace Common
{
    /// <summary>
    /// A view model that edits a model of type T: SetModel copies the model into the view model's
    /// properties, GetModel(model) writes them back into the given model and returns it.
    /// </summary>
    public abstract class ViewModelBase<T> : ObservableObject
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

        public object Parent { get; set; }

        public abstract void SetModel(T model);

        public abstract T GetModel(T model);

        /// <summary>Writes the view model's properties back into its own model.</summary>
        public T GetModel()
        {
            return GetModel(Model);
        }
    }
}
