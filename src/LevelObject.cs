using UnityEngine;

/// <summary>
/// Sits on the root of every block prefab. Keeps the block's type, timeline and frame, its link to the
/// level that owns it, and three visibility flags: the GameObject is active only while the block is in
/// the scene, on its frame and on by itself.
/// </summary>
public class LevelObject : MonoBehaviour
{
    [SerializeField] private int type;
    [SerializeField] private bool ignoreDuringDisassembleAnimation;
    [SerializeField] private bool dontAutoReturnToPool;

    private LevelObjectHandler levelObjectHandler;
    private bool activeInScene = true;
    private bool activeOnFrame = true;
    private bool activeSelf = true;

    /// <summary>
    /// Block type id, the index of this block in LevelBlocks and the key of its object pool.
    /// </summary>
    public int Type => type;

    public int TimelineId { get; private set; }

    public int FrameId { get; private set; }

    public bool IgnoreDuringDisassembleAnimation => ignoreDuringDisassembleAnimation;

    public bool DontAutoReturnToPool => dontAutoReturnToPool;

    /// <summary>
    /// Plain data, so the sort on the level's worker thread can read it.
    /// </summary>
    public Vector3 InitialLocalPositionInLevel { get; set; }

    /// <summary>
    /// Setting a level registers the block with it (by timeline and frame, so those are set first)
    /// and shows it on and by itself again. Clearing it is how a block leaves its level: it goes back
    /// to the pool unless DontAutoReturnToPool is set.
    /// </summary>
    public LevelObjectHandler LevelObjectHandler
    {
        get => levelObjectHandler;
        set
        {
            if (levelObjectHandler != null)
                levelObjectHandler.UnregisterLevelObject(this);

            levelObjectHandler = value;

            if (levelObjectHandler != null)
            {
                levelObjectHandler.RegisterLevelObject(this);
                activeSelf = true;
                activeOnFrame = true;
                ApplyActive();
            }
            else if (!dontAutoReturnToPool)
            {
                Singleton<GameManager>.Instance.ReturnToPool(this);
            }
        }
    }

    public bool ActiveInScene => activeInScene;

    public bool ActiveOnFrame => activeOnFrame;

    /// <summary>
    /// Switching a block back on also shows it if its frame is the one its timeline is showing, since
    /// single-frame timelines are never stepped again.
    /// </summary>
    public bool ActiveSelf
    {
        get => activeSelf;
        set
        {
            activeSelf = value;
            if (value && !activeOnFrame)
                activeOnFrame = IsOnShownFrame();
            ApplyActive();
        }
    }

    public void SetTimelineAndFrame(int timeline, int frame)
    {
        TimelineId = timeline;
        FrameId = frame;
    }

    public void SetActiveInScene(bool active)
    {
        activeInScene = active;
        ApplyActive();
    }

    public void SetActiveOnFrame(bool active)
    {
        activeOnFrame = active;
        ApplyActive();
    }

    private void ApplyActive()
    {
        bool active = activeInScene && activeOnFrame && activeSelf;
        if (gameObject.activeSelf != active)
            gameObject.SetActive(active);
    }

    private bool IsOnShownFrame()
    {
        if (levelObjectHandler == null || !levelObjectHandler.TimelinesDict.TryGetValue(TimelineId, out var timeline))
            return true;

        int frameCount = timeline.transform.childCount;
        return frameCount <= 1 || levelObjectHandler.CurrentFrame % frameCount == FrameId;
    }
}
