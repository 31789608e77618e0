/*
 * A singleton asset that holds a serialized array of flag strings, empty for a newly created
 * asset.
 */
using UnityEngine;

[CreateAssetMenu]
public class GameFlagsScriptableObject : SingletonScriptableObject<GameFlagsScriptableObject> {
    [SerializeField]
    private string[] flags;

    public string[] Flags {
        get {
            return flags;
        }
    }

    public GameFlagsScriptableObject() {
        flags = new string[0];
    }
}
