/*
 * Acts as a Rewired custom controller driven by one chat user's Move commands and releases them in
 * time with the music. HandleTwitchCommand turns direction words into AxisValue entries and queues
 * them. Each AudioManager beat makes the next entry the current command, and the second sub-beat
 * callback after that beat clears it. On every Rewired input source update, the current command is
 * written to axis 0 (left/right) or axis 1 (up/down). Entering a death state drops the queued
 * moves, and idleTimer measures the time since the last accepted move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using Rewired.Data;

public class TwitchController : MonoBehaviour
{
    /// <summary>
    /// The same source id is used both to look up an existing custom controller and to create a new
    /// one.
    /// </summary>
    public static readonly int CustomControllerId = 2;

    [System.Serializable]
    public struct AxisValue
    {
        public int id;
        public float value;
        public AxisValue(int id, float value)
        {
            this.id = id;
            this.value = value;
        }

        public void SetValues(int id, float value)
        {
            this.id = id;
            this.value = value;
        }
    }

    private Queue<AxisValue> commandQueue;
    /// <summary>
    /// The move being applied now. It starts as (-1, 0), which leaves both axes at zero.
    /// </summary>
    private AxisValue currentCommand;

    /// <summary>
    /// Set on a beat so that the next sub-beat keeps currentCommand instead of clearing it.
    /// </summary>
    private bool beat = false;
    /// <summary>
    /// Grows every frame and resets only when a move is queued. Other classes read it through
    /// IdleTimer.
    /// </summary>
    private float idleTimer = 0;
    private CustomController controller;

    public float IdleTimer
    {
        get { return idleTimer; }
    }
    public string Username
    {
        get { return username; }
    }

    /// <summary>
    /// Set by AssignController and empty until a player has been assigned.
    /// </summary>
    private string username = "";

    public bool moveOnBeat;

    void Awake()
    {
        commandQueue = new Queue<AxisValue>();
        currentCommand = new AxisValue(-1, 0);
    }

    // Update is called once per frame
    void Update()
    {
        // Idle time counter
        idleTimer += Time.deltaTime;
    }

    void OnEnable()
    {
        // Until AssignController has run, picks up an already created controller if there is one;
        // the assigned one is kept when the component is enabled again.
        if (controller == null)
        {
            controller = ReInput.controllers.GetFirstCustomControllerWithSourceId(CustomControllerId);
        }

        // Hook into events
        TwitchClient.OnTwitchCommand -= HandleTwitchCommand;
        TwitchClient.OnTwitchCommand += HandleTwitchCommand;

        AudioManager.OnBeat.RemoveListener(AudioManager_OnBeat);
        AudioManager.OnBeat.AddListener(AudioManager_OnBeat);

        AudioManager.OnSubBeat.RemoveListener(AudioManager_OnSubBeat);
        AudioManager.OnSubBeat.AddListener(AudioManager_OnSubBeat);

        ReInput.InputSourceUpdateEvent -= ReInput_InputSourceUpdateEvent;
        ReInput.InputSourceUpdateEvent += ReInput_InputSourceUpdateEvent;

        PlayerBehavior pb = GetComponent<PlayerBehavior>();
        if (pb != null)
        {
            pb.OnStateChange -= PlayerBehavior_OnStateChange;
            pb.OnStateChange += PlayerBehavior_OnStateChange;
        }
    }

    void OnDisable()
    {
        AudioManager.OnBeat.RemoveListener(AudioManager_OnBeat);
        AudioManager.OnSubBeat.RemoveListener(AudioManager_OnSubBeat);
        TwitchClient.OnTwitchCommand -= HandleTwitchCommand;
        ReInput.InputSourceUpdateEvent -= ReInput_InputSourceUpdateEvent;
        PlayerBehavior pb = GetComponent<PlayerBehavior>();
        if (pb != null)
        {
            pb.OnStateChange -= PlayerBehavior_OnStateChange;
        }
    }

    /// <summary>
    /// Creates a new custom controller tagged with the username. HandleTwitchCommand compares this
    /// tag against each command's sender.
    /// </summary>
    public CustomController AssignController(string username)
    {
        this.username = username;
        controller = ReInput.controllers.CreateCustomController(CustomControllerId, username);
        return controller;
    }

    /// <summary>
    /// At most one queued move starts per beat. With an empty queue, the previous command stays
    /// until the sub-beat handler clears it.
    /// </summary>
    private void AudioManager_OnBeat(AudioManager.TimelineInfo timelineInfo)
    {
        beat = true;

        if (commandQueue.Count > 0)
        {
            currentCommand = commandQueue.Dequeue();
        }
    }
    /// <summary>
    /// The first sub-beat after a beat only clears the flag, and the next one resets
    /// currentCommand. A move is therefore held from its beat until the second sub-beat callback
    /// after it.
    /// </summary>
    private void AudioManager_OnSubBeat(AudioManager.TimelineInfo timelineInfo)
    {
        if (beat)
        {
            beat = false;
        }
        else
        {
            currentCommand = new AxisValue(-1, 0);
        }
    }

    private void HandleTwitchCommand(TwitchClient.TwitchCommand command, string value, string username)
    {
        // Commands from other chat users return here, so each controller reacts only to the player
        // it was assigned to.
        if (controller.tag != username)
        {
            return;
        }

        // Only Move is handled here. All other command kinds are ignored.
        if (command == TwitchClient.TwitchCommand.Move)
        {
            // "l r" splits into two tokens, which queue left and then right to play on successive
            // beats. Unrecognized tokens are skipped and do not reset idleTimer.
            string[] values = value.Split(' ');

            // handle multiple axis commands
            if (values.Length > 1)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    AxisValue axisValues = GetAxisByCommandString(values[i]);
                    if (axisValues.id != -1)
                    {
                        commandQueue.Enqueue(axisValues);
                        idleTimer = 0;
                    }
                }
            }
            else
            {
                // handle single axis commands
                AxisValue axisValues = GetAxisByCommandString(value);
                if (axisValues.id != -1)
                {
                    commandQueue.Enqueue(axisValues);
                    idleTimer = 0;
                }
            }
        }
    }

    /// <summary>
    /// Maps a direction word or its one-letter alias to an axis entry, and any other string returns
    /// id -1, which callers discard. "wait" maps to axis 0 with value 0, so it is queued and takes
    /// up a beat without moving.
    /// </summary>
    private AxisValue GetAxisByCommandString(string command)
    {
        int id = -1;
        float value = 0;
        switch (command)
        {
            case "left":
            case "l":
                id = 0;
                value = -1;
                break;
            case "right":
            case "r":
                id = 0;
                value = 1;
                break;
            case "up":
            case "u":
                id = 1;
                value = 1;
                break;
            case "down":
            case "d":
                id = 1;
                value = -1;
                break;
            case "wait":
            case ".":
                id = 0;
                value = 0;
                break;
        }

        return new AxisValue(id, value);
    }


    private void ReInput_InputSourceUpdateEvent()
    {
        if (controller == null)
        {
            return;
        }

        // Both axes are written on every update, so the axis not named by currentCommand is held
        // at zero, and id -1 zeroes both.
        controller.SetAxisValue(0, currentCommand.id == 0 ? currentCommand.value : 0);
        controller.SetAxisValue(1, currentCommand.id == 1 ? currentCommand.value : 0);
    }

    private void PlayerBehavior_OnStateChange(PlayerBehavior.PlayerState prevState, PlayerBehavior.PlayerState targetState)
    {
        switch (targetState)
        {
            case PlayerBehavior.PlayerState.DeathWait:
            case PlayerBehavior.PlayerState.Death:
                // Queued moves are dropped on DeathWait or Death, while currentCommand is left for
                // the sub-beat handler to clear.
                commandQueue.Clear();
                break;
        }
    }
}
