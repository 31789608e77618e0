/*
 * Shows a progress window while a recorder saves a GIF. Show opens it, resets the slider and text,
 * and attaches to the recorder's progress and saved events. Those handlers only store values;
 * Update then copies them to the slider or, once saving has ended, writes the success text and
 * closes the window.
 */
using UnityEngine.UI;

public class GifRecorderUI : Menu<GifRecorderUI> {
    public Slider slider;
    public Text text;
    private Moments.Recorder recorder;
    private float progress;
    private bool isSaving;

    public static void Show(Moments.Recorder recorder) {
        Open();
        Instance.slider.value = 0f;
        Instance.text.text = "Saving GIF...";
        Instance.recorder = recorder;
        if (Instance.recorder) {
            Instance.recorder.OnFileSaveProgress += Instance.OnFileSaveProgress;
            Instance.recorder.OnFileSaved += Instance.OnFileSaved;
        }
        Instance.isSaving = true;
    }

    public static void Hide() {
        Close();
    }

    /// <summary>
    /// Empty, so the back button cannot close this window.
    /// </summary>
    public override void OnBackPressed() {}

    protected override void Update() {
        base.Update();
        if (isSaving) {
            slider.value = progress;
        } else {
            text.text = "GIF saved successfully!";
            // The success text is written in the same frame that Hide is called.
            Hide();
        }
    }

    private void OnFileSaveProgress(int id, float percent) {
        progress = percent;
        isSaving = true;
    }

    private void OnFileSaved(int id, string filepath) {
        progress = 1f;
        isSaving = false;
        // The next save attaches them again through Show.
        recorder.OnFileSaveProgress -= OnFileSaveProgress;
        recorder.OnFileSaved -= OnFileSaved;
    }
}
