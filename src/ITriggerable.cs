/// <summary>
/// Contract for objects that react when Trigger is called with a PlayerBehavior.
/// </summary>
public interface ITriggerable
{
    void Trigger(PlayerBehavior player);
}
