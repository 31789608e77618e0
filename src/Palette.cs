/*
 * Defines a color palette asset of eleven colors plus a per-beat background color, with static
 * loading and caching of palettes from Resources. Callers pack palettes into a shared Vector4
 * array in slots of SIZE entries, colors first and the background color last. The background color
 * is chosen in two steps: OnBeat picks currentBackgroundColor according to the background style,
 * then UpdateBackgroundColor derives targetBackgroundColor, which UpdatePalette writes out.
 * OnFirstBeat resets the cursor used by the ordered styles.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;
using System.Xml.Serialization;

[CreateAssetMenu(fileName = "pal_new", menuName = "Scriptable Objects/New Palette")]
public class Palette : ScriptableObject {

    private static Palette[] allPalettes;

    public static Palette[] AllPalettes {
        get {
            if (allPalettes == null) {
                // Palettes are loaded once and also entered into the cache by asset name, so
                // GetPalette finds them without loading; ClearCache forces a reload on the next
                // access.
                allPalettes = Resources.LoadAll<Palette>(filepath);
                foreach (var p in allPalettes) {
                    cache[p.name] = p;
                }
            }
            return allPalettes;
        }
    }

    public static Palette[] AllPalettesUseableInLevelEditor {
        get {
            // Filters on each access and returns a new array.
            return AllPalettes.Where(palette => palette.UsableInLevelEditor).ToArray();
        }
    }

    public static void ClearCache() {
        cache.Clear();
        allPalettes = null;
    }

    /// <summary>
    /// Eleven color slots plus one for the background color, which UpdatePalette writes at offset
    /// 11.
    /// </summary>
    public const int SIZE = 12;
    [SerializeField, HideInInspector]
    public Vector4[] colors = new Vector4[11];

    #region Section: Editor/Serialization

    [Button, ShowInInspector]
    public void UpatePaletteSize() {
        // Resizes colors to SIZE-1 entries, keeping the leading ones; extra entries are dropped
        // and missing ones become zero vectors.
        Vector4[] temp = new Vector4[SIZE-1];
        for(int i = 0; i < colors.Length && i < temp.Length; i++) {
            temp[i] = colors[i];
        }
        colors = temp;
    }

    /// <summary>
    /// Rotates hue half a turn and keeps saturation, value and alpha; a hue of 0.7 becomes 1.2 and
    /// wraps to 0.2.
    /// </summary>
    protected Color ComplimentaryOf(Color c) {
        float h, s, v;
        Color.RGBToHSV(c, out h, out s, out v);
        h += .5f;
        if (h > 1) h--; //wrap around 0-1 to ensure it's still 0-1
        Color complement = Color.HSVToRGB(h, s, v);
        complement.a = c.a; // make sure opacity is same
        return complement;
    }

    [SerializeField, HeaderAttribute("Level Editor"), PropertyOrder(100)]
    private bool usableInLevelEditor = false;
    public bool UsableInLevelEditor {
        get {
            return usableInLevelEditor;
        }
    }

    [SerializeField, PropertyOrder(100)]
    private string displayName;

    public string DisplayName {
        get {
            if (!string.IsNullOrEmpty(displayName)) return displayName;
            return base.name;
        }
    }

    [SerializeField, PropertyOrder(100)]
    private Palette negativePalette;
    public Palette NegativePalette {
        get {
            return negativePalette;
        }
    }

    #endregion

    /// <summary>
    /// Each named color maps to a fixed slot of colors: playerOne 0, ground 1, jumpy 2, spikey 3,
    /// teleport 4, respawnOn 5, respawnOff 6, playerTwo 7, playersMixed 8, playerThree 9,
    /// playerFour 10. Color and Vector4 convert implicitly.
    /// </summary>
    [ShowInInspector]
    public Color playerOne {
        get {
            return colors[0];
        }
        set {
            colors[0] = value;
        }
    }

    [ShowInInspector]
    public Color playerTwo {
        get {
            return colors[7];
        }
        set {
            colors[7] = value;
        }
    }

    [ShowInInspector]
    public Color playerThree {
        get {
            return colors[9];
        }
        set {
            colors[9] = value;
        }
    }

    [ShowInInspector]
    public Color playerFour {
        get {
            return colors[10];
        }
        set {
            colors[10] = value;
        }
    }

    [ShowInInspector]
    [LabelText("Player Solo/Mixed")]
    public Color playersMixed {
        get {
            return colors[8];
        }
        set {
            colors[8] = value;
        }
    }

    [ShowInInspector]
    public Color ground {
        get {
            return colors[1];
        }
        set {
            colors[1] = value;
        }
    }

    [ShowInInspector]
    public Color jumpy {
        get {
            return colors[2];
        }
        set {
            colors[2] = value;
        }
    }

    [ShowInInspector]
    public Color spikey {
        get {
            return colors[3];
        }
        set {
            colors[3] = value;
        }
    }

    public Color teleport {
        get {
            return colors[4];
        }
        set {
            colors[4] = value;
        }
    }

    public Color respawnOn {
        get {
            return colors[5];
        }
        set {
            colors[5] = value;
        }
    }

    [ShowInInspector]
    public Color respawnOff {
        get {
            return colors[6];
        }
        set {
            colors[6] = value;
        }
    }

    [Serializable]
    public class BackgroundSettings {
        /// <summary>
        /// bgStyle picks how OnBeat chooses the color. The baseColor style has no case there, so it
        /// keeps background.baseColor.
        /// </summary>
        public enum BackgroundStyle {
            randomColor = 1,
            randomOrder = 2,
            sequentialOrder = 3,
		    baseColor = 4
		
	    }




        //random
        [Header("Random Color")]
        [XmlElement("hueMin")] [Range(0f, 1f)] public float hueMin = 0f;
        [XmlElement("hueMax")] [Range(0f, 1f)] public float hueMax = 1f;
        [XmlElement("satMin")] [Range(0f, 1f)] public float satMin = 0f;
        [XmlElement("satMax")] [Range(0f, 1f)] public float satMax = 1f;
        /// <summary>
        /// intMin and intMax are passed to Random.ColorHSV as the value bounds, after the hue and
        /// saturation pairs.
        /// </summary>
        [XmlElement("intMin")] [Range(0f, 1f)] public float intMin = 0f;
        [XmlElement("intMax")] [Range(0f, 1f)] public float intMax = 1f;

        //ordered
        [XmlElement("bgStyle")] public BackgroundStyle bgStyle = BackgroundStyle.randomColor;
        /// <summary>
        /// Color list used by randomOrder and sequentialOrder; when it is empty, those styles leave
        /// the background color unchanged.
        /// </summary>
        [XmlArray("bgColors"), XmlArrayItem("color")]
        public List<Color> bgColors = new List<Color>();

		//baseColor
		[XmlElement("baseColor")] public Color baseColor = Color.black;

	}

    public void UpdatePalette(Vector4[] allPalettes, int offset) {
        // The parameter, not the static field of the same name, receives the data. With offset 2,
        // the colors fill elements 24 onward and the background color goes to element 35, so the
        // array must hold at least (offset + 1) * SIZE entries.
        colors.CopyTo(allPalettes, offset * SIZE);
        allPalettes.SetValue(targetBackgroundColor, offset * SIZE + 11);
    }

    public int GetPaletteIndex() {
        // Position in AllPalettes, which loads the palettes if needed; -1 when this asset is not
        // among them.
        for (int i = 0; i < Palette.AllPalettes.Length; i++) {
            if (Palette.AllPalettes[i] == this) {
                return i;
            }
        }
        return -1;
    }


    
    public BackgroundSettings background = new BackgroundSettings();

    /// <summary>
    /// Since the background is interpolated over a period of time, the color here is the color that transitions to the state
    /// </summary>
    [NonSerialized]
    public Vector4 currentBackgroundColor;

    /// <summary>
    /// Only UpdateBackgroundColor sets this, and only UpdatePalette reads it.
    /// </summary>
    [NonSerialized]
    private Vector4 targetBackgroundColor;

    public static ValueDropdownList<Palette> valueDropdown {
        get {
            ValueDropdownList<Palette> list = new ValueDropdownList<Palette>();
            // The editor dropdowns read the asset folder on disk rather than Resources. Each file
            // path loses the folder prefix and extension to become a palette name, and
            // Directory.GetFiles throws if the folder is absent.
            foreach(var file in Directory.GetFiles(assetpath, "*.asset")) {
                var paletteName = file.Replace(assetpath, "").Replace(".asset", "");
                list.Add(paletteName, GetPalette(paletteName));
            }
            return list;
        }
    }

    public static ValueDropdownList<string> nameDropdown {
        get {
            ValueDropdownList<string> list = new ValueDropdownList<string>();
            foreach (var file in Directory.GetFiles(assetpath, "*.asset")) {
                var paletteName = file.Replace(assetpath, "").Replace(".asset", "");
                list.Add(paletteName, paletteName);
            }
            return list;
        }
    }

    private const string filepath = "Data/Palettes/";
    /// <summary>
    /// filepath is relative to a Resources folder for loading; assetpath is the project path
    /// scanned by the dropdowns.
    /// </summary>
    private const string assetpath = "Assets/Resources/Data/Palettes/";

    /// <summary>
    /// Cursor into background.bgColors for the ordered styles; OnFirstBeat resets it to 0.
    /// </summary>
    protected int backgroundIndex = 0;

    private static Dictionary<string, Palette> cache = new Dictionary<string, Palette>();

    public static Palette GetPalette(string name, bool raw = false) {
        if (name == null) return null;

        if (cache.ContainsKey(name)) {
            return cache[name];
        }

        // With raw set, the load result is returned as is, possibly null and not cached. A missing
        // name falls back to Default, which is cached under Default only, so the missing name is
        // looked up again on each call. If Default is missing too, the result is null.
        var p = Resources.Load(Path.Combine(filepath, name)) as Palette;
        if (raw) return p;
        if (p == null && name!="Default") {
            return GetPalette("Default");
        } 
        if(p!=null) cache[name] = p;

        return p;
    }

    public void OnFirstBeat(AudioManager.TimelineInfo timelineInfo) {
        backgroundIndex = 0;   
    }

    public void OnBeat(AudioManager.TimelineInfo timelineInfo) {
        Color color = background.baseColor; //default value
        if (PlayerPrefs.GetInt("a11y_staticbg")==1) {//prevents fading on the background if that's causing anxiety
            currentBackgroundColor = color;
            return;
        }

        switch (background.bgStyle) {
            case BackgroundSettings.BackgroundStyle.randomColor:
                color = UnityEngine.Random.ColorHSV(background.hueMin, background.hueMax, background.satMin, background.satMax, background.intMin, background.intMax);

                break;
            case BackgroundSettings.BackgroundStyle.randomOrder:
                if (background.bgColors.Count == 0) {
                    return;
                }
                int oldIndex = backgroundIndex;
                // Redraws until the index differs from the previous one, so with three colors and
                // previous index 1, only 0 or 2 is kept; with a single color the first pick is
                // kept.
                do {
                    backgroundIndex = UnityEngine.Random.Range(0, background.bgColors.Count);

                } while (backgroundIndex == oldIndex && background.bgColors.Count > 1); 
                color = background.bgColors[backgroundIndex]; 

	            break;
            case BackgroundSettings.BackgroundStyle.sequentialOrder:
                if (background.bgColors.Count == 0) {
                    return;
                }
                // Advances before reading, so after OnFirstBeat sets 0 the first color used is
                // index 1; with three colors the sequence runs 1, 2, 0.
                backgroundIndex = (backgroundIndex+1) % background.bgColors.Count;
	            color = background.bgColors[backgroundIndex]; 

	            break;


	    }


        currentBackgroundColor = color;
    }

    public void UpdateBackgroundColor() {
        if (GameManager.Instance.CurrentState == GameManager.GameState.editing) {
            // The editor always shows a white background, whatever the style.
            targetBackgroundColor = Color.white;
            return;
        }
        //assign the background color.
        if (CameraBehavior.Instance.IsSideChainActive && CameraBehavior.Instance.DiscoModeActive && AudioManager.Instance.EnableSidechain) {
            // The falloff curve, evaluated at the normalized beat time, blends from baseColor at 0
            // to the beat's chosen color at 1.
            targetBackgroundColor = Color.Lerp(background.baseColor, currentBackgroundColor, CameraBehavior.Instance.beatColorFalloff.Evaluate(AudioManager.Instance.NormalizedBeatTime));
        } else {
            targetBackgroundColor = currentBackgroundColor;
        }
        
    }

    public void OnEnable() {
        // OnBeat ignores its argument. This call seeds currentBackgroundColor from the settings
        // and, for the ordered styles, advances backgroundIndex.
        OnBeat(new AudioManager.TimelineInfo()); //doesn't do anything just ensures fields aren't null
    }
}
