/*
 * SQLite file names and SQL text: the app database file, an in-memory connection string, and
 * statements that attach a file as DISK, copy a table from it and detach it.
 */
namespace NorviZo.BusinessLogicLayer.Utilities
{
    public static class SQLite3Helpers
    {
        public const string AppDatabase = "NorviZo.sqlite";
        public const string InMemoryDatabase = "Data Source = :memory:";
        /// <summary>
        /// {0} takes the file path, filled in with string.Format.
        /// </summary>
        public const string AttachAsFile = "ATTACH '{0}' AS DISK";
        public const string DetachDisk = "DETACH DISK";
        public const string CopyTableFromAttached = "CREATE TABLE [?] AS SELECT * FROM DISK.?;";
        public const string MockDataTemplate = "MOCKDATA.DB";
        public const string AppDataTemplate = "APPDATA.DB";
    }
}
