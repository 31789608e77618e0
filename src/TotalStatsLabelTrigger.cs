/*
 * On the first trigger, shows the total stats label at this object's position plus an offset,
 * keeps that one label, and hides it when disabled.
 */
using UnityEngine;

public class TotalStatsLabelTrigger : MonoBehaviour, ITriggerable
{
    TotalLevelStatsLabel label;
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
            label = TotalLevelStatsLabel.Show(transform, positionOffset);
        }
    }
}
