/*
 * Marks a level piece's entry and exit directions for endless mode and reports player contact
 * through the static OnTrigger event. It passes itself so listeners can read those directions. The
 * two directions are saved as enum integers joined by a pipe, and SetData reads them back one part
 * at a time.
 */
using System;
using UnityEngine;
using IsometricEpilepsy.SerializedData;

public class EndlessModeConnectorTrigger : MonoBehaviour, ITriggerable, ISerializableLevelObject
{
    [SerializeField] private EndlessModeConnectionType inConnection = EndlessModeConnectionType.none;
    [SerializeField] private EndlessModeConnectionType outConnection = EndlessModeConnectionType.none;

    public EndlessModeConnectionType InConnection => inConnection;
    public EndlessModeConnectionType OutConnection => outConnection;

    public bool HasInConnection => inConnection != EndlessModeConnectionType.none;
    public bool HasOutConnection => outConnection != EndlessModeConnectionType.none;

    /// <summary>
    /// GetData writes each member's integer, so reordering the members changes what saved data
    /// means; with this order, "3|4" means right in and none out.
    /// </summary>
    public enum EndlessModeConnectionType
    {
        down,
        up,
        left,
        right,
        none
    }

    public static event Action<EndlessModeConnectorTrigger, PlayerBehavior> OnTrigger;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Trigger(PlayerBehavior player)
    {
        OnTrigger?.Invoke(this, player);
    }

    public void SetData(string data)
    {
        // A string with no pipe gives one part, so only inConnection is set and outConnection
        // keeps its value; for example, "1" sets up as the entry.
        var parts = data.Split('|');
        if (parts.Length > 0)
        {
            // The parsed integer is cast without a range check, so a value such as 7 becomes an
            // enum value outside the named members.
            if(int.TryParse(parts[0], out var iIn))
                inConnection = (EndlessModeConnectionType)iIn;
            else
            {
                inConnection = EndlessModeConnectionType.none;
                Debug.LogWarningFormat("Could not parse serialized data: {0}", parts[0]);
            }
        }
        if(parts.Length > 1)
        {
            if(int.TryParse(parts[1], out var iOut))
                outConnection = (EndlessModeConnectionType)iOut;
            else
            {
                outConnection = EndlessModeConnectionType.none;
                Debug.LogWarningFormat("Could not parse serialized data: {0}", parts[1]);
            }
        }
    }

    public string GetData()
    {
        var parts = new string[2];
        parts[0] = ((int)inConnection).ToString();
        parts[1] = ((int)outConnection).ToString();

        // The array is passed as the format arguments, so its two entries fill the placeholders;
        // down in and none out gives "0|4".
        return string.Format("{0}|{1}", parts);
    }
}
