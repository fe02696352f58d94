/*
 * Declares a storage contract keyed by container and file name, where Save and Load hand a stream
 * to a FileAction callback instead of taking or returning the data directly.
 */
namespace CaveBottom
{
    /// <summary>
    /// This interface defines an ISaveDevice
    /// </summary>
    public interface ISaveDevice
    {
        bool Save(string containerName, string fileName, FileAction saveAction);
        bool Load(string containerName, string fileName, FileAction loadAction);
        bool Delete(string containerName, string fileName);
        bool FileExists(string containerName, string fileName);
        /// <summary>
        /// The three listing overloads add a directory, then a search pattern, to the container
        /// name.
        /// </summary>
        string[] GetFiles(string containerName);
        string[] GetFiles(string containerName, string directory);
        string[] GetFiles(string containerName, string directory, string pattern);
    }
}
