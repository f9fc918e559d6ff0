namespace Common
{
    /// <summary>
    /// A typed copy: Clone gives a new object of the same type.
    /// </summary>
    public interface ICloneable<T>
    {
        T Clone();
    }
}
