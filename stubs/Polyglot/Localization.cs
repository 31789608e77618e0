// Stand-in for Polyglot.Localization
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Polyglot;
using UnityEngine;
using UnityEngine.Events;

namespace Polyglot
{
    public class Localization : UnityEngine.ScriptableObject
    {
        public static Localization Instance { get; set; }
        public Language SelectedLanguage { get; set; }
        public static string Get(string key) { throw new System.NotImplementedException(); }
        public Language ConvertSystemLanguage(SystemLanguage selectedLanguage) { throw new System.NotImplementedException(); }
    }
}
