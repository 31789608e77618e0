/*
 * Holds the runtime level editor's settings and answers its rule checks: which blocks can be
 * placed, which timelines are locked, whether a point lies inside the editable bounds, and whether
 * a frame may be added or removed.
 */
using System;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "RuntimeLevelEditor", menuName = "Scriptable Objects/RuntimeLevelEditor")]
public class RuntimeLevelEditorConfig : ScriptableObject {

    [SerializeField, LevelDataDropdown] string templateLevel;
    [SerializeField] int[] placeableBlockIds;
    [SerializeField] Bounds levelEditorBounds;

    [SerializeField] int[] lockedTimelineIds;
    
    [SerializeField] MusicDataContainer musicDataContainer;
    
    [SerializeField] int minFrameCount = 2;
    [SerializeField] int defaultFrameCount = 4;
    [SerializeField] int maxFrameCount = 9;

    [SerializeField] GameObject gridPrefab;
    [SerializeField] GameObject placingGridPrefab;
    [SerializeField] GameObject removingGridPrefab;
    [SerializeField] GameObject selectingGridPrefab;

    public string TemplateLevel => templateLevel;
    public Bounds LevelEditorBounds => levelEditorBounds;
    public MusicDataContainer MusicData => musicDataContainer;
    public int DefaultFrameCount => defaultFrameCount;
    public int MaxFrameCount => maxFrameCount;

    public int[] LockedTimelineIds => lockedTimelineIds;
    public GameObject GridPrefab => gridPrefab;
    public GameObject PlacingGridPrefab => placingGridPrefab;
    public GameObject RemovingGridPrefab => removingGridPrefab;
    public GameObject SelectingGridPrefab => selectingGridPrefab;

    public bool CanPlaceBlock(int blockId) {
        return placeableBlockIds.Contains(blockId);
    }

    /// <summary>
    /// The point is made relative to center before testing, so levelEditorBounds is defined around
    /// the given center.
    /// </summary>
    public bool IsInBounds(Vector3 point, Vector3 center) {
        return levelEditorBounds.Contains(point - center);
    }

    public bool CanEditTimeline(int timelineId) {
        return !lockedTimelineIds.Contains(timelineId);
    }

    public bool CanAddFrame(int currentMaxFrameCount) {
        // With the default maximum of 9, a count of 8 may grow and a count of 9 may not.
        return currentMaxFrameCount+1 <= maxFrameCount;
    }

    public bool CanDeleteFrame(int currentMaxFrameCount) {
        // With the default minimum of 2, a count of 3 may shrink and a count of 2 may not.
        return currentMaxFrameCount - 1 >= minFrameCount;
    }
}
