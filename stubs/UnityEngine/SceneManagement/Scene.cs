// Stand-in for UnityEngine.SceneManagement.Scene
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string m_Name;
        readonly string m_Path;

        internal Scene(string name, string path)
        {
            m_Name = name;
            m_Path = path;
        }

        public string name { get => m_Name; }
        public string path { get => m_Path; }
        public bool IsValid() { return m_Path != null; }
    }
}
