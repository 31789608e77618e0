/*
 * Maps keyboard keys to icon sprites. The pairs are edited as a serialized array, and after each
 * deserialization they are copied into a dictionary that GetIcon reads.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class KeyboardIconMap : ScriptableObject, ISerializationCallbackReceiver {
    [System.Serializable]
    public class KeyCodeSpritePair {
        public KeyCode key;
        public Sprite sprite;

        public KeyCodeSpritePair(KeyCode key, Sprite sprite) {
            this.key = key;
            this.sprite = sprite;
        }
    }

    [SerializeField]
    private KeyCodeSpritePair[] keyCodeSpritePairs;

    private Dictionary<KeyCode, Sprite> keyCodeSpriteDict;

    public KeyboardIconMap() {
        keyCodeSpritePairs = new KeyCodeSpritePair[0];
    }

    public Sprite GetIcon(KeyCode key) {
        // The dictionary stays null until the asset has been deserialized once, so no icon is
        // returned before then.
        if (keyCodeSpriteDict == null)
            return null;
        return keyCodeSpriteDict.ContainsKey(key) ? keyCodeSpriteDict[key] : null;
    }

    public void OnBeforeSerialize() { }
    public void OnAfterDeserialize() {
        keyCodeSpriteDict = new Dictionary<KeyCode, Sprite>();

        for (int i = 0; i < keyCodeSpritePairs.Length; ++i) {
            // A key listed twice makes Add throw, which leaves the dictionary holding only the
            // pairs before it.
            keyCodeSpriteDict.Add(keyCodeSpritePairs[i].key, keyCodeSpritePairs[i].sprite);
        }
    }
}
