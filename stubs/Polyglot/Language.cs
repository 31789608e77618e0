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
    /// <summary>The supported languages, in the column order of the localization sheet.</summary>
    public enum Language
    {
        English,
        French,
        Spanish,
        German,
        Italian,
        Portuguese,
        Russian,
        Polish,
        Japanese,
        Korean,
        ChineseSimplified,
        ChineseTraditional,
    }
}
