// Stand-in for Polyglot.Language
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Polyglot;
using UnityEngine;
using UnityEngine.Events;

namespace Polyglot
{
    public enum Language
    {
    }
}
