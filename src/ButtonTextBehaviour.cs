/*
 * Makes the child Text of a selected UI element flicker through random HSV colors while it is
 * selected and its Button is interactable, and restores the text's original color otherwise.
 * Select, deselect and submit events from the EventSystem set or clear the isSelected flag, and
 * Update reads that flag each frame. The text color seen in Awake is kept as the color to return
 * to.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonTextBehaviour : MonoBehaviour, ISelectHandler, IDeselectHandler, ISubmitHandler
{
    private bool isSelected;
    private Text text;
    [Header("Random Color")]
    [SerializeField][Range(0, 1)] private float hueMin = 0f;
    [SerializeField][Range(0, 1)] private float hueMax = 1f;
    [SerializeField][Range(0, 1)] private float satMin = 1f;
    [SerializeField][Range(0, 1)] private float satMax = 1f;
    [SerializeField][Range(0, 1)] private float intMin = 1f;
    [SerializeField][Range(0, 1)] private float intMax = 1f;
    /// <summary>
    /// Seconds of unscaled time between color changes; it is private and has no SerializeField, so
    /// Unity does not show it in the Inspector and it stays at 0.2.
    /// </summary>
    [Range(0, 1)] private float colorChangePeriod = 0.2f;
    private Color initialColor;
    private float timer;
    private Button button;

    private void Awake()
    {
        button = GetComponent<Button>();
        isSelected = false;
        text = GetComponentInChildren<Text>();
        if(text == null)
        {
            // With no Text child the component turns itself off, so Update never runs against a
            // null text.
            enabled = false;
            return;
        }
        initialColor = text.color;
    }
    private void OnEnable()
    {
        ResetColor();
        isSelected = false;
    }
    private void OnDisable()
    {
        AudioManager.OnSubBeat.RemoveListener(AudioManager_OnSubBeat);
        ResetColor();
        isSelected = false;
    }

    private void Update()
    {
        // The null-conditional comparison with true treats a missing Button as not interactable,
        // so the text falls back to its initial color.
        if (isSelected && button?.interactable == true)
        {
            // Unscaled time keeps the color changes running even when Time.timeScale is zero.
            timer += Time.unscaledDeltaTime;
            if (timer > colorChangePeriod)
            {
                // Subtracting the period keeps the leftover time: with a period of 0.2 and the
                // timer at 0.25, the timer becomes 0.05.
                timer -= colorChangePeriod;
                SetRandomColor();
            }
        }
        else
        {
            // This runs on every frame that the element is not selected, so the text is held at
            // its initial color.
            ResetColor();
        }
    }

    private void ResetColor()
    {
        text.color = initialColor;
    }
    private void SetRandomColor()
    {
        text.color = UnityEngine.Random.ColorHSV(hueMin, hueMax, satMin, satMax, intMin, intMax);
    }

    private void AudioManager_OnSubBeat(AudioManager.TimelineInfo timelineInfo)
    {
        if (isSelected)
            SetRandomColor();
        else
            ResetColor();
    }

    public void OnSelect(BaseEventData eventData)
    {
        isSelected = true;
        SetRandomColor();
        // A random color is shown at once, and the reset timer gives a full period before the next
        // one.
        this.timer = 0f;
    }

    public void OnDeselect(BaseEventData eventData)
    {
        isSelected = false;
        ResetColor();
    }

    public void OnSubmit(BaseEventData eventData)
    {
        // A submit also clears the selection flag, so the color changes stop once the button is
        // pressed.
        isSelected = false;
        ResetColor();
    }
}
