namespace ZenreVex.Import
{
    /// <summary>
    /// Told when every hand of a file has been read.
    /// </summary>
    public interface IProcessedFileObserver
    {
        void OnFileProcessed(string filePath);
    }
}
