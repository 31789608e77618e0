/*
 * Asset holding a list of named audio clips, each with a bpm, reached through a static accessor
 * that loads it from Resources on first use.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "MusicTrackDataContainer", menuName = "Scriptable Objects/MusicTrackDataContainer")]
public class MusicTrackDataContainer : ScriptableObject {
    private const string musicDataPath = "Data/MusicTrackData";
    private static MusicTrackDataContainer m_musicTrackData;

    public List<MusicTrackData> levelDataObjects;

    public static MusicTrackDataContainer musicTrackData {
        get {

            // lazy load
            if (m_musicTrackData == null) {
                // The as cast yields null when the resource is missing or of another type; the
                // field then stays null and the next access tries to load again.
                m_musicTrackData = Resources.Load(musicDataPath) as MusicTrackDataContainer;
            }

            return m_musicTrackData;
        }
    }

	public MusicTrackDataContainer(){
		levelDataObjects = new List<MusicTrackData>();
	}

	public void AddLevelDataObject(){
		levelDataObjects.Add (new MusicTrackData());
	}

	public void DeleteLevelDataObject(int index){
		levelDataObjects.RemoveAt (index);
	}

    [System.Serializable]
    public class MusicTrackData {
        public string m_name;
        public AudioClip m_audioClip;
        public int m_bpm;

        public MusicTrackData() {

        }

        ~MusicTrackData() {

        }
    }

}
