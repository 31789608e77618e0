/*
 * Ends a level when the player reaches this exit. The first trigger records the level id from the
 * enclosing handler and may grant a tempo achievement. One frame later it raises the static
 * OnLevelFinishTrigger event with that level id and itself. The triggered flag is reset on each
 * enable and blocks repeat triggers until then. On enable, the renderer's shared material is
 * swapped for hub or other level types and restored for the rest. The exit id is saved as an
 * integer, and a freshly placed exit takes a new one from the current level data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Vectronom.API;

public class LevelFinishTrigger : MonoBehaviour, ITriggerable, ISerializableLevelObject, IPLacableLevelObject
{
    public delegate void LevelFinishTriggerEvent(string currentLevelId, LevelFinishTrigger triggerRef);
    public static event LevelFinishTriggerEvent OnLevelFinishTrigger;

    /// <summary>
    /// SetData, SetId and OnAfterPlace overwrite this id; together with the level id it is the key
    /// that HasConnection asks the connection sheet about.
    /// </summary>
    [SerializeField, Header("Be careful when changing this!")] private int id;
    public int Id => id;

    private string currentLevelId;
    private LevelObjectHandler levelObjectHandler = null;

    protected bool triggered = false;

    [SerializeField] private Renderer renderer = null;
    private Material initialMaterial;
    [SerializeField] private Material overrideMaterialInHub = null;
    [SerializeField] private Material overrideMaterialInOther = null;

    private LevelObject levelObject;

    private void Awake()
    {
        levelObject = GetComponent<LevelObject>();
        // Remembered so that a later enable in a regular level can restore it after a hub or other
        // override.
        initialMaterial = renderer.sharedMaterial;
    }

    private void OnEnable()
    {
        triggered = false;

        levelObjectHandler = levelObject.LevelObjectHandler;

        if(levelObjectHandler)
        {
            currentLevelId = GetComponentInParent<LevelObjectHandler>().levelId;

            if (levelObjectHandler.levelData.type == LevelData.LevelType.hub)
            {
                renderer.sharedMaterial = overrideMaterialInHub;
                return;
            }
            else if(levelObjectHandler.levelData.type == LevelData.LevelType.other)
            {
                renderer.sharedMaterial = overrideMaterialInOther;
                return;
            }
            else
                renderer.sharedMaterial = initialMaterial;
        } 
    }

    private void OnDisable()
    {
        // Detaches from the handler's local beat event, so a disabled trigger does not broadcast
        // on a later beat if the listener is still attached.
        if(levelObjectHandler != null)
            levelObjectHandler.OnBeatLocal.RemoveListener(LevelObjectHandler_OnBeatLocal);
    }

    private void LevelObjectHandler_OnBeatLocal(AudioManager.TimelineInfo timelineInfo)
    {
        BroadcastTriggerActivation();
    }

    private void BroadcastTriggerActivation()
    {
        if (OnLevelFinishTrigger != null)
        {
            OnLevelFinishTrigger(currentLevelId, this);
        }

        // After broadcasting, the beat listener is removed so that a beat cannot broadcast a
        // second time.
        levelObjectHandler.OnBeatLocal.RemoveListener(LevelObjectHandler_OnBeatLocal);
    }

    private IEnumerator TriggerNextFrame()
    {
        // Waiting one frame means listeners receive the event on the frame after the trigger, not
        // inside the trigger call.
        yield return null;
        BroadcastTriggerActivation();
    }

    public void Trigger(PlayerBehavior playerBehavior)
    {
        if (triggered)
            return;

        // When OnEnable found no handler on the level object, one is looked up in the parents
        // here.
        if(levelObjectHandler == null)
            levelObjectHandler = GetComponentInParent<LevelObjectHandler>();

        if(levelObjectHandler)
            currentLevelId = GetComponentInParent<LevelObjectHandler>().levelId;

        // Only a BPMPercent of exactly 200 or exactly 50 grants an achievement; the
        // null-conditional skips the call when there is no backend.
        if(Singleton<AudioManager>.Instance.BPMPercent == 200)
            Singleton<APIManager>.Instance.Backend?.GetAchievement("PLAY_BPM_MAX");
        if(Singleton<AudioManager>.Instance.BPMPercent == 50)
            Singleton<APIManager>.Instance.Backend?.GetAchievement("PLAY_BPM_MIN");

        // Set before the coroutine starts, so any further trigger in this frame or the next
        // returns early.
        triggered = true;
        StartCoroutine(TriggerNextFrame());
    }

    public void SetData(string data)
    {
        // The TryParse result is ignored, so a string that is not an integer sets id to 0.
        int.TryParse(data, out id);
    }

    public string GetData()
    {
        return "" + id;
    }

    public void OnAfterPlace()
    {
        // A newly placed exit gets its id from the current level data, replacing whatever id it
        // carried.
        SetId(LevelDataHandler.CurrentLevelData.GetNewLevelExitId());
    }

    public void SetId(int id)
    {
        this.id = id;
    }

    private bool HasConnection()
    {
        return Singleton<GameManager>.Instance.CurrentLevelConnectionSheet.HasConnection(currentLevelId, Id);
    }
}
