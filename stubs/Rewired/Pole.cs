// Stand-in for Rewired.Pole
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rewired;
using Rewired.Data.Mapping;
using UnityEngine;
using UnityEngine.Events;

namespace Rewired
{
    public enum Pole
    {
        Positive = 0,
        Negative = 1,
    }
}
