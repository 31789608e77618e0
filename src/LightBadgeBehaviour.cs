/*
 * Swaps a renderer's materials for override materials once its level badge is earned. When the
 * static Blink flag is set, it uses its own material copies and pulses their colour each frame.
 * UpdateMaterials chooses the look from save data and enables the component only when the badge is
 * active and blinking, so Update runs only then.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class LightBadgeBehaviour : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance and set by CampaignProgressBehaviour; it is read only inside
    /// UpdateMaterials, so a change shows on the next call.
    /// </summary>
    public static bool Blink = false;
    public LevelSaveData.BadgeType badge;
    public Material[] overrides;
    public AnimationCurve curve;

    [ShowInInspector]
    public bool Active { get { return m_originals != null; } }

    protected Renderer m_renderer;

    protected Material[] m_originals;

    protected float m_frequency = 0;
    void Awake() {
        m_renderer = GetComponent<Renderer>();
        // The materials captured here are the base for every later swap and the state restored
        // when the badge is off.
        m_originals = m_renderer.sharedMaterials;
    }

    public void OnEnable() {
        // A random rate per enable keeps badges out of step; at 0.1 to 3 cycles per second, one
        // pulse lasts between about 0.33 and 10 seconds.
        m_frequency = UnityEngine.Random.Range(0.1f, 3f);
    }

    public void UpdateMaterials(LevelSaveData saveData) {
        bool active = saveData.GetBadge(badge);
        bool blink = Blink;
        
        if (active) {
            var materials = new Material[m_originals.Length];
            m_originals.CopyTo(materials, 0);
            // Overrides map onto material slots by index; extra overrides are ignored and a null
            // override keeps the original slot.
            for (int i = 0; i < this.overrides.Length; i++) {
                if (i >= materials.Length)
                    break;

                Material material = this.overrides[i];
                if (material == null)
                    continue;
                
                if (blink) {
                    // Blinking needs copies because Update changes their colour, which must not
                    // alter the shared override asset.
                    materials[i] = new Material(material);
                }
                else {
                    materials[i] = material;
                }
            }

            m_renderer.sharedMaterials = materials;
        } else if (!active) {
                m_renderer.materials = m_originals;
            }

        this.enabled = active && blink;
    }

    void Update() {
        Material[] materials = m_renderer.sharedMaterials;
        for (int i = 0; i < materials.Length && i < overrides.Length; i++) {
            if (overrides[i] == null)
                continue;
            // An override that is used directly means the non-blinking setup, so colours are left
            // alone.
            if (materials[i] == overrides[i])
                return;
            // The curve is sampled at a phase in [0, 1); for example, frequency 2 at time 1.3
            // gives 2.6 % 1 = 0.6.
            materials[i].color = overrides[i].color * curve.Evaluate((Time.time * m_frequency) % 1f);
        }
    }
}
