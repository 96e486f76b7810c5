namespace Elronex.Core.DataManagement
{
    /// <summary>
    /// A key-value store DataManager reads and writes through.
    /// </summary>
    public interface IDataSource
    {
        bool HasEntry(string key);
        string GetString(string key);
        void SetString(string key, string value);
    }
}
