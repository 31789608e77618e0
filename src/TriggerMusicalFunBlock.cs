/*
 * A block that plays a one-shot FMOD event at its position when a player steps on it, passing its
 * zone id as a parameter. It exposes a pressed ButtonState with a change callback. After playing,
 * it stays busy for durationInBeats beats at the audio manager's tempo, and triggers during that
 * time or while pressed are ignored. It stays pressed until that time has passed and every
 * recorded player has moved. Its tint lives in a material property block during play and in a
 * plain field in the editor, and it is saved with the event, duration and zone.
 */
using System;
using System.Collections.Generic;
using FMOD.Studio;
using Sirenix.OdinInspector;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class TriggerMusicalFunBlock : MonoBehaviour, ISerializableLevelObject, ITriggerable
{
    public const string paramName = "zone_id";

    [SerializeField, FMODUnity.EventRef] private string eventRef;
    [SerializeField] private float durationInBeats = 1f;
    [SerializeField] private int zoneId;

    private Renderer renderer;
    private MaterialPropertyBlock propertyBlock;

    private Color m_color = Color.white;
    /// <summary>
    /// Outside play mode the renderer and property block are not used, so the inspector edits
    /// m_color. During play the value goes through the property block and leaves the shared
    /// material untouched.
    /// </summary>
    [ShowInInspector]
    private Color color
    {
        get
        {
            if (!Application.isPlaying)
                return m_color;
            renderer.GetPropertyBlock(propertyBlock);
            return propertyBlock.GetColor("_Color");
        }
        set
        {
            if (!Application.isPlaying)
            {
                m_color = value;
                return;
            }
            renderer.GetPropertyBlock(propertyBlock);
            propertyBlock.SetColor("_Color", value);
            renderer.SetPropertyBlock(propertyBlock);
        }
    }

    private FMOD.Studio.EventInstance eventInstance;
    public bool Playing { get; private set; }

    private List<PlayerBehavior> blockingPlayers = new List<PlayerBehavior>();

    private bool buttonState;
    public bool ButtonState
    {
        get => buttonState;
        private set
        {
            // The callback fires only on an actual change, so setting true twice invokes it once.
            if (value != buttonState)
            {
                buttonState = value;
                OnStateChanged?.Invoke(value);
            }
        }
    }

    public Action<bool> OnStateChanged;

    private void Awake()
    {
        renderer = GetComponentInChildren<Renderer>();
        propertyBlock = new MaterialPropertyBlock();
    }

    private void OnEnable()
    {
        PlayerBehavior.OnPlayerMove -= PlayerBehavior_OnPlayerMove;
        PlayerBehavior.OnPlayerMove += PlayerBehavior_OnPlayerMove;
    }

    private void OnDisable()
    {
        PlayerBehavior.OnPlayerMove -= PlayerBehavior_OnPlayerMove;
    }

    public string GetData()
    {
        // Floats use the current culture, and the three color channels follow the zone, as in
        // "ref|2|3|1|0.5|0"; alpha is not saved.
        return eventRef + "|" + durationInBeats + "|" + zoneId + "|" + color.r + "|" + color.g + "|" + color.b;
    }

    public void SetData(string data)
    {
        if (string.IsNullOrEmpty(data))
            return;

        var parts = data.Split('|');
        eventRef = parts[0];
        // All six parts are indexed directly, so shorter data throws; a part that fails to parse
        // leaves its field at 0.
        if (!float.TryParse(parts[1], out durationInBeats))
            Debug.LogErrorFormat("Could not parse from data string");
        if (!int.TryParse(parts[2], out zoneId))
            Debug.LogErrorFormat("Could not parse from data string");
        // Starting from the current color keeps its alpha, which the data does not carry.
        var c = color;
        if (!float.TryParse(parts[3], out c.r))
            Debug.LogErrorFormat("Could not parse from data string");
        if (!float.TryParse(parts[4], out c.g))
            Debug.LogErrorFormat("Could not parse from data string");
        if (!float.TryParse(parts[5], out c.b))
            Debug.LogErrorFormat("Could not parse from data string");
        color = c;
    }

    public void Trigger(PlayerBehavior player)
    {
        if (Playing || ButtonState)
            return;

        if (blockingPlayers.Count > 0)
        {
            if(!blockingPlayers.Contains(player))
                blockingPlayers.Add(player);
            return;
        }
        if (!blockingPlayers.Contains(player))
            blockingPlayers.Add(player);
        eventInstance = FMODUnity.RuntimeManager.CreateInstance(eventRef);
        var attributes = new FMOD.ATTRIBUTES_3D();
        attributes.position.x = transform.position.x;
        attributes.position.y = transform.position.y;
        attributes.position.z = transform.position.z;
        eventInstance.set3DAttributes(attributes);
        eventInstance.setParameterValue(paramName, zoneId);
        eventInstance.start();
        // Releasing right after start lets FMOD free the instance once the event stops, so the
        // handle is not used again.
        eventInstance.release();
        Playing = true;
        ButtonState = true;
        // The delay is durationInBeats times TimePerBeat; for example, 2 beats at 0.5 gives 1.
        // Playing then ends, and the button is released only if no recorded player remains.
        this.Invoke(() =>
        {
            Playing = false;
            if (blockingPlayers.Count <= 0)
                ButtonState = false;
        } , durationInBeats * Singleton<AudioManager>.Instance.TimePerBeat);
    }

    private void PlayerBehavior_OnPlayerMove(PlayerBehavior playerRef, float beatPrecision, float normalizedBeatTiming)
    {
        // Any move by a recorded player clears it, wherever it moves to; the button is released
        // once the list is empty and playing has ended.
        if (blockingPlayers.Contains(playerRef))
            blockingPlayers.Remove(playerRef);
        if (blockingPlayers.Count <= 0 && !Playing)
            ButtonState = false;
    }
}
