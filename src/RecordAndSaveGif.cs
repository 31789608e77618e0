using Moments;
using UnityEngine;

/// <summary>
/// The main camera's GIF buffer: while enabled (the options menu's "GIF buffer" toggle) the recorder
/// on the camera keeps recording its rolling buffer.
/// </summary>
public class RecordAndSaveGif : MonoBehaviour
{
    private Recorder recorder;

    private void Awake()
    {
        recorder = GetComponent<Recorder>();
        if (recorder == null)
            recorder = gameObject.AddComponent<Recorder>();
    }

    private void OnEnable()
    {
        recorder.Record();
    }

    private void OnDisable()
    {
        recorder.Pause();
    }
}
