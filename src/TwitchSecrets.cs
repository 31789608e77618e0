/// <summary>
/// Holds static read-only strings for a client id, a client secret, and bot access and refresh
/// tokens.
/// </summary>
public static class TwitchSecrets
{
    public readonly static string ClientId = "";
    public readonly static string ClientSecret = "";
    public readonly static string BotAccessToken = "";
    public readonly static string BotRefreshToken = "";
}
