namespace Common
{
    /// <summary>
    /// Turns a logged value into its log text (named by ConverterAttribute on a field or property).
    /// </summary>
    public interface ILogConverter
    {
        string Convert(object obj);
    }
}
