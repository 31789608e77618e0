// Stand-in for Rewired.AxisRange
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
    public enum AxisRange
    {
        Negative = 2,
        Positive = 1,
    }
}
