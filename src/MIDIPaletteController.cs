/*
 * Lets MIDI knobs recolour the game's palettes live. While enabled, it sets the MIDI override on
 * PaletteBehaviour, takes the two override palettes it exposes, and listens to MidiJack knob
 * events. Knobs on Channel edit the regular palette, and knobs on InvertedChannel edit the
 * inverted one. Disabling the component stops listening and clears the override.
 */
using UnityEngine;
using MidiJack;

public class MIDIPaletteController : MonoBehaviour
{
    public MidiChannel Channel;
    public MidiChannel InvertedChannel;

    private Palette m_palette;
    private Palette m_invertedPalette;

    private Vector4 PackVector(int hueKnob, int satKnob, int valKnob)
    {
        return Color.HSVToRGB(MidiMaster.GetKnob(hueKnob), MidiMaster.GetKnob(satKnob), MidiMaster.GetKnob(valKnob));
    }

    private void OnEnable()
    {
        Singleton<PaletteBehaviour>.Instance.MIDIOverride = true;

        m_palette = Singleton<PaletteBehaviour>.Instance.A11yOverridePalette;
        m_invertedPalette = Singleton<PaletteBehaviour>.Instance.A11yOverrideInvertedPalette;

        MidiMaster.knobDelegate -= OnKnob;
        MidiMaster.knobDelegate += OnKnob;
    }

    private void OnDisable()
    {
        MidiMaster.knobDelegate -= OnKnob;

        Singleton<PaletteBehaviour>.Instance.MIDIOverride = false;
    }

    /// <summary>
    /// Color is a struct, so each helper changes one component of a copy and returns that copy for
    /// reassignment.
    /// </summary>
    Color SetR(Color c, float v) { c.r = v; return c; }
    Color SetG(Color c, float v) { c.g = v; return c; }
    Color SetB(Color c, float v) { c.b = v; return c; }

    void OnKnob(MidiChannel channel, int knobNumber, float knobValue)
    {
        // Knobs on any other channel are ignored. If both fields name the same channel, the
        // regular palette wins.
        if (channel != Channel && channel != InvertedChannel)
            return;

        Palette p = channel == Channel ? m_palette : m_invertedPalette;
        float value = knobValue;

        // Knobs 0 to 11 form four groups of three, each setting red, green and blue of one colour.
        // For example, knob 4 sets the green of the background base colour. Other knob numbers
        // change nothing.
        switch (knobNumber)
        {
            case 0: p.ground = SetR(p.ground, value); break;
            case 1: p.ground = SetG(p.ground, value); break;
            case 2: p.ground = SetB(p.ground, value); break;

            case 3: p.background.baseColor = SetR(p.background.baseColor, value); break;
            case 4: p.background.baseColor = SetG(p.background.baseColor, value); break;
            case 5: p.background.baseColor = SetB(p.background.baseColor, value); break;

            case 6: p.respawnOff = SetR(p.respawnOff, value); break;
            case 7: p.respawnOff = SetG(p.respawnOff, value); break;
            case 8: p.respawnOff = SetB(p.respawnOff, value); break;

            case 9: p.spikey = SetR(p.spikey, value); break;
            case 10: p.spikey = SetG(p.spikey, value); break;
            case 11: p.spikey = SetB(p.spikey, value); break;
        }
    }

    void Update()
    {
        // Copies the edited base colour into the displayed background colour every frame, for the
        // regular palette only.
        m_palette.currentBackgroundColor = m_palette.background.baseColor;
    }
}
