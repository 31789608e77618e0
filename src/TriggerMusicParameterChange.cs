/*
 * Sets a named music parameter through the audio manager when triggered. A relative change
 * deactivates the game object afterwards, so it applies once per activation. Data is
 * name|percent|relative; for example, "name|50|True" gives a value of 0.5 applied relatively.
 */
using System;
using System.Linq;
using UnityEngine;

public class TriggerMusicParameterChange : MonoBehaviour, ITriggerable, ISerializableLevelObject
{    
    [Header("Parameter")]
    public string paramName;
    public float paramValue;

    [Header("Options")]
    public bool relative;

    public void Trigger(PlayerBehavior playerBehavior)
    {
        Singleton<AudioManager>.Instance.SetParameter(paramName, paramValue, relative);

        if(relative)
            gameObject.SetActive(false);
    }

    public void SetData(string data)
    {
        if(string.IsNullOrEmpty(data))
            return;
        
        var parts = data.Split('|');

        // A string without exactly three parts changes nothing and only logs an error.
        if(parts.Length == 3)
        {
            paramName = parts[0];

            int percent = 0;
            // A failed parse leaves percent at 0, so paramValue becomes 0 rather than keeping its
            // old value.
            if(!int.TryParse(parts[1], out percent))
                Debug.LogErrorFormat("Could not parse paramValue from levelData");
            paramValue = percent / 100f;

            if(!bool.TryParse(parts[2], out relative))
            {
                Debug.LogErrorFormat("Could not parse relative from levelData");
                return;
            }
        }
        else
        {
            Debug.LogErrorFormat("Could not parse music parameter data. Data length mismatch");
        }
    }

    public string GetData()
    {
        return paramName + "|" + (paramValue * 100).ToString() + "|" + relative.ToString();
    }
}
