/*
 * Packs colour palettes into one global shader array and keeps that array, the split-line settings
 * and the split-shape settings up to date every frame. Slot 0 holds the base palette, slots 1 to
 * 32 the split-line palettes and slots 33 to 64 the split-shape palettes. LateUpdate runs
 * FlushAll, which writes either the level's base, line and shape palettes or, when an
 * accessibility or MIDI override palette is active, that override everywhere. Level loads, portal
 * splits and runtime level edits swap the current LevelData and base palette, and audio beat
 * events are passed on to each palette in use.
 */
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[ExecuteInEditMode]
public class PaletteBehaviour : Singleton<PaletteBehaviour> {
    public const int MAX_LINE_PALETTES = 32;
    public const int MAX_SHAPE_PALETTES = 32;

    /// <summary>
    /// One base slot plus 32 line slots plus 32 shape slots gives 65 palette slots.
    /// </summary>
    public const int MAX_PALETTES = MAX_LINE_PALETTES + MAX_SHAPE_PALETTES + 1;

    private const int INDEX_BASE = 0;
    private const int INDEX_LINES = 1;
    private const int INDEX_SHAPES = MAX_LINE_PALETTES + 1;

    /// <summary>
    /// Flat backing store sent to the "palettes" shader array; each palette slot spans Palette.SIZE
    /// vectors and is filled through Palette.UpdatePalette with its slot index.
    /// </summary>
    private Vector4[] m_storage = new Vector4[MAX_PALETTES * Palette.SIZE];

    //Level stuff
    private LevelData currentLevelData;
    public Palette basePalette;
    public bool MIDIOverride = false;

    [Serializable]
    public class SplitLine {
        [ShowInInspector]
        [ValueDropdown("palettesDropdown")]
        public Palette palette;
        public float offset;

        static ValueDropdownList<Palette> palettesDropdown {
            get {
                return Palette.valueDropdown;
            }
        }
    }

    [Serializable]
    public class SplitShape {
        [SerializeField]
        public string paletteName;
        [SerializeField]
        public float radius;
        [NonSerialized]
        public Vector3 position;

        public Palette palette {
            get {
                return Palette.GetPalette(paletteName);
            }
        }

        /// <summary>
        /// Puts the position in xyz and the radius in w, so one Vector4 describes a whole shape for
        /// the shader.
        /// </summary>
        public Vector4 Pack() {
            Vector4 packed = position;
            packed.w = radius;
            return packed;
        }
    }

    public string LastPortalPaletteName { get; private set; }

    public Palette A11yOverridePalette {
        get {
            // PlayerPrefs value 1 to 4 selects a colour-vision palette; any other value keeps the
            // MIDI choice or none.
            var a11ySettings = PlayerPrefs.GetInt("a11y_overridepalette");

            string paletteName = null;

            if (MIDIOverride) {
                paletteName = "MIDI";
            }

            // The switch runs after the MIDI check, so a set accessibility value wins: with
            // MIDIOverride on and value 2, the result is "a11y_Protanopia".
            switch (a11ySettings) {
                default:
                    break;
                case 1:
                    paletteName = "a11y_Deuteranopia";
                    break;
                case 2:
                    paletteName = "a11y_Protanopia";
                    break;
                case 3:
                    paletteName = "a11y_Tritanopia";
                    break;
                case 4:
                    paletteName = "a11y_Grayscale";
                    break;
            }

            if (paletteName == null) {
                return null;
            }
            else {
                return Palette.GetPalette(paletteName);
            }
        }
    }

    /// <summary>
    /// Picks the same name as A11yOverridePalette, then looks up its "_inverted" counterpart;
    /// returns null when no override is selected.
    /// </summary>
    public Palette A11yOverrideInvertedPalette {
        get {
            var a11ySettings = PlayerPrefs.GetInt("a11y_overridepalette");

            string paletteName = null;

            if (MIDIOverride) {
                paletteName = "MIDI";
            }

            switch (a11ySettings) {
                default:
                    break;
                case 1:
                    paletteName = "a11y_Deuteranopia";
                    break;
                case 2:
                    paletteName = "a11y_Protanopia";
                    break;
                case 3:
                    paletteName = "a11y_Tritanopia";
                    break;
                case 4:
                    paletteName = "a11y_Grayscale";
                    break;
            }

            if (paletteName == null) {
                return null;
            }
            else {
                return Palette.GetPalette(paletteName + "_inverted");
            }
        }
    }
 
    [ShowInInspector, InfoBox("Change these values via the Level Data window", InfoMessageType = InfoMessageType.Info)]
    public List<LevelData.SerializedParameter> SplitPalettes {
        get {
            return LevelDataHandler.CurrentLevelData.splitPalettes;
        }
    }

    [SerializeField]
    private int currentSplitZone;
    [SerializeField, UnityEngine.Range(0, 1)]
    private float expansionFactor;
    [SerializeField]
    private float distance;
    [SerializeField, UnityEngine.Range(1, 10)]
    private float animSmoothSpeed;
    /// <summary>
    /// Per split line: offset from level data, animated offset and the offset it moves toward in
    /// Update.
    /// </summary>
    private float[] baseOffset = new float[MAX_LINE_PALETTES];
    private float[] currentOffset = new float[MAX_LINE_PALETTES];
    private float[] targetOffset = new float[MAX_LINE_PALETTES];

    [NonSerialized, ShowInInspector]
    public List<SplitShape> splitShapes = new List<SplitShape>();
    private Vector3 worldspaceOffset;

    [ShowInInspector]
    public Vector3 WorldspaceOffset {
        get {
            return worldspaceOffset;
        }
        set {
            // The global shader vector is only set when the value actually changes.
            if (value != worldspaceOffset) {
                worldspaceOffset = value;
                Shader.SetGlobalVector("worldspace_offset", worldspaceOffset);
            }
        }
    }

    Palette overridePalette;
    Palette inverted;
    float[] offsets;
    Vector4[] shapes;
    Palette paletteTmp;

    /// <summary>
    /// Forwards the first beat to the base palette, then either to the override pair or to every
    /// split-line and split-shape palette.
    /// </summary>
    public void OnFirstBeat(AudioManager.TimelineInfo timelineInfo) {
        if (basePalette != null) {
            basePalette.OnFirstBeat(timelineInfo);
        }

        //accessibility
        if (A11yOverridePalette != null) {
            A11yOverridePalette.OnFirstBeat(timelineInfo);
            A11yOverrideInvertedPalette?.OnFirstBeat(timelineInfo);
        }
        else {
            //New splitline color system (mainly level transition)
            for (int i = 0; currentLevelData != null && i < currentLevelData.splitPalettes.Count; i++) {
                Palette p = Palette.GetPalette(currentLevelData.splitPalettes[i].name);
                if (p) {
                    p.OnFirstBeat(timelineInfo);
                }
            }

            //new splitshapes
            for (int i = 0; i < splitShapes.Count; i++) {
                if (splitShapes[i] != null && splitShapes[i].palette != null)
                    splitShapes[i].palette.OnFirstBeat(timelineInfo);
            }
        }
    }

    public void OnBeat(AudioManager.TimelineInfo timelineInfo) {
        if (A11yOverridePalette != null) {
            A11yOverridePalette.OnBeat(timelineInfo);
            A11yOverrideInvertedPalette?.OnBeat(timelineInfo);
            return;
        }

        // Collects palettes already notified so a palette shared by the base, several lines or
        // several shapes gets OnBeat only once per beat.
        HashSet<Palette> beatPalettes = new HashSet<Palette>();
        beatPalettes.Clear();
        if (basePalette != null) {
            basePalette.OnBeat(timelineInfo);
            beatPalettes.Add(basePalette);
        }

        //New splitline color system (mainly level transition)
        for (int i = 0; currentLevelData != null && i < currentLevelData.splitPalettes.Count; i++) {
            Palette p = Palette.GetPalette(currentLevelData.splitPalettes[i].name);
            if (p && !beatPalettes.Contains(p)) {
                p.OnBeat(timelineInfo);
                beatPalettes.Add(p);
            }
        }

        //new splitshapes
        for (int i = 0; i < splitShapes.Count; i++) {
            if (splitShapes[i] != null && splitShapes[i].palette != null && !beatPalettes.Contains(splitShapes[i].palette)) {
                splitShapes[i].palette.OnBeat(timelineInfo);
                beatPalettes.Add(splitShapes[i].palette);
            }
        }
    }

    /// <summary>
    /// Stores the portal's inverted palette name so a target level with preserveBasePalette can
    /// keep it on the next load.
    /// </summary>
    private void PortalSplitLevelObject_OnPortalSplitTriggered(PortalSplitLevelObject portal) {
        LastPortalPaletteName = portal.InvertedPaletteName;
    }

    private void RuntimeLevelEditor_OnLevelDataCreatedChanged(LevelData levelData) {
        currentLevelData = levelData;
        ReloadLevelBasePalette();
    }

    /// <summary>
    /// Sets the base palette from the level being left, then resolves the target level's base
    /// palette and positions the split zone before switching currentLevelData and basePalette to
    /// the target.
    /// </summary>
    public void OnLevelLoading(string prevLevelId, string targetLevelId, Vector3 anchorPoint) {
        LevelData prevLevelData = LevelDataHandler.GetLevelData(prevLevelId);
        if (prevLevelData != null) {
            basePalette = Palette.GetPalette(prevLevelData.basePaletteName);

            if (basePalette == null) {
                Debug.LogWarning("No basePalette found");
                return;
            }
        }

        //First setup in case we're coming from a level that doesn't have LevelData regarding split lines
        //In that case we need to just set the lines close to the center for the gradual open effect
        LevelData targetLevelData = LevelDataHandler.GetLevelData(targetLevelId);
        if (targetLevelData == null) {
            Debug.LogWarning("No targetLevelData found");
            return;
        }

        Palette targetBasePalette = Palette.GetPalette(targetLevelData.basePaletteName);
        if (targetLevelData.preserveBasePalette) {
            // With preserveBasePalette the name stored by the last portal split replaces the
            // level's own base palette.
            targetBasePalette = Palette.GetPalette(LastPortalPaletteName);
            Debug.LogFormat("Preserving portal palette: {0}", targetBasePalette);
        }
        if (targetBasePalette == null) {
            Debug.LogWarning("No targetBasePalette found");
            return;
        }

        int splitPaletteForTransition = -1;
        if (prevLevelData != null) {
            // If we're loading the same level, match the currently active split palettes
            // and snap to the target base while doing so

            // We should ALSO handle the case of having arrived to the targetBasePalette
            // via a portal within the target level. In that case our targetBasePalette 
            // will be in the targetLevelData but not in the currDataSplitPalettes

            if (prevLevelData.splitPalettes.Count > 0) {
                // The loop does not break, so the last matching split line wins. Example: previous
                // lines A, B, C and target base B give index 1, so currentSplitZone becomes 2 and
                // the lines fully expand.
                for (int i = 0; i < prevLevelData.splitPalettes.Count; i++) {
                    if (prevLevelData.splitPalettes[i].name == targetBasePalette.name) {
                        splitPaletteForTransition = i;
                    }
                }

                if (splitPaletteForTransition > -1) {
                    Debug.LogFormat("Found target basePalette in current split lines at index {0}", splitPaletteForTransition);

                    currentSplitZone = splitPaletteForTransition + 1;
                    expansionFactor = 1;
                }
            }
            else {
                // We're in the home of this targetBasePalette, so find ourselves among the split lines
                for (int i = 0; i < targetLevelData.splitPalettes.Count; i++) {
                    // Here the old base palette is looked up in the target level's lines, and
                    // expansionFactor 0 starts the lines closed for the gradual open effect.
                    if (targetLevelData.splitPalettes[i].name == basePalette.name) {
                        splitPaletteForTransition = i;
                    }
                }

                if (splitPaletteForTransition > -1) {
                    Debug.LogFormat("Found basePalette in target split lines at index {0}", splitPaletteForTransition);
                    currentSplitZone = splitPaletteForTransition + 1;
                }
                expansionFactor = 0;
            }
        }

        //Account for showing the "dark" version in the overworld lobb
        if (Application.isPlaying && !string.IsNullOrEmpty(targetLevelData.darkPaletteName)) {
            // In play mode a level with a dark palette name shows that palette instead of the
            // resolved base.
            targetBasePalette = Palette.GetPalette(targetLevelData.darkPaletteName);
        }

        currentLevelData = targetLevelData;
        basePalette = targetBasePalette;
    }


    // Resets callbacks required for beat.
    private void OnEnable() {
        AudioManager.OnBeat.RemoveListener(OnBeat);
        AudioManager.OnBeat.AddListener(OnBeat);
        AudioManager.OnFirstBeat.RemoveListener(OnFirstBeat);
        AudioManager.OnFirstBeat.AddListener(OnFirstBeat);
        GameManager.OnLevelLoadingStarted -= OnLevelLoading;
        GameManager.OnLevelLoadingStarted += OnLevelLoading;
        PortalSplitLevelObject.OnPortalSplitTriggered -= PortalSplitLevelObject_OnPortalSplitTriggered;
        PortalSplitLevelObject.OnPortalSplitTriggered += PortalSplitLevelObject_OnPortalSplitTriggered;
        RuntimeLevelEditor.OnLevelDataChanged -= RuntimeLevelEditor_OnLevelDataCreatedChanged;
        RuntimeLevelEditor.OnLevelDataChanged += RuntimeLevelEditor_OnLevelDataCreatedChanged;

        // Picks up the scene's level data at once so beats and flushes have lines to work with
        // before any level load.
        currentLevelData = LevelDataHandler.GetLevelDataOfCurrentScene();
    }

    private void OnDisable() {
        AudioManager.OnBeat.RemoveListener(OnBeat);
        AudioManager.OnFirstBeat.RemoveListener(OnFirstBeat);
        GameManager.OnLevelLoadingStarted -= OnLevelLoading;
        PortalSplitLevelObject.OnPortalSplitTriggered -= PortalSplitLevelObject_OnPortalSplitTriggered;
        RuntimeLevelEditor.OnLevelDataChanged -= RuntimeLevelEditor_OnLevelDataCreatedChanged;
        // Encapsulate this to prevent some SortAssetsByName error
        Palette.ClearCache();
    }

    public void Start() {
        // Seeds the global arrays at full length first; Unity fixes a global array's size on first
        // use, so later calls keep passing 32-entry and 65-slot arrays.
        Shader.SetGlobalFloatArray("splitLines", new float[MAX_LINE_PALETTES]);
        Shader.SetGlobalVectorArray("splitShapes", new Vector4[MAX_SHAPE_PALETTES]);
        Shader.SetGlobalVectorArray("palettes", m_storage);

        currentLevelData = LevelDataHandler.GetLevelDataOfCurrentScene();
        
        Shader.SetGlobalVector("worldspace_offset", worldspaceOffset);
        UpdateBaseOffsets();
        FlushAll();
    }

    private void Update() {
        for (int i = 0; i < targetOffset.Length; i++) {
            targetOffset[i] = baseOffset[i] + (i < currentSplitZone ? -1 : 1) * distance * expansionFactor;
            // Eases toward the target each frame; a larger animSmoothSpeed or frame time closes
            // more of the gap.
            currentOffset[i] = Mathf.Lerp(currentOffset[i], targetOffset[i], animSmoothSpeed * Time.deltaTime);
        }

        // Outside play mode, split values edited in the Level Data window are re-read every frame
        // so the scene view follows them.
        if (SplitPalettes.Count > 0 && !Application.isPlaying) {
            UpdateBaseOffsets();
        }

    }

    public void LateUpdate() {
        FlushAll();
    }

    /// <summary>
    /// Does nothing until some level data is known.
    /// </summary>
    public void UpdateBaseOffsets(){
        if(currentLevelData == null){
            return;
        }
        UpdateBaseOffsets(currentLevelData);
    }

    /// <summary>
    /// Copies each split line's value and snaps the animated offset to it without easing; it also
    /// resets WorldspaceOffset, to zero when no offset is passed. More than 32 split palettes would
    /// run past the arrays.
    /// </summary>
    public void UpdateBaseOffsets(LevelData data, Vector3 worldspaceOffset = default) {
        for (int i = 0; i < data.splitPalettes.Count; i++) {
            baseOffset[i] = data.splitPalettes[i].value;
            currentOffset[i] = baseOffset[i];
        }
        WorldspaceOffset = worldspaceOffset;
    }

    /// <summary>
    /// Writes the current palettes and split geometry to the shader globals; LateUpdate calls it
    /// every frame after all Update work.
    /// </summary>
    private void FlushAll() {
        //accessibility prevails over other settings
        overridePalette = A11yOverridePalette;
        if (overridePalette != null) {
            // Without an "_inverted" variant, the override palette is used for the shapes as well.
            inverted = A11yOverrideInvertedPalette ?? overridePalette;
            Shader.SetGlobalFloat("forcePaletteColor", 1);
            overridePalette.UpdateBackgroundColor();
            inverted.UpdateBackgroundColor();

            /*  KLUDGE: here be dragons 
                For whatever reason (probably the dynamic switching between split palettes above), the baselevel palette
                would not properly be represented in the shader when an override is in effect, despite the baselevel palette being updated
                so we do this stuff to set the palette up to the shader.
            */
            if (currentLevelData == null) {
                return;
            }
            // A missing base palette is resolved lazily from the level data; with none found,
            // nothing else is written this frame.
            if (basePalette == null) {
                basePalette = Palette.GetPalette(currentLevelData.basePaletteName);

                if (basePalette == null) {
                    return;
                }
            }

            if (currentLevelData.darkPaletteName == basePalette.name) {
                //KLUDGE: HERE BE DRAGONS
                //If the base palette is set to the "darkPaletteName", use it anyway. 
                //For splitline purposes.
                basePalette.UpdatePalette(m_storage, INDEX_BASE);
            }
            else {
                overridePalette.UpdatePalette(m_storage, INDEX_BASE);
            }

            // Zero line offsets turns off split lines while the override is on.
            Shader.SetGlobalInt("linedef_num_offsets", 0);
            Shader.SetGlobalInt("shapedef_num_shapes", splitShapes.Count);

            Vector4[] overrideShapes = new Vector4[MAX_SHAPE_PALETTES];
            for (int i = 0; i < MAX_SHAPE_PALETTES; i++) {
                if (i < splitShapes.Count) {
                    // Every used shape slot gets the same inverted override palette.
                    inverted.UpdatePalette(m_storage, INDEX_SHAPES + i);
                    overrideShapes[i] = splitShapes[i].Pack();
                    // Shapes are sent relative to the world-space offset; the subtracted vector
                    // has w 0, so the radius stays unchanged.
                    overrideShapes[i] -= new Vector4(WorldspaceOffset.x, WorldspaceOffset.y, WorldspaceOffset.z);
                }
                else {

                    // A radius of -1 marks an unused shape slot.
                    overrideShapes[i].w = -1;
                }
            }
            Shader.SetGlobalVectorArray("shapedef_shapes", overrideShapes);
            Shader.SetGlobalVectorArray("palettes", m_storage);

            return;
        }

        if (currentLevelData == null) {
            return;
        }
        if(basePalette == null) {
            basePalette = Palette.GetPalette(currentLevelData.basePaletteName);

            if (basePalette == null) {
                return;
            }
        }

        basePalette.UpdateBackgroundColor();
        basePalette.UpdatePalette(m_storage, INDEX_BASE);

        // The line count lets the shader ignore the unused tail of the 32-entry offsets array.
        Shader.SetGlobalInt("linedef_num_offsets", currentLevelData.splitPalettes.Count);

        // The split direction comes from splitAngle in degrees; for example 90 gives (0, 1).
        Shader.SetGlobalVector("linedef_coefficients", new Vector4(Mathf.Cos(Mathf.Deg2Rad*currentLevelData.splitAngle), Mathf.Sin(Mathf.Deg2Rad*currentLevelData.splitAngle)));
        Shader.SetGlobalFloat("forcePaletteColor", 0);

        offsets = new float[MAX_LINE_PALETTES];
        for (int i = 0; i < currentLevelData.splitPalettes.Count; i++) {
            paletteTmp = Palette.GetPalette(currentLevelData.splitPalettes[i].name);
            // The shader gets the level data's stored values, not the animated offsets from
            // Update.
            offsets[i] = currentLevelData.splitPalettes[i].value;

            if (paletteTmp) {
                paletteTmp.UpdateBackgroundColor();
                // Line i goes to palette slot i + 1, after the base slot.
                paletteTmp.UpdatePalette(m_storage, INDEX_LINES + i);
            }
        }

        //handle here splitlines shapes
        Shader.SetGlobalFloatArray("linedef_offsets", offsets);
        Shader.SetGlobalInt("shapedef_num_shapes", splitShapes.Count);

        shapes = new Vector4[MAX_SHAPE_PALETTES];
        for (int i = 0; i < MAX_SHAPE_PALETTES; i++) {
            // Shapes with no resolvable palette are sent as unused slots, like those past the
            // list's end.
            if (i < splitShapes.Count && splitShapes[i].palette) {
                splitShapes[i].palette.UpdateBackgroundColor();
                splitShapes[i].palette.UpdatePalette(m_storage, INDEX_SHAPES + i);
                
                shapes[i] = splitShapes[i].Pack();
                shapes[i] -= new Vector4(WorldspaceOffset.x, WorldspaceOffset.y, WorldspaceOffset.z);
            }
            else {
                
                shapes[i].w = -1;
            }
        }
        Shader.SetGlobalVectorArray("shapedef_shapes", shapes);
        Shader.SetGlobalVectorArray("palettes", m_storage);
    }

    /// <summary>
    /// Steps through Palette.AllPalettes with wraparound; a base palette not in the list counts as
    /// index -1.
    /// </summary>
    public void CycleBasePalette(int shift) {
        int index = -1;
        for (int i = 0; i < Palette.AllPalettes.Length; i++) {
            if (basePalette == Palette.AllPalettes[i]) {
                index = i;
            }
        }
        // C# remainder keeps the sign, so a negative result is moved back into range. Example: 10
        // palettes, index 0, shift -1 gives -1, then 9.
        int newIndex = (index + shift) % Palette.AllPalettes.Length;
        if (newIndex < 0) {
            newIndex += Palette.AllPalettes.Length;
        }

        basePalette = Palette.AllPalettes[newIndex];
    }


    /// <summary>
    /// Needs currentLevelData to be set.
    /// </summary>
    public void ReloadLevelBasePalette() {
        basePalette = Palette.GetPalette(currentLevelData.basePaletteName);
    }
}
