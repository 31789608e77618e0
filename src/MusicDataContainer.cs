/*
 * Asset listing music tracks with their tempo, length, meter and progression values. Its lookups
 * find an entry by its track index field and a progression slot by exact value.
 */
using Sirenix.OdinInspector;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[CreateAssetMenu(fileName = "MusicDataContainer", menuName = "Scriptable Objects/MusicDataContainer")]
public class MusicDataContainer : ScriptableObject {

    [TableList]
    public MusicDataEntry[] MusicDataEntries;

    /// <summary>
    /// Searches by each entry's index field, not by array position. The first match wins; when none
    /// matches, it returns false with -1.
    /// </summary>
    public bool GetEntryIndexByMusicIndex(int musicTrackIndex, out int entryIndex) {
        for(int i = 0; i < MusicDataEntries.Length; i++) {
            if(MusicDataEntries[i].index == musicTrackIndex) {
                entryIndex = i;
                return true;
            }
        }
        entryIndex = -1;
        return false;
    }



    [Serializable]
    public class MusicDataEntry {

        public string name;
        public int index;
        public float[] progressionParameters;
        public int bpm;
        public int bars;
        public int timeSignatureUpper;
        public int timeSignatureLower;

        public MusicDataEntry() {
            name = "New Track";
            index = 0;
            progressionParameters = new float[] { .0f, 1.0f, 2.0f };
            bpm = 120;
            bars = 8;
            timeSignatureUpper = 4;
            timeSignatureLower = 4;
        }

        public bool GetProgressionIndex(float value, out int index) {
            for(int i = 0; i < progressionParameters.Length; i++) {
                // Exact float comparison: with the default parameters, 1.0 yields index 1, while
                // 1.5 yields false and -1.
                if(value.CompareTo(progressionParameters[i]) == 0) {
                    index = i;
                    return true;
                }
            }
            index = -1;
            return false;
        }

    }
}
