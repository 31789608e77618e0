// Stand-in for Moments.Recorder
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using UnityEngine;

namespace Moments
{
    /// <summary>A GIF recorder with no renderer to capture: while recording it keeps a rolling buffer of blank
    /// frames, one per Update; Save adds them to a GIF one per Update, reporting the progress, and then writes
    /// it with ImageSharp under Application.persistentDataPath.</summary>
    public sealed class Recorder : UnityEngine.MonoBehaviour
    {
        private const int FrameSize = 16;
        private const int BufferedFrames = 30;

        public Action<int, float> OnFileSaveProgress;
        public Action<int, string> OnFileSaved;

        private int frames;
        private int saveId;
        private Image<Rgba32> gif;

        public RecorderState State { get; private set; } = RecorderState.Paused;

        /// <summary>Record and Pause leave a save under way running; it ends paused.</summary>
        public void Record()
        {
            if (State != RecorderState.PreProcessing)
                State = RecorderState.Recording;
        }

        public void Pause()
        {
            if (State != RecorderState.PreProcessing)
                State = RecorderState.Paused;
        }

        /// <summary>Starts saving the buffer over the next frames; with nothing buffered it does nothing.</summary>
        public void Save()
        {
            if (frames == 0)
                return;
            State = RecorderState.PreProcessing;
            saveId++;
            gif = new Image<Rgba32>(FrameSize, FrameSize);
        }

        private void Update()
        {
            if (State == RecorderState.Recording)
            {
                frames = Math.Min(frames + 1, BufferedFrames);
            }
            else if (State == RecorderState.PreProcessing)
            {
                OnFileSaveProgress?.Invoke(saveId, (float)gif.Frames.Count / frames);
                if (gif.Frames.Count < frames)
                {
                    gif.Frames.CreateFrame();
                    return;
                }
                Directory.CreateDirectory(Application.persistentDataPath);
                string filepath = Path.Combine(Application.persistentDataPath, $"recording-{DateTime.Now:yyyy-MM-dd-HHmmss}-{saveId}.gif");
                gif.SaveAsGif(filepath);
                gif.Dispose();
                frames = 0;
                State = RecorderState.Paused;
                OnFileSaved?.Invoke(saveId, filepath);
            }
        }
    }
}
