// Stand-in for Discord.ActivityTimestamps
namespace Discord
{
    public struct ActivityTimestamps
    {
        public long Start;
    }
}
