using Moments;
using UnityEngine;

/// <summary>
/// The main camera's GIF buffer: while enabled (the options menu's "GIF buffer" toggle) the recorder
/// on the camera keeps recording its rolling buffer, and the save key saves it as a GIF while
/// GifRecorderUI shows the progress.
/// </summary>
public class RecordAndSaveGif : MonoBehaviour
{
    public KeyCode saveKey = KeyCode.F12;

    private Recorder recorder;

    private void Awake()
    {
        recorder = GetComponent<Recorder>();
        if (recorder == null)
            recorder = gameObject.AddComponent<Recorder>();
        recorder.OnFileSaved += OnFileSaved;
    }

    private void OnEnable()
    {
        recorder.Record();
    }

    private void OnDisable()
    {
        recorder.Pause();
    }

    private void Update()
    {
        if (Input.GetKeyDown(saveKey) && recorder.State == RecorderState.Recording)
        {
            recorder.Save();
            // An empty buffer is not saved, and then there is no progress to show.
            if (recorder.State == RecorderState.PreProcessing)
                GifRecorderUI.Show(recorder);
        }
    }

    /// <summary>
    /// Saving stops the recorder; the buffer starts again once the file is written.
    /// </summary>
    private void OnFileSaved(int id, string filepath)
    {
        Debug.LogFormat("GIF saved: {0}", filepath);
        if (enabled)
            recorder.Record();
    }
}
