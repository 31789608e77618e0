/*
 * Turns MIDI note input into directional input for four Rewired custom controllers, one per
 * player. Each MIDIController wrapper learns four notes (up, down, left, right). Once all four are
 * learned, it writes two axes and a button on every Rewired input source update. MidiJack note-ons
 * either feed the wrapper that is currently learning, or are passed to every wrapper to flag which
 * learned notes fired. Holding M with a number key starts learning for that player, adding left
 * shift clears that player's binding, and M with C toggles the palette controller.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using MidiJack;
using Rewired;

public class MIDICustomController : MonoBehaviour
{
    [ShowInInspector] public static readonly int CustomControllerId = 4;

    [ShowInInspector] MIDIController[] controllers;

    /// <summary>
    /// The wrapper currently capturing notes. While this is set, incoming notes are used for
    /// learning and none of them reach the player controllers.
    /// </summary>
    [ShowInInspector] MIDIController learn;

    public struct MidiEvent
    {
        public MidiChannel channel;
        public int note;

        public override int GetHashCode()
        {
            // Combines the channel and note hashes so that == can compare events through a single
            // value.
            int hash = -1549943679;
            hash = hash * -1521134295 + channel.GetHashCode();
            hash = hash * -1521134295 + note.GetHashCode();
            return hash;
        }

        public static bool operator ==(MidiEvent c1, MidiEvent c2)
        {
            return c1.GetHashCode() == c2.GetHashCode();
        }

        public static bool operator !=(MidiEvent c1, MidiEvent c2)
        {
            return !(c1 == c2);
        }
    }

    public class MIDIController
    {
        CustomController controller;

        public string message
        {
            get
            {
                string dir = null;

                // The count of learned notes names the direction asked for next. At four or more
                // there is nothing left to learn and null is returned, which SendNotification
                // ignores.
                switch (notes.Count)
                {
                    case 0:
                        dir = "up";
                        break;
                    case 1:
                        dir = "down";
                        break;
                    case 2:
                        dir = "left";
                        break;
                    case 3:
                        dir = "right";
                        break;
                    default:
                        return null;
                }

                return $"Learning '{dir}' MIDI note";
            }
        }

        List<MidiEvent> notes = new List<MidiEvent>();
        /// <summary>
        /// One flag per learned note. Note sets a flag when a note-on arrives, and the next Update
        /// clears it, so a tap counts for exactly one update even if the key was already released.
        /// </summary>
        bool[] forceOn = new bool[4];

        public MIDIController(CustomController c)
        {
            this.controller = c;
        }

        public void Update()
        {
            // Nothing is written until all four directions are learned.
            if (notes.Count < 4)
                return;

            float vertical = 0, horizontal = 0;

            // Notes 0 and 1 move vertical up and down; when both are held they cancel to 0.
            if (MidiMaster.GetKey(notes[0].channel, notes[0].note) > 0 || forceOn[0])
                vertical++;

            if (MidiMaster.GetKey(notes[1].channel, notes[1].note) > 0 || forceOn[1])
                vertical--;

            if (MidiMaster.GetKey(notes[2].channel, notes[2].note) > 0 || forceOn[2])
                horizontal--;

            if (MidiMaster.GetKey(notes[3].channel, notes[3].note) > 0 || forceOn[3])
                horizontal++;

            // The button reflects only note-ons received since the last update, not keys still
            // held, so holding a note presses the button for one update.
            controller.SetButtonValue(0, forceOn[0] || forceOn[1] || forceOn[2] || forceOn[3]);

            for(int i = 0; i < 4; i++) forceOn[i] = false;

            // Axis 0 gets left/right and axis 1 gets up/down.
            controller.SetAxisValue(0, horizontal);
            // For example, holding up and left gives vertical 1 and horizontal -1.
            controller.SetAxisValue(1, vertical);
        }

        public void Reset()
        {
            // Only the notes are cleared. Any pending forceOn flags stay until an Update runs with
            // four notes.
            notes.Clear();
        }

        public bool Learn(MidiEvent evt)
        {
            // A note equal to the last one learned is skipped, so a repeated note-on cannot fill
            // two slots in a row. A note learned earlier can still be taken again later.
            if (notes.Count == 0 || evt != notes[notes.Count - 1])
                notes.Add(evt);

            // True tells the caller to stop learning, and it is returned once the fourth note has
            // been stored.
            return notes.Count == 4;
        }

        public void Note(MidiEvent evt)
        {
            // Only the first matching slot is flagged, so a note learned for two directions
            // triggers the earlier one.
            for (int i = 0; i < notes.Count; i++)
            {
                if (notes[i] == evt)
                {
                    forceOn[i] = true;
                    break;
                }
            }
        }
    }

    private void OnEnable()
    {
        // The wrappers are rebuilt on every enable, so learned bindings do not survive disabling
        // the component. Index i is shown to the user as player i + 1.
        controllers = new MIDIController[]
        {
            new MIDIController(ReInput.controllers.GetFirstCustomControllerWithTag("MIDIController1")),
            new MIDIController(ReInput.controllers.GetFirstCustomControllerWithTag("MIDIController2")),
            new MIDIController(ReInput.controllers.GetFirstCustomControllerWithTag("MIDIController3")),
            new MIDIController(ReInput.controllers.GetFirstCustomControllerWithTag("MIDIController4")),
        };

        // Removing the handler before adding it keeps a repeated enable from subscribing twice.
        ReInput.InputSourceUpdateEvent -= ReInput_InputSourceUpdateEvent;
        ReInput.InputSourceUpdateEvent += ReInput_InputSourceUpdateEvent;

        MidiMaster.noteOnDelegate -= OnNoteOn;
        MidiMaster.noteOnDelegate += OnNoteOn;
    }

    private void OnDisable()
    {
        ReInput.InputSourceUpdateEvent -= ReInput_InputSourceUpdateEvent;

        MidiMaster.noteOnDelegate -= OnNoteOn;
    }

    /// <summary>
    /// A single entry is reused, and SendNotification rewrites its text and timer before each
    /// display.
    /// </summary>
    private UserNotificationHandler.NotificationEntry notification = new UserNotificationHandler.NotificationEntry("", 1, false);

    private void Update()
    {
        if (Input.GetKey(KeyCode.M))
        {
            // Left shift turns the number keys into unbind commands instead of learn commands.
            bool unlearn = Input.GetKey(KeyCode.LeftShift);

            if (Input.GetKeyDown(KeyCode.Alpha1)) Learn(0, unlearn);
            if (Input.GetKeyDown(KeyCode.Alpha2)) Learn(1, unlearn);
            if (Input.GetKeyDown(KeyCode.Alpha3)) Learn(2, unlearn);
            if (Input.GetKeyDown(KeyCode.Alpha4)) Learn(3, unlearn);

            if (Input.GetKeyDown(KeyCode.C))
            {
                MIDIPaletteController comp = GetComponent<MIDIPaletteController>();

                if (comp)
                    comp.enabled = !comp.enabled;
            }
        }
    }

    [Button]
    public void Learn(int i, bool unlearn = false)
    {
        // i must be 0 to 3, otherwise the array access throws.
        if (controllers[i] == null) return;

        // Both learning and unbinding start by clearing the notes, so learning always begins again
        // at "up".
        controllers[i].Reset();

        if (!unlearn)
        {
            // This takes over from any other wrapper still learning. That wrapper keeps its
            // partial notes and stays inactive.
            learn = controllers[i];

            SendNotification(learn.message);
        }
        else
        {
            // An unbound controller that was learning stops, so notes drive the players again.
            if (learn == controllers[i])
                learn = null;

            SendNotification(string.Format("Unbound MIDI from Player {0}", i + 1));
        }
    }

    void OnNoteOn(MidiChannel channel, int note, float velocity)
    {
        MidiEvent evt = new MidiEvent()
        {
            channel = channel,
            note = note,
        };

        if (learn != null)
        {
            // After the fourth note, learning ends with no further prompt. Otherwise the prompt
            // moves on to the next direction.
            if (learn.Learn(evt))
                learn = null;
            else
                SendNotification(learn.message);
        }
        else
        {
            // Velocity is ignored, and each wrapper checks the note against its own bindings.
            for (int i = 0; i < controllers.Length; i++)
                controllers[i]?.Note(evt);
        }
    }

    void ReInput_InputSourceUpdateEvent()
    {
        // Pushes each wrapper's axis and button values during Rewired's input source update.
        for(int i = 0; i < controllers.Length; i++)
            controllers[i]?.Update();
    }

    private void SendNotification(string text)
    {
        // Null or empty text is dropped, which covers the null message returned by a fully learned
        // wrapper.
        if (string.IsNullOrEmpty(text)) return;

        notification.locId = text;
        notification.timeLeft = 1f;

        Singleton<UserNotificationHandler>.Instance.DisplayOrUpdate(notification);
    }
}
