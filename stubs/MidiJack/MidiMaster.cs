// Stand-in for MidiJack.MidiMaster
using System.Collections.Generic;
using UnityEngine;

namespace MidiJack
{
    /// <summary>Key state per channel (All sees every channel) and knob state, fed by the host instead of a MIDI device.</summary>
    public static class MidiMaster
    {
        private static readonly Dictionary<(MidiChannel, int), float> keys = new Dictionary<(MidiChannel, int), float>();
        private static readonly Dictionary<int, float> knobs = new Dictionary<int, float>();

        static MidiMaster()
        {
            Engine.OnReset += () =>
            {
                keys.Clear();
                knobs.Clear();
                knobDelegate = null;
                noteOnDelegate = null;
            };
        }

        public static MidiDriver.KnobDelegate knobDelegate { get; set; }
        public static MidiDriver.NoteOnDelegate noteOnDelegate { get; set; }

        /// <summary>The velocity of a held note, 0 when it is up.</summary>
        public static float GetKey(MidiChannel channel, int noteNumber)
        {
            return keys.TryGetValue((channel, noteNumber), out float velocity) ? velocity : 0f;
        }

        public static float GetKnob(int knobNumber, float defaultValue = 0)
        {
            return knobs.TryGetValue(knobNumber, out float value) ? value : defaultValue;
        }

        /// <summary>Host-facing: a note-on message (velocity 0..1).</summary>
        public static void InjectNoteOn(MidiChannel channel, int note, float velocity)
        {
            keys[(channel, note)] = velocity;
            keys[(MidiChannel.All, note)] = velocity;
            noteOnDelegate?.Invoke(channel, note, velocity);
        }

        /// <summary>Host-facing: a note-off message.</summary>
        public static void InjectNoteOff(MidiChannel channel, int note)
        {
            keys.Remove((channel, note));
            keys.Remove((MidiChannel.All, note));
        }

        /// <summary>Host-facing: a control-change message (value 0..1).</summary>
        public static void InjectKnob(MidiChannel channel, int knobNumber, float value)
        {
            knobs[knobNumber] = value;
            knobDelegate?.Invoke(channel, knobNumber, value);
        }
    }
}
