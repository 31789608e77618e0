/*
 * On the first trigger, shows a stats label for the previously played level at this object's
 * position plus an offset. It holds at most one label and hides it when disabled.
 */
using UnityEngine;

public class LevelStatsLabelTrigger : MonoBehaviour, ITriggerable
{
    LevelStatsLabel label;
    [SerializeField] Vector3 positionOffset;

    private void OnDisable()
    {
        if(label != null)
            label.Hide();   
    }

    public void Trigger(PlayerBehavior playerBehavior)
    {
        if(label == null)
        {
            label = LevelStatsLabel.Show(Singleton<GameManager>.Instance.PrevLevelId, transform, positionOffset);
        }
    }
}
