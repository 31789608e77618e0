/*
 * Reveals the result for one badge type once per enable. When the level stats report the badge as
 * earned, the badge object appears with the badge sound; otherwise the stat object shows the
 * matching stat string with the stat sound. Both objects are hidden on enable and disable, and the
 * triggered flag is reset on enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class TriggerBadgeGet : MonoBehaviour, ITriggerable {

	public LevelSaveData.BadgeType badge;
	public GameObject badgeObject;
	public GameObject statObject;
	public Text statText;

	[FMODUnity.EventRef]
	public string badgeAudioEvent;
	[FMODUnity.EventRef]
	public string statAudioEvent;
	
	protected bool m_triggered;
	
	public void OnEnable()
	{
		m_triggered = false;
		if (badgeObject != null)
			badgeObject.SetActive(false);
		if (statObject != null)
			statObject.SetActive(false);
	}
	
	public void OnDisable()
	{
		if (badgeObject != null)
			badgeObject.SetActive(false);
		if (statObject != null)
			statObject.SetActive(false);
	}
	
	public void Trigger(PlayerBehavior player)
	{
		if( m_triggered )
			return;

		m_triggered = true;

		var getBadge = false;
		string statString = null;

		// Update the respective stat string and get the badge status
		switch (badge) {
			case LevelSaveData.BadgeType.AllPickups:
				getBadge = Singleton<LevelStats>.Instance.RecentBadgeAllPickups;
				statString = Singleton<LevelStats>.Instance.RecentStatsAllPickups;
				break;
			case LevelSaveData.BadgeType.NoDeath:
				getBadge = Singleton<LevelStats>.Instance.RecentBadgeNoDeath;
				statString = Singleton<LevelStats>.Instance.RecentStatsNoDeath;
				break;
			case LevelSaveData.BadgeType.PerfectBP:
				getBadge = Singleton<LevelStats>.Instance.RecentBadgePerfectBP;
				statString = Singleton<LevelStats>.Instance.RecentStatsPerfectBP;
				break;
		}

		if( getBadge )
		{
			if (badgeObject != null)
				badgeObject.SetActive(true);
			Singleton<AudioManager>.Instance.PlayOneShot(badgeAudioEvent, badgeObject);
		}
		else
		{
			if (statObject != null)
				statObject.SetActive(true);
			if (statText != null)
				statText.text = statString;
			// Both sounds are played at badgeObject, even for the stat result.
			Singleton<AudioManager>.Instance.PlayOneShot(statAudioEvent, badgeObject);
		}
	}
}
