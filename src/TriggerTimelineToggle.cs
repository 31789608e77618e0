/// <summary>
/// Switches the target timeline on if it is off, and off if it is on.
/// </summary>
public class TriggerTimelineToggle : TriggerTimelineBase
{
    public override void Trigger(PlayerBehavior player)
    {
        LevelObjectHandler.ToggleTimelineState(TargetTimelineIndex);
    }
}
