/*
 * Scrolls a texture on this object's material by Speed units per second, with the offset wrapped
 * into the range 0 to 1.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class ScrollTexture : MonoBehaviour
{
    public string TextureName;
    public Vector2 Speed;

    private Material m_material;

    private Vector2 offset;

    private void Start()
    {
        Renderer renderer = GetComponent<Renderer>();
        // Working on a copy of the shared material keeps other renderers that use it from
        // scrolling as well.
        m_material = new Material(renderer.sharedMaterial);
        renderer.material = m_material;

        offset = Vector2.zero;
    }

    private void Update()
    {
        offset = offset + (Speed * Time.deltaTime);

        // These checks wrap the offset around: 1.02 becomes 0.02 and -0.03 becomes 0.97. An offset
        // of exactly 1 or 0 is left as it is.
        if (offset.x > 1)
        {
            offset.x -= 1;
        }
        if (offset.y > 1)
        {
            offset.y -= 1;
        }

        if (offset.x < 0)
        {
            offset.x += 1;
        }
        if (offset.y < 0)
        {
            offset.y += 1;
        }

        m_material.SetTextureOffset(TextureName, offset);
    }
}
