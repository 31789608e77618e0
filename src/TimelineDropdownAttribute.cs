using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class TimelineDropdownAttribute : UnityEngine.PropertyAttribute
{
    public TimelineDropdownAttribute() { }
}
