/// <summary>
/// Contract with one parameterless hook, OnAfterPlace, for implementers to supply.
/// </summary>
public interface IPLacableLevelObject
{
    void OnAfterPlace();
}
