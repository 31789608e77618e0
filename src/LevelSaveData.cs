/*
 * Holds one level's progress for the save file: whether it was beaten, best pickup count, beat
 * precision, three badges, fastest time and deaths, each with its own XML element name.
 */
using UnityEngine;
using System.Xml.Serialization;
using Sirenix.OdinInspector;

[System.Serializable]
public class LevelSaveData {

    /// <summary>
    /// Badge types
    /// </summary>
    public enum BadgeType {
        NoDeath,
        PerfectBP,
        AllPickups,
    }

    /// <summary>
    /// XML file saving-loading fields
    /// </summary>
    #region Serialized
    [XmlElement("levelId"), ShowInInspector]
    public string levelId;

    [XmlElement("beaten"), ShowInInspector]
    public bool wasBeaten;

    [XmlElement("maxPickupsCollected"), ShowInInspector]
    public int maxPickupsCollected;

    [XmlElement("beatPrecisionAverage"), ShowInInspector]
    public float beatPrecisionAverage;
    #endregion

    #region Plus
    /// <summary>
    /// Time and deaths start at the largest values their types hold instead of zero, matching the
    /// field initializers further down.
    /// </summary>
    public LevelSaveData(string id) {
        levelId = id;
        wasBeaten = false;
        maxPickupsCollected = 0;
        completionTime = float.PositiveInfinity;
        totalNumberOfDeaths = int.MaxValue;
    }
    #endregion

#region Badges
    [XmlElement("badgeNoDeath"), ShowInInspector]
    public bool badgeNoDeath;
    [XmlElement("badgePerfectBP"), ShowInInspector]
    public bool badgePerfectBP;
    [XmlElement("badgeAllPickups"), ShowInInspector]
    public bool badgeAllPickups;

    /// <summary>
    /// Get data for badge
    /// </summary>
    public bool GetBadge(BadgeType badge) {
        // Any value outside the three named badges, such as a cast integer, is logged and reads as
        // false.
        switch (badge) {
            case BadgeType.NoDeath:
                return badgeNoDeath;
            case BadgeType.PerfectBP:
                return badgePerfectBP;
            case BadgeType.AllPickups:
                return badgeAllPickups;
            default:
                Debug.LogErrorFormat("Unknown BadgeType: {0}", badge);
                return default;
        }
    }

    /// <summary>
    /// Get LocText id for the badge
    /// </summary>
    public static string GetBadgeLocId(BadgeType badge) {
        // These strings are ids for localized text; an unknown badge logs an error and gives null.
        switch (badge) {
            case BadgeType.NoDeath:
                return "BADGE_NODEATH";
            case BadgeType.PerfectBP:
                return "BADGE_PERFECTBP";
            case BadgeType.AllPickups:
                return "BADGE_ALLPICKUPS";
            default:
                Debug.LogErrorFormat("Unknown BadgeType: {0}", badge);
                return default;
        }
    }
#endregion

#region Completion.Time
    /// <summary>
    /// The XML element name differs from the field name, so saved files use fastestTimeToBeat, and
    /// renaming only the field keeps the file format.
    /// </summary>
    [XmlElement("fastestTimeToBeat"), ShowInInspector]
    public float completionTime = float.PositiveInfinity;

    [XmlElement("totalNumberOfDeaths"), ShowInInspector]
    public int totalNumberOfDeaths = int.MaxValue;
#endregion
}
