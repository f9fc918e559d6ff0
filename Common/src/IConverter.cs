namespace Common
{
    /// <summary>
    /// Turns one kind of object into another.
    /// </summary>
    public interface IConverter<TFrom, TTo>
    {
        TTo Convert(TFrom from);
    }
}
