// Stand-in for Discord.ActivityAssets
namespace Discord
{
    /// <summary>
    /// Holds only the large image, unlike the Discord SDK, which also has SmallImage and SmallText.
    /// </summary>
    public struct ActivityAssets
    {
        public string LargeImage;
        public string LargeText;
    }
}
