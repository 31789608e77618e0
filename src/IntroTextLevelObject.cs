/*
 * Shows a sequence of localization keys on a LocalizedText, starting from the first key on each
 * enable and advancing one key per AudioManager beat.
 */
using UnityEngine;
using UnityEngine.UI;
using Polyglot;

public class IntroTextLevelObject : MonoBehaviour, ISerializableLevelObject
{
	public string[] localizationIds;
	public LocalizedText text;
	public bool loop;
	protected bool m_triggered;
	protected int shownIdIndex;

	private void OnEnable()
	{
		shownIdIndex = 0;
		AudioManager.OnBeat.AddListener(AudioManager_OnBeat);
		text.Key = localizationIds[shownIdIndex];
	}

	private void OnDisable()
	{
		AudioManager.OnBeat.RemoveListener(AudioManager_OnBeat);
	}

	private void AudioManager_OnBeat(AudioManager.TimelineInfo timelineInfo)
	{
		// At the last key the index wraps to 0 only when loop is set; otherwise the last key stays
		// shown.
		if (shownIdIndex + 1 < localizationIds.Length)
		{
			shownIdIndex++;
		}
		else if (loop)
		{
			shownIdIndex = 0;
		}
		text.Key = localizationIds[shownIdIndex];
	}

	public void SetData(string data)
	{
		// The first field is "loop", or anything else for no loop, and the ids follow; for
		// example, "noloop;a;b" gives loop false and ids [a, b].
		string[] idsAndLoop = data.Split(';');
		loop = idsAndLoop[0] == "loop";
		localizationIds = new string[idsAndLoop.Length - 1];
		for (int i = 1; i < idsAndLoop.Length; i++)
		{
			localizationIds[i - 1] = idsAndLoop[i];
		}
	}

	public string GetData()
	{
		return (loop ? "loop" : "noloop") + ";" + string.Join(";", localizationIds);
	}
}
