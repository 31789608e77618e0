/*
 * Switches the level handler's current state to a stored target state id when triggered, but only
 * if the current level data uses the state system. The id is saved as an integer string.
 */
using UnityEngine;

public class LevelStateTrigger : MonoBehaviour, ITriggerable, ISerializableLevelObject
{
    public int targetStateId;
    private LevelObject levelObject;
    
    private void Awake()
    {
        levelObject = GetComponent<LevelObject>();
    }
    
    public string GetData()
    {
        return targetStateId.ToString();
    }

    public void SetData(string data)
    {
        // A failed parse leaves targetStateId at 0 and logs a warning.
        if(!int.TryParse(data, out targetStateId))
            Debug.LogWarningFormat("Could not parse data string {0} for object {1}", data, typeof(LevelStateTrigger));
    }

    public void Trigger(PlayerBehavior player)
    {
        if (!LevelDataHandler.CurrentLevelData.useStateSystem)
            return;
            
        levelObject.LevelObjectHandler.CurrentLevelStateId = targetStateId;
    }
}
