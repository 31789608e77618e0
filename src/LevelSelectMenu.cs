/// <summary>
/// Level browser; MenuManager keeps handling back presses for it while levels load.
/// </summary>
public class LevelSelectMenu : Menu<LevelSelectMenu>
{
}
