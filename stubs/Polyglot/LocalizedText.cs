// Stand-in for Polyglot.LocalizedText
using System.Collections.Generic;
using UnityEngine;

namespace Polyglot
{
    /// <summary>Puts the localized text of its key, formatted with its parameters, into the Text beside it.</summary>
    [RequireComponent(typeof(UnityEngine.UI.Text))]
    public class LocalizedText : UnityEngine.MonoBehaviour
    {
        [SerializeField]
        private string key;
        private readonly List<object> parameters = new List<object>();

        public string Key
        {
            get { return key; }
            set
            {
                key = value;
                Refresh();
            }
        }

        public void AddParameter(string parameter)
        {
            parameters.Add(parameter);
            Refresh();
        }

        public void ClearParameters()
        {
            parameters.Clear();
            Refresh();
        }

        private void OnEnable()
        {
            Localization.Instance.OnLanguageChanged += Refresh;
            Refresh();
        }

        private void OnDisable()
        {
            Localization.Instance.OnLanguageChanged -= Refresh;
        }

        private void Refresh()
        {
            if (string.IsNullOrEmpty(key))
                return;
            string text = Localization.Get(key);
            GetComponent<UnityEngine.UI.Text>().text = parameters.Count > 0 ? string.Format(text, parameters.ToArray()) : text;
        }
    }
}
