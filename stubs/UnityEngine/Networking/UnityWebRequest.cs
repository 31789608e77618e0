// Stand-in for UnityEngine.Networking.UnityWebRequest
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

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        public CertificateHandler certificateHandler { get; set; }
        public bool disposeCertificateHandlerOnDispose { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public string error { get; }
        public bool isHttpError { get; }
        public bool isNetworkError { get; }
        public static UnityWebRequest Get(string uri) { throw new System.NotImplementedException(); }
        public static UnityWebRequest Put(string uri, string bodyData) { throw new System.NotImplementedException(); }
        public string GetResponseHeader(string name) { throw new System.NotImplementedException(); }
        public UnityWebRequestAsyncOperation SendWebRequest() { throw new System.NotImplementedException(); }
        public void SetRequestHeader(string name, string value) { throw new System.NotImplementedException(); }
    }
}
