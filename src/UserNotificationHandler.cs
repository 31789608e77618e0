/*
 * Shows queued notification texts one at a time by sliding a text element in and out, and
 * separately plays a short "saving" indicator animation. Callers queue entries with Display,
 * DisplayInfinite or DisplayWhile and hide them through the NotificationEntry they get back.
 * Update moves each entry through idle, fade-in, display and fade-out, working out the current
 * stage from the current entry and the shared fadeInOut value. Both animations use AnimateTowards,
 * which closes the gap to a target exponentially on unscaled time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Polyglot;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class UserNotificationHandler : Singleton<UserNotificationHandler> {

	public class NotificationEntry {
		public string locId;
		public bool isLocalized;
		/// <summary>
		/// Seconds left to show once the entry is fully faded in. A negative value never counts
		/// down, so the entry stays until Hide sets it to 0, which starts the fade-out.
		/// </summary>
		public float timeLeft;
		public NotificationEntry(string locId, float timeLeft = 0.7f, bool isLocalized = true) {
			this.locId = locId;
			this.timeLeft = timeLeft;
			this.isLocalized = isLocalized;
		}

		[Button]
		public void Hide() {
			timeLeft = 0;
		}
	}
	private Queue<NotificationEntry> schedule = new Queue<NotificationEntry>();
	public RectTransform text;
	public RectTransform saving;
	private LocalizedText localizedText;
	private Text rawText;

	/// <summary>
	/// True only when nothing is queued and nothing is on screen, and nothing counts as on screen
	/// during a fade-out too.
	/// </summary>
	public bool IsEmpty => schedule.Count < 1 && current == null;

	[ShowInInspector]
	private NotificationEntry current;

	protected bool m_saving;
	private float fadeInOut = 0;

	void Awake() {
		localizedText = text.gameObject.GetComponent<LocalizedText>();
		rawText = text.gameObject.GetComponent<Text>();
	}

	enum AnimationState {
		Idle,
		FadingIn,
		Displaying,
		FadingOut
	}

	/// <summary>
	/// Worked out on every read, not stored. No entry means Idle, and timeLeft of exactly 0 means
	/// FadingOut. That check comes before the fade level, so Hide during a fade-in reverses it. A
	/// fadeInOut of 0.99 or more means Displaying, and anything else means FadingIn.
	/// </summary>
	AnimationState state {
		get {
			if(current == null) {
				return AnimationState.Idle;
			}
			if(current.timeLeft == 0) {
				return AnimationState.FadingOut;
			}
			if(fadeInOut >= 0.99f) {
				return AnimationState.Displaying;
			}
			return AnimationState.FadingIn;
		}
	}

	void Update() {
		switch(state) {
			case AnimationState.Idle:
				if(schedule.Count > 0) {
					// The text is set once, when the entry starts: either through the localization
					// key, or as raw text with localization turned off.
					current = schedule.Dequeue();

					if(current.isLocalized) {
						localizedText.enabled = true;
						localizedText.Key = current.locId;
					}
					else {
						localizedText.enabled = false;
						rawText.text = current.locId;
									}
				}
				break;
			case AnimationState.FadingIn:
				AnimateTowards(1);
				break;
			case AnimationState.Displaying:
				// Clamping to exactly 0 is what makes the state getter switch to FadingOut.
				// Negative times skip this block.
				if(current.timeLeft >= 0) {
					current.timeLeft -= Time.unscaledDeltaTime;
					if(current.timeLeft < 0) {
						current.timeLeft = 0;
					}
				}
				break;
			case AnimationState.FadingOut:
				if(AnimateTowards(0)) {
					// The next entry is dequeued only on the Idle pass of the following frame.
					current = null;
				}
				break;
		}

		// The text's y position follows the fade level. With a height of 40 and a fadeInOut of
		// 0.5, y is 20, and y reaches 40 when the text is fully shown.
		var pos = text.anchoredPosition;
		pos.y = text.rect.height * fadeInOut;
		text.anchoredPosition = pos;
	}

	[Button]
	public void DoSave() {
		StartCoroutine(Saving());
	}

	/// <summary>
	/// m_saving stops a second call from starting another run while one is playing. The indicator
	/// moves toward y = -20, holds for 15 frames, moves toward y = 100 and is then deactivated.
	/// </summary>
	protected IEnumerator Saving() {
		if(m_saving) {
			yield break;
		}
		m_saving = true;
		saving.gameObject.SetActive(m_saving);

		Vector2 pos = saving.anchoredPosition;
		while(!AnimateTowards(-20, ref pos.y)) {
			saving.anchoredPosition = pos;
			yield return null;
		}

		for(int i = 0; i < 15; i++) {
			yield return null;
		}

		while(!AnimateTowards(100, ref pos.y)) {
			saving.anchoredPosition = pos;
			yield return null;
		}

		m_saving = false;
		saving.gameObject.SetActive(m_saving);
	}

	/// <summary>
	/// If the entry on screen has the same text, only its time is reset, which also brings back an
	/// entry that is fading out. Otherwise a new entry is queued behind the others, even if an
	/// identical one is already waiting.
	/// </summary>
	[Button]
	public NotificationEntry Display(string locId, float time, bool localized = true) {
		if(current != null && current.locId == locId) {
			current.timeLeft = time;
			return current;
		}
		var entry = new NotificationEntry(locId, time, localized);
		schedule.Enqueue(entry);
		return entry;
	}

	/// <summary>
	/// When the entry is already on screen, its text is refreshed at once, so changes to locId or
	/// isLocalized show without waiting. The Contains check keeps one entry from being in the queue
	/// twice.
	/// </summary>
	public void DisplayOrUpdate(NotificationEntry entry) {
		if(current == entry) {
			if(current.isLocalized) {
				localizedText.enabled = true;
				localizedText.Key = current.locId;
			}
			else {
				localizedText.enabled = false;
				rawText.text = current.locId;
			}
		}
		if(!schedule.Contains(entry)) {
			schedule.Enqueue(entry);
		}
	}

	public NotificationEntry DisplayInfinite(string locId) {
		var entry = new NotificationEntry(locId, -1, isLocalized: true);
		schedule.Enqueue(entry);
		return entry;
	}

	/// <summary>
	/// The entry is hidden in a continuation once the task ends. Reading Result there passes the
	/// value through, and if the task failed or was canceled, the returned task fails too.
	/// </summary>
	public Task<T> DisplayWhile<T>(string locId, Task<T> task) {
		var entry = new NotificationEntry(locId, -1, isLocalized: true);
		schedule.Enqueue(entry);
		return task.ContinueWith((x) => {
			entry.Hide();
			return x.Result;
		});
	}
	public Task DisplayWhile(string locId, Task task) {
		var entry = new NotificationEntry(locId, -1, isLocalized: true);
		schedule.Enqueue(entry);
		return task.Then((x) => {
			entry.Hide();
		});
	}

	/// <summary>
	/// Queued entries are dropped, and the entry on screen fades out rather than vanishing.
	/// </summary>
	[Button]
	public void Clear() {
		schedule.Clear();
		current?.Hide();
	}

	bool AnimateTowards(float target) {
		return AnimateTowards(target, ref fadeInOut);
	}
	
	/// <summary>
	/// Each call closes a share of the remaining gap equal to deltaTime × 10, about 16.7% at 60
	/// fps. Going from 0 to 1 therefore takes about 26 frames, until the gap is under 0.01; the
	/// value then snaps to the target and true is returned.
	/// </summary>
	bool AnimateTowards(float target, ref float val) {
		val = val + ((target - val) * Time.unscaledDeltaTime * 10);
		
		var finished = Mathf.Abs(target-val) < 0.01f;
		if(finished)
			val = target;
		return finished;
	}
}
