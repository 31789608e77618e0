/*
 * Represents one color palette in a scheme selector. Setup fills the label and five swatch images
 * from the palette. Selecting the button broadcasts the palette as a preview through the static
 * OnSelectColorScheme event. Pressing it broadcasts the same palette as applied, then hides the
 * selector and the toolbar menus.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ColorSchemeSelectorPaletteButton : GenericButton, ISelectHandler
{
    /// <summary>
    /// The event is static, so one subscription hears every palette button; its bool is false for a
    /// preview and true for an applied choice.
    /// </summary>
    public static event Action<Palette, bool> OnSelectColorScheme;

    private Palette palette;

    public Palette Palette { get { return palette; } }

    [SerializeField] Text buttonText;

    //Colors
    [Header("Colors")]
    [SerializeField] Image colorPlayerSolo;
    [SerializeField] Image colorGround;
    [SerializeField] Image colorJumpy;
    [SerializeField] Image colorSpike;
    [SerializeField] Image colorRespawnOff;

    public void Setup(Palette palette)
    {
        this.palette = palette;

        buttonText.text = palette.DisplayName;

        // Alpha is forced to 1 so each swatch is fully opaque, whatever alpha the palette color
        // carries.
        colorPlayerSolo.color = new Color(palette.playersMixed.r, palette.playersMixed.g, palette.playersMixed.b, 1.0f);
        colorGround.color = new Color(palette.ground.r, palette.ground.g, palette.ground.b, 1.0f);
        colorJumpy.color = new Color(palette.jumpy.r, palette.jumpy.g, palette.jumpy.b, 1.0f);
        colorSpike.color = new Color(palette.spikey.r, palette.spikey.g, palette.spikey.b, 1.0f);
        colorRespawnOff.color = new Color(palette.respawnOff.r, palette.respawnOff.g, palette.respawnOff.b, 1.0f);
    }

    public void PreviewColorScheme()
    {
        OnSelectColorScheme?.Invoke(palette, false);
    }

    private void ApplyColorScheme()
    {
        OnSelectColorScheme?.Invoke(palette, true);
    }

    protected override void Action()
    {
        ApplyColorScheme();
        LevelEditorColorSchemeSelectorMenu.Hide();

        LevelEditorToolbarMenu.HideDelayed(1);
    }

    public void OnSelect(BaseEventData eventData)
    {
        PreviewColorScheme();
    }
}
