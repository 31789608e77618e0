// Stand-in for the platform sign-in service (an IPlatformBackend): the machine's user, no real authentication
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Vectronom.API;
using Vectronom.API.Schema;

/// <summary>
/// Signs in under the local user's name with that name as its token, and records and prints the achievements
/// it is given. It implements a type of the game's own, so src/Game.csproj compiles it.
/// </summary>
public class SignInBackend : IPlatformBackend
{
    public string Nick = Environment.UserName;
    public readonly List<string> Achievements = new List<string>();

    public bool IsInitialized { get; private set; }

    public void Initialize()
    {
        IsInitialized = true;
        Debug.LogFormat("Sign-in stand-in: signed in as {0}", Nick);
    }

    public void Update() { }

    public void GetAchievement(string achievement)
    {
        Achievements.Add(achievement);
        Debug.LogFormat("Sign-in stand-in: achievement {0} unlocked", achievement);
    }

    public Task<IAuthInfo> GetAuthInfo()
    {
        return Task.FromResult(new IAuthInfo { type = "local", token = Nick });
    }

    public UserDef GetUserInfo()
    {
        return new UserDef(Nick, "");
    }
}
