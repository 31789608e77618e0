// Stand-in for FMOD.Studio.EVENT_CALLBACK_TYPE
using System;

namespace FMOD.Studio
{
    [Flags]
    public enum EVENT_CALLBACK_TYPE
    {
        /// <summary>
        /// TIMELINE_MARKER is 1 in this stub, unlike FMOD, where it is 0x800 and 1 means CREATED.
        /// </summary>
        TIMELINE_MARKER = 1,
    }
}
