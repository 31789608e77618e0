/*
 * Shows one stat text at a followed position. When a player is given, the label's mesh takes on
 * that player's skinned-mesh material.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerStatsValueLabel : WorldspaceUI<PlayerStatsValueLabel>
{
    public Text text;

    public static PlayerStatsValueLabel Show(PlayerBehavior playerRef, string text, Transform followTransform, Vector3 positionOffset)
    {
        PlayerStatsValueLabel label = Open();

        label.text.text = text;

        if (playerRef != null)
        {
            Renderer playerLabelMaterialRenderer = label.GetComponentInChildren<MeshRenderer>();
            Renderer playerSkinnedMeshRenderer = playerRef.GetComponentInChildren<SkinnedMeshRenderer>();

            // If either renderer is missing, the label keeps its prefab material.
            if (playerLabelMaterialRenderer != null && playerSkinnedMeshRenderer != null)
            {
                playerLabelMaterialRenderer.material = playerSkinnedMeshRenderer.material;
            }
        }

        label.followTransform = followTransform;
        label.positionOffset = positionOffset;

        return label;
    }

    public void Hide()
    {
        Close();
    }
}
