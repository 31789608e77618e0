// Stand-in for Discord.Activity
namespace Discord
{
    /// <summary>
    /// Holds only four fields, unlike the Discord SDK's Activity, which also has Type, Name, Party
    /// and Secrets.
    /// </summary>
    public struct Activity
    {
        public ActivityAssets Assets;
        public string Details;
        public string State;
        public ActivityTimestamps Timestamps;
    }
}
