using System.IO;

/// <summary>
/// Storage on the local file system (System.IO only, so it also works off the main thread).
/// </summary>
public class UnityFileStorage : IFileStorage
{
    public string Read(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }
        return File.ReadAllText(path);
    }

    public void Write(string path, string text)
    {
        var directory = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(directory))
        {
            Directory.CreateDirectory(directory);
        }
        File.WriteAllText(path, text);
    }
}
