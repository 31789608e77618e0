/// <summary>
/// Where GenericJsonClass reads and writes its files; implementations must be safe to use from
/// worker threads.
/// </summary>
public interface IFileStorage
{
    /// <summary>
    /// The file's text, or null if there is no such file.
    /// </summary>
    string Read(string path);

    /// <summary>
    /// Writes the file, creating its folder if needed.
    /// </summary>
    void Write(string path, string text);
}
