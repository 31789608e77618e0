/// <summary>
/// Level select filtered by tag, opened from its button.
/// </summary>
public class LevelSelectByTagMenu : SimpleMenu<LevelSelectByTagMenu>
{
}
