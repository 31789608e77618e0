/// <summary>
/// Switches the target timeline off.
/// </summary>
public class TriggerTimelineOff : TriggerTimelineBase
{
    public override void Trigger(PlayerBehavior player)
    {
        LevelObjectHandler.SetTimelineState(TargetTimelineIndex, false);
    }
}
