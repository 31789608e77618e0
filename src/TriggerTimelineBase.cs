using UnityEngine;

/// <summary>
/// Base of the level objects that switch one of the level's timelines when a player touches them.
/// The target timeline id is the object's saved data.
/// </summary>
public abstract class TriggerTimelineBase : MonoBehaviour, ITriggerable, ISerializableLevelObject
{
    [SerializeField, TimelineDropdown]
    private int targetTimelineIndex;

    private LevelObject levelObject;

    public int TargetTimelineIndex => targetTimelineIndex;

    protected LevelObjectHandler LevelObjectHandler => levelObject.LevelObjectHandler;

    private void Awake()
    {
        levelObject = GetComponent<LevelObject>();
    }

    public string GetData()
    {
        return targetTimelineIndex.ToString();
    }

    public void SetData(string data)
    {
        if (!int.TryParse(data, out targetTimelineIndex))
            Debug.LogWarningFormat("Could not parse data string {0} for object {1}", data, GetType());
    }

    public abstract void Trigger(PlayerBehavior player);
}
