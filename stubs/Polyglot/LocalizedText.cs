// Stand-in for Polyglot.LocalizedText
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Polyglot;
using UnityEngine;
using UnityEngine.Events;

namespace Polyglot
{
    public class LocalizedText : UnityEngine.MonoBehaviour
    {
        public string Key { get; set; }
        public void AddParameter(string parameter) { throw new System.NotImplementedException(); }
        public void ClearParameters() { throw new System.NotImplementedException(); }
    }
}
