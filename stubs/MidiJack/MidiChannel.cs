// Stand-in for MidiJack.MidiChannel
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using MidiJack;
using UnityEngine;
using UnityEngine.Events;

namespace MidiJack
{
    public enum MidiChannel
    {
    }
}
