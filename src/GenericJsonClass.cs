using System;
using UnityEngine;

/// <summary>
/// Base of the data classes kept as JSON files: JsonUtility turns them into text, TStorage keeps
/// the text. Subclasses hook into the serialization callbacks.
/// </summary>
[Serializable]
public abstract class GenericJsonClass<T, TStorage> : ISerializationCallbackReceiver
    where T : GenericJsonClass<T, TStorage>
    where TStorage : IFileStorage, new()
{
    public static string FileExtension => "json";

    protected GenericJsonClass()
    {
    }

    /// <summary>
    /// Null if the file is missing or is not valid JSON. Safe to call from a worker thread.
    /// </summary>
    public static T Load(string path)
    {
        var text = new TStorage().Read(path);
        if (text == null)
        {
            return null;
        }

        try
        {
            return JsonUtility.FromJson<T>(text);
        }
        catch (ArgumentException e)
        {
            Debug.LogWarningFormat("Could not read {0}: {1}", path, e.Message);
            return null;
        }
    }

    public void Save(string path)
    {
        new TStorage().Write(path, JsonUtility.ToJson(this));
    }

    public virtual void OnBeforeSerialize()
    {
    }

    public virtual void OnAfterDeserialize()
    {
    }
}
