using UnityEngine;

/// <summary>
/// Dark mode: only a circle around the player stays lit. The radius is shared by every player and
/// kept across levels; the player's position and the radius go to the shaders each frame.
/// </summary>
public class PlayerDarkModeBehaviour : MonoBehaviour
{
    public static float Radius { get; set; } = 2f;

    private void Update()
    {
        Shader.SetGlobalVector("_DarkModeCenter", transform.position);
        Shader.SetGlobalFloat("_DarkModeRadius", Radius);
    }
}
