/*
 * Sets the shared dark mode radius when triggered.
 */
using UnityEngine;

public class TriggerDarkModeSize : MonoBehaviour, ITriggerable, ISerializableLevelObject
{
  public float SetRadiusTo = 2f;
  
  public void Trigger(PlayerBehavior playerBehavior)
  {
  	PlayerDarkModeBehaviour.Radius = SetRadiusTo;
  }

  public void SetData(string data)
  {
    // Data is a whole percent: "150" gives a radius of 1.5, bad data gives 200 and a radius of 2,
    // and GetData floors, so 1.234 saves as 123.
    if (!int.TryParse(data, out var percent))
      percent = 200;
    SetRadiusTo = percent/100f;
  }

  public string GetData()
  {
    return Mathf.FloorToInt(SetRadiusTo * 100).ToString();
  }
}
