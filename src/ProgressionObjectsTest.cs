/*
 * Asset with single and multiple flag strings, each entered both plainly and through FlagDropdown.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu]
public class ProgressionObjectsTest : ScriptableObject {
    public string flag;
    [FlagDropdown]
    public string flagDropdown;
    public string[] flags;
    [FlagDropdown]
    public string[] flagsDropdown;
}
