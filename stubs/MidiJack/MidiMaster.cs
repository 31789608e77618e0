// Stand-in for MidiJack.MidiMaster
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using MidiJack;
using UnityEngine;
using UnityEngine.Events;

namespace MidiJack
{
    public static class MidiMaster
    {
        public static MidiDriver.KnobDelegate knobDelegate { get; set; }
        public static MidiDriver.NoteOnDelegate noteOnDelegate { get; set; }
        public static float GetKey(MidiChannel channel, int noteNumber) { throw new System.NotImplementedException(); }
        public static float GetKnob(int knobNumber, float defaultValue = 0) { throw new System.NotImplementedException(); }
    }
}
