// Stand-in for Moments.Recorder
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Moments
{
    /// <summary>A GIF recorder with nothing to capture: while recording it keeps a rolling count of blank frames,
    /// and Save writes them, one frame per Update, as a GIF under Application.persistentDataPath.</summary>
    public sealed class Recorder : UnityEngine.MonoBehaviour
    {
        [SerializeField]
        private int m_Width = 320;
        [SerializeField]
        private int m_Height = 200;
        [SerializeField]
        private int m_FramePerSecond = 15;
        [SerializeField]
        private int m_Repeat = 0;
        [SerializeField]
        private float m_BufferSize = 3f;

        public Action<int, string> OnFileSaved;
        public Action<int, float> OnFileSaveProgress;

        private static int lastWorkerId;
        private int frames;
        private float sinceFrame;
        private int workerId;
        private string filepath;
        private System.IO.BinaryWriter writer;
        private byte[] frameData;
        private int framesToSave;
        private int framesSaved;

        public RecorderState State { get; private set; } = RecorderState.Paused;

        public void Record()
        {
            State = RecorderState.Recording;
        }

        public void Pause()
        {
            State = RecorderState.Paused;
        }

        /// <summary>Hands the buffered frames to a save that runs over the next frames; the callbacks report it.</summary>
        public void Save()
        {
            if (State == RecorderState.PreProcessing)
            {
                Debug.LogWarning("Attempting to save during the pre-processing step.");
                return;
            }
            if (frames == 0)
            {
                Debug.LogWarning("Nothing to save. Maybe you forgot to start the recorder?");
                return;
            }
            State = RecorderState.PreProcessing;
            workerId = ++lastWorkerId;
            framesToSave = frames;
            framesSaved = 0;
            frames = 0;
            System.IO.Directory.CreateDirectory(Application.persistentDataPath);
            filepath = System.IO.Path.Combine(Application.persistentDataPath, DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".gif");
            writer = new System.IO.BinaryWriter(System.IO.File.Create(filepath));
            frameData = BlankFrame();
            WriteHeader();
        }

        private void Update()
        {
            if (State == RecorderState.Recording)
            {
                sinceFrame += Time.unscaledDeltaTime;
                for (; sinceFrame >= 1f / m_FramePerSecond; sinceFrame -= 1f / m_FramePerSecond)
                    frames = Math.Min(frames + 1, (int)Math.Round(m_BufferSize * m_FramePerSecond));
            }
            else if (State == RecorderState.PreProcessing)
            {
                writer.Write(frameData);
                framesSaved++;
                OnFileSaveProgress?.Invoke(workerId, (float)framesSaved / framesToSave);
                if (framesSaved == framesToSave)
                {
                    writer.Write((byte)0x3B);
                    writer.Dispose();
                    State = RecorderState.Paused;
                    OnFileSaved?.Invoke(workerId, filepath);
                }
            }
        }

        /// <summary>GIF89a header: screen size, a black-and-white palette and, unless m_Repeat is -1, the loop count.</summary>
        private void WriteHeader()
        {
            writer.Write(System.Text.Encoding.ASCII.GetBytes("GIF89a"));
            writer.Write((ushort)m_Width);
            writer.Write((ushort)m_Height);
            writer.Write(new byte[] { 0x80, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF });
            if (m_Repeat >= 0)
            {
                writer.Write(new byte[] { 0x21, 0xFF, 11 });
                writer.Write(System.Text.Encoding.ASCII.GetBytes("NETSCAPE2.0"));
                writer.Write(new byte[] { 3, 1 });
                writer.Write((ushort)m_Repeat);
                writer.Write((byte)0);
            }
        }

        /// <summary>One frame: its delay, the image descriptor and the LZW-coded pixels, all palette index 0.</summary>
        private byte[] BlankFrame()
        {
            var stream = new System.IO.MemoryStream();
            var frame = new System.IO.BinaryWriter(stream);
            frame.Write(new byte[] { 0x21, 0xF9, 4, 0 });
            frame.Write((ushort)Math.Round(100f / m_FramePerSecond));
            frame.Write(new byte[] { 0, 0, 0x2C, 0, 0, 0, 0 });
            frame.Write((ushort)m_Width);
            frame.Write((ushort)m_Height);
            frame.Write(new byte[] { 0, 2 });
            byte[] data = Lzw(new byte[m_Width * m_Height], 2);
            for (int i = 0; i < data.Length; i += 255)
            {
                int length = Math.Min(255, data.Length - i);
                frame.Write((byte)length);
                frame.Write(data, i, length);
            }
            frame.Write((byte)0);
            return stream.ToArray();
        }

        /// <summary>GIF's variable-width LZW, starting with a clear code and clearing when the 12-bit table is full.</summary>
        private static byte[] Lzw(byte[] pixels, int minCodeSize)
        {
            int clear = 1 << minCodeSize;
            int codeSize = minCodeSize + 1;
            int next = clear + 2;
            var table = new Dictionary<int, int>();
            var output = new List<byte>();
            int bits = 0;
            int bitCount = 0;
            void Emit(int code)
            {
                bits |= code << bitCount;
                for (bitCount += codeSize; bitCount >= 8; bitCount -= 8, bits >>= 8)
                    output.Add((byte)bits);
            }
            Emit(clear);
            int prefix = pixels[0];
            for (int i = 1; i < pixels.Length; i++)
            {
                int key = prefix << 8 | pixels[i];
                if (table.TryGetValue(key, out int code))
                {
                    prefix = code;
                    continue;
                }
                Emit(prefix);
                if (next < 4096)
                {
                    table[key] = next++;
                    if (next > 1 << codeSize && codeSize < 12)
                        codeSize++;
                }
                else
                {
                    Emit(clear);
                    table.Clear();
                    codeSize = minCodeSize + 1;
                    next = clear + 2;
                }
                prefix = pixels[i];
            }
            Emit(prefix);
            Emit(clear + 1);
            if (bitCount > 0)
                output.Add((byte)bits);
            return output.ToArray();
        }
    }
}
