namespace Common
{
    /// <summary>
    /// Converts a value of one type into another (a class may convert both ways).
    /// </summary>
    public interface IConverter<TFrom, TTo>
    {
        TTo Convert(TFrom value);
    }
}
