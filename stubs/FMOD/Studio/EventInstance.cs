// Stand-in for FMOD.Studio.EventInstance
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FMOD.Studio
{
    /// <summary>A handle to an instance kept in a table. Nothing sounds; the timeline runs on unscaled time, times the pitch.
    /// The event loops over its length in the bank while the position counts on; each frame the callback gets the markers passed.</summary>
    public struct EventInstance
    {
        private class Instance
        {
            public PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
            public bool paused;
            public float position;
            public float since;
            public float pitch = 1f;
            public int markersSentTo = -1;
            public EventData data;
            public EVENT_CALLBACK callback;
            public EVENT_CALLBACK_TYPE callbackMask;
            public ATTRIBUTES_3D attributes;
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

            /// <summary>Seconds into the timeline: the position kept when the clock was last set, plus the time run since.</summary>
            public float Position => state == PLAYBACK_STATE.PLAYING && !paused ? position + (Time.unscaledTime - since) * pitch : position;

            public void SetPosition(float seconds)
            {
                position = seconds;
                since = Time.unscaledTime;
            }
        }

        private static readonly Dictionary<int, Instance> table = new Dictionary<int, Instance>();
        private static int lastHandle;
        private readonly int handle;

        static EventInstance()
        {
            Engine.OnReset += table.Clear;
            Engine.EarlyUpdate += SendMarkers;
        }

        private EventInstance(int handle)
        {
            this.handle = handle;
        }

        internal static EventInstance Create(EventData data)
        {
            table.Add(++lastHandle, new Instance { data = data });
            return new EventInstance(lastHandle);
        }

        /// <summary>Gives each playing instance's callback the markers its timeline passed since the last frame.</summary>
        private static void SendMarkers()
        {
            foreach (var pair in table.ToArray())
            {
                Instance instance = pair.Value;
                if (instance.state != PLAYBACK_STATE.PLAYING || instance.callback == null || instance.data == null || instance.data.length <= 0
                    || (instance.callbackMask & EVENT_CALLBACK_TYPE.TIMELINE_MARKER) == 0)
                    continue;
                int from = instance.markersSentTo;
                int to = (int)(instance.Position * 1000f);
                instance.markersSentTo = to;
                for (int loopStart = System.Math.Max(0, from) / instance.data.length * instance.data.length; loopStart <= to; loopStart += instance.data.length)
                {
                    foreach (TIMELINE_MARKER_PROPERTIES marker in instance.data.markers)
                    {
                        if (loopStart + marker.position > from && loopStart + marker.position <= to)
                            instance.callback(EVENT_CALLBACK_TYPE.TIMELINE_MARKER, new EventInstance(pair.Key), marker);
                    }
                }
            }
        }

        private RESULT Find(out Instance instance)
        {
            return table.TryGetValue(handle, out instance) ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        /// <summary>Nothing is left sounding, so the instance goes at once.</summary>
        public RESULT release()
        {
            return table.Remove(handle) ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            RESULT result = Find(out Instance instance);
            // The attributes are stored here but place no sound, while FMOD uses them to position
            // the event in 3D.
            if (result == RESULT.OK)
                instance.attributes = attributes;
            return result;
        }

        public RESULT setParameterValue(string name, float value)
        {
            RESULT result = Find(out Instance instance);
            // This stub accepts and stores any name, while FMOD answers an error for a name the
            // event has no parameter for.
            if (result == RESULT.OK)
                instance.parameters[name] = value;
            return result;
        }

        public RESULT getParameterValue(string name, out float value, out float finalvalue)
        {
            RESULT result = Find(out Instance instance);
            value = 0f;
            if (result == RESULT.OK)
                instance.parameters.TryGetValue(name, out value);
            // Here the final value always equals the set value, while in FMOD it also takes in the
            // automation and modulation on the parameter.
            finalvalue = value;
            return result;
        }

        /// <summary>Starts the timeline from zero, also when it was playing already.</summary>
        public RESULT start()
        {
            RESULT result = Find(out Instance instance);
            if (result == RESULT.OK)
            {
                instance.state = PLAYBACK_STATE.PLAYING;
                instance.SetPosition(0f);
                instance.markersSentTo = -1;
            }
            return result;
        }

        /// <summary>No fade-out to wait for: both modes stop at once.</summary>
        public RESULT stop(STOP_MODE mode)
        {
            RESULT result = Find(out Instance instance);
            if (result == RESULT.OK)
            {
                instance.state = PLAYBACK_STATE.STOPPED;
                instance.SetPosition(0f);
            }
            return result;
        }

        public RESULT setPaused(bool paused)
        {
            RESULT result = Find(out Instance instance);
            if (result == RESULT.OK)
            {
                instance.SetPosition(instance.Position);
                instance.paused = paused;
            }
            return result;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            RESULT result = Find(out Instance instance);
            state = result == RESULT.OK ? instance.state : PLAYBACK_STATE.STOPPED;
            return result;
        }

        /// <summary>Milliseconds of timeline played since start(), paused time left out; it counts on across loops.</summary>
        public RESULT getTimelinePosition(out int position)
        {
            RESULT result = Find(out Instance instance);
            position = result == RESULT.OK ? (int)(instance.Position * 1000f) : 0;
            return result;
        }

        public RESULT setTimelinePosition(int position)
        {
            RESULT result = Find(out Instance instance);
            if (result == RESULT.OK)
            {
                instance.SetPosition(position / 1000f);
                instance.markersSentTo = position - 1;
            }
            return result;
        }

        /// <summary>Plays the timeline faster (above 1) or slower, from where it is now.</summary>
        public RESULT setPitch(float pitch)
        {
            RESULT result = Find(out Instance instance);
            if (result == RESULT.OK)
            {
                instance.SetPosition(instance.Position);
                instance.pitch = pitch;
            }
            return result;
        }

        public RESULT setCallback(EVENT_CALLBACK callback, EVENT_CALLBACK_TYPE callbackmask)
        {
            RESULT result = Find(out Instance instance);
            if (result == RESULT.OK)
            {
                instance.callback = callback;
                instance.callbackMask = callbackmask;
            }
            return result;
        }
    }
}
