/// <summary>
/// Lets an object load its state from a string and return it as one.
/// </summary>
public interface ISerializableLevelObject
{
    void SetData(string data);
    string GetData();
}
