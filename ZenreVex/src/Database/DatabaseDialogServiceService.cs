namespace ZenreVex.Database
{
    /// <summary>
    /// Shows DatabaseDialogWindow modally; registered by DatabaseModule.Initialize.
    /// </summary>
    public class DatabaseDialogServiceService : IDatabaseDialogService
    {
        public bool ShowDatabaseDialog()
        {
            return new DatabaseDialogWindow().ShowDialog() == true;
        }
    }
}
