/*
 * Shows the name of the last completed level once per enable. The first trigger fills the text
 * from that level's data, shows the wrapper and plays a sound at it. The wrapper is hidden on both
 * enable and disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class TriggerLevelName : MonoBehaviour, ITriggerable {

	public GameObject wrapper;
	public Text text;

	[FMODUnity.EventRef]
	public string audioEvent;
	
	protected bool m_triggered;
	
	public void OnEnable()
	{
		m_triggered = false;
		if (wrapper != null)
			wrapper.SetActive(false);
	}
	
	public void OnDisable()
	{
		if (wrapper != null)
			wrapper.SetActive(false);
	}
	
	public void Trigger(PlayerBehavior player)
	{
		if (m_triggered)
			return;
		
		m_triggered = true;
		Debug.LogFormat("name/data: {0} / {1}", Singleton<LevelStats>.Instance.LastCompletedLevel, LevelDataHandler.GetLevelData(Singleton<LevelStats>.Instance.LastCompletedLevel));
		if (text != null)
			text.text = LevelDataHandler.GetLevelData(Singleton<LevelStats>.Instance.LastCompletedLevel)?.name;
		if (wrapper != null)
			wrapper.SetActive(true);
		Singleton<AudioManager>.Instance.PlayOneShot(audioEvent, wrapper);
	}
}
