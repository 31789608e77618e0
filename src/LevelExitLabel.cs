/*
 * Shows the name of the level an exit leads to, at the exit's position, and closes once the main
 * player is too far away.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelExitLabel : WorldspaceUI<LevelExitLabel>
{
    public Text labelText;

    private float maxDistance;

    public static LevelExitLabel Show(string targetLevelId, float maxDistance, Transform levelExitTransform, Vector3 offsetPosition)
    {
        LevelExitLabel levelExitLabel = Open();

        if (levelExitLabel == null)
        {
            return null;
        }

        LevelData target = LevelDataHandler.GetLevelData(targetLevelId);

        // An unknown level id closes the label that was just opened and returns null, the same
        // result as a failed Open.
        if (target == null)
        {
            levelExitLabel.Hide();
            return null;
        }

        levelExitLabel.labelText.text = target.name;

        levelExitLabel.maxDistance = maxDistance;
        levelExitLabel.followTransform = levelExitTransform;
        levelExitLabel.positionOffset = offsetPosition;

        return levelExitLabel;
    }

    public void Hide()
    {
        Close();
    }

    protected override void Update()
    {
        base.Update();

        // The label's position plus the offset is measured against the main player. With
        // maxDistance 5, a player 6 units away hides the label.
        if (Vector3.Distance(transform.position + positionOffset, Singleton<GameManager>.Instance.MainPlayerRef.transform.position) > maxDistance)
        {
            Hide();
        }
    }
}
