// Stand-in for Discord.Result
namespace Discord
{
    public enum Result
    {
        Ok = 0,
    }
}
