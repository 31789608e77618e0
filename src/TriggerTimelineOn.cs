/// <summary>
/// Switches the target timeline on.
/// </summary>
public class TriggerTimelineOn : TriggerTimelineBase
{
    public override void Trigger(PlayerBehavior player)
    {
        LevelObjectHandler.SetTimelineState(TargetTimelineIndex, true);
    }
}
