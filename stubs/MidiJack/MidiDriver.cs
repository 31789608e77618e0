// Stand-in for MidiJack.MidiDriver
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using MidiJack;
using UnityEngine;
using UnityEngine.Events;

namespace MidiJack
{
    public class MidiDriver
    {
        public delegate void KnobDelegate(MidiChannel channel, int knobNumber, float knobValue);
        public delegate void NoteOnDelegate(MidiChannel channel, int note, float velocity);
    }
}
