namespace ZenreVex.Database
{
    /// <summary>
    /// Opens the database dialog: edit and test the server connection and choose the database.
    /// </summary>
    public interface IDatabaseDialogService
    {
        /// <summary>True when the user saved a connection and database into ConfigDbServer.</summary>
        bool ShowDatabaseDialog();
    }
}
