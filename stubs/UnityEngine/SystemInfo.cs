// Stand-in for UnityEngine.SystemInfo
namespace UnityEngine
{
    public sealed class SystemInfo
    {
        /// <summary>
        /// Always Desktop here, unlike Unity, which reports the kind of device the player runs on.
        /// </summary>
        public static DeviceType deviceType { get => DeviceType.Desktop; }
    }
}
