using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using MidiJack;
using UnityEngine;
using Xunit;

/// <summary>
/// The integrations as the game scene holds them: each test points a setting at this machine, boots
/// through the host and reads what came out on the other end.
/// </summary>
public class IntegrationTests : IDisposable
{
    readonly string statsRoot = Scenes.StatsRoot;

    public void Dispose()
    {
        Scenes.StatsRoot = statsRoot;
        Scenes.UdpPort = 0;
        Scenes.SerialPortName = null;
    }

    static void NewGame()
    {
        Host.Execute("Return");
        Play("level-01", "click MainMenu.OnNewGamePressed");
    }

    /// <summary>Runs the command, then frames until the level it loads has assembled.</summary>
    static void Play(string levelId, string command)
    {
        bool assembled = false;
        LevelObjectHandler.LevelAssembleEvent onAssembled = assembledId => assembled |= assembledId == levelId;
        LevelObjectHandler.OnLevelAssembled += onAssembled;
        Host.Execute(command);
        Host.RunUntil(() => assembled, 10);
        LevelObjectHandler.OnLevelAssembled -= onAssembled;
    }

    /// <summary>Plays the endless level, the songs' third.</summary>
    static void PlayEndless()
    {
        Host.Execute("Return");
        Host.Execute("click Songs");
        Host.Execute("RightArrow");
        Host.Execute("wait 0.5");
        Host.Execute("RightArrow");
        Play("endless", "Return");
    }

    /// <summary>Presses the key early in a beat, where a move is on the beat.</summary>
    static void StepOnBeat(string key)
    {
        Host.RunUntil(() => AudioManager.Instance.NormalizedBeatTime >= 0.05f && AudioManager.Instance.NormalizedBeatTime < 0.3f, 2);
        Host.Execute(key);
    }

    [Fact]
    public void EndlessModeChainsSegmentsAsThePlayerWalksAndScoresPickups()
    {
        BootTests.Boot();
        // A seed whose sixth segment is one the player has walked before.
        GameManager.Instance.Set("randomSeed", false).Set("customSeed", 1);
        PlayEndless();
        Host.Execute("chat viewer !join");

        // The start ends at x 3; a segment, x 4 to 8, has its pickup at 6; the next segment begins at 9.
        for (int step = 0; step < 32; step++)
        {
            if (step == 6)
            {
                // A second player's moves in the bonus window score nothing for this one.
                Host.Execute("chat viewer !move r l r l");
            }
            if (step == 10)
            {
                // 10 for the pickup, 5 for each of the four on-beat moves after it.
                Assert.Equal(new Vector3(10, 1, 0), PlayerManager.Instance.MainPlayer.transform.position);
                Assert.Matches(@"^\(Seed: \d+\) Score: 30 $", GameObject.Find("Endless Score").GetComponent<UnityEngine.UI.Text>().text);
            }
            StepOnBeat("RightArrow");
            Host.Execute("wait 0.3");
        }

        // A fall in the sixth segment comes back on its checkpoint, and the walk goes on.
        StepOnBeat("UpArrow");
        Host.Execute("wait 2");
        Assert.Equal(new Vector3(30, 1, 0), PlayerManager.Instance.MainPlayer.transform.position);
        StepOnBeat("RightArrow");
        Assert.Equal(new Vector3(31, 1, 0), PlayerManager.Instance.MainPlayer.transform.position);
    }

    [Fact]
    public void EndlessModeGoesOnPastConnectorsThatLeadNowhere()
    {
        // Each segment is entered where no way leads out, and also leads up, listed before its way
        // on; no segment comes in from below.
        BootTests.Boot(beforeBoot: () =>
        {
            var objects = LevelDataHandler.GetLevelData("endless").serializedLevelObjects;
            for (int timeline = 1; timeline <= 3; timeline++)
            {
                objects.Find(o => o.timeline == timeline && o.data == "3|2").data = "3|4";
                objects.Insert(objects.FindIndex(o => o.timeline == timeline && o.data == "2|3"), new LevelData.SerializedLevelObject(65, timeline, 0, new Vector3(3, 0, 1), "4|1"));
            }
        });
        PlayEndless();

        for (int step = 0; step < 10; step++)
        {
            StepOnBeat("RightArrow");
            Host.Execute("wait 0.3");
        }
        Assert.Equal(new Vector3(10, 1, 0), PlayerManager.Instance.MainPlayer.transform.position);
    }

    [Fact]
    public void EndlessModeHidesTheSegmentsThePlayerDidNotTake()
    {
        // Segment 1 also leads up, to a segment of its own that comes in only from below.
        BootTests.Boot(beforeBoot: () =>
        {
            var level = LevelDataHandler.GetLevelData("endless");
            level.serializedLevelObjects.Add(new LevelData.SerializedLevelObject(65, 1, 0, new Vector3(3, 0, 1), "4|1"));
            level.serializedLevelObjects.Add(new LevelData.SerializedLevelObject(65, 4, 0, Vector3.zero, "1|4"));
            level.serializedTimelines.Add(new LevelData.SerializedIdNameObject(4, "Segment 4"));
            level.levelStates.Add(new LevelData.LevelState(4) { activeTimelineIds = new[] { 4 } });
        });
        GameManager.Instance.Set("randomSeed", false).Set("customSeed", 1);
        PlayEndless();

        // The seed leads through segments 2, 3 and 1; the player passes segment 1, x 14 to 18, going right.
        var up = GameManager.Instance.ActiveLevelObjectHandler.TimelinesDict[4].gameObject;
        for (int step = 0; step < 20; step++)
        {
            if (step == 15)
            {
                Assert.True(up.activeSelf);
            }
            StepOnBeat("RightArrow");
            Host.Execute("wait 0.3");
        }
        Assert.Equal(new Vector3(20, 1, 0), PlayerManager.Instance.MainPlayer.transform.position);
        Assert.False(up.activeSelf);
    }

    [Fact]
    public void DiscordActivityNamesTheLevelBeingPlayed()
    {
        BootTests.Boot();
        NewGame();
        Host.Wait(0.1f);
        var discord = UnityEngine.Object.FindObjectOfType<DiscordSDKController>();
        var activity = (Discord.Activity)discord.Get("activity");
        Assert.Equal("Level: " + LevelDataHandler.GetLevelData("level-01").name, activity.Details);
        Assert.True(activity.Timestamps.Start > 0);

        // A second player makes it Multiplayer until they leave.
        Host.Execute("chat viewer !join");
        Assert.Equal("Multiplayer", ((Discord.Activity)discord.Get("activity")).State);
        Host.Execute("chat viewer !leave");
        Assert.Equal("Singleplayer", ((Discord.Activity)discord.Get("activity")).State);
    }

    [Fact]
    public void ChatViewersJoinMoveChangeTheTempoAndAreKickedWhenIdle()
    {
        BootTests.Boot();
        NewGame();
        var replies = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(replies);
        try
        {
            Host.Execute("chat viewer !join");
            Assert.True(PlayerManager.Instance.HasJoined("viewer"));
            Assert.Equal(2, PlayerManager.Instance.PlayerCount);

            // One queued move a beat.
            Host.Execute("chat viewer !move r r");
            Host.Wait(2);
            var viewer = PlayerManager.Instance.GetAllPlayers().Single(player => player.GetComponent<TwitchController>() != null);
            Assert.Equal(new Vector3(2, 1, 0), viewer.transform.position);

            // A second viewer keeps their own controller when their player's chat control is switched off and on.
            Host.Execute("chat other !join");
            var other = PlayerManager.Instance.GetAllPlayers().Single(player => player != viewer && player.GetComponent<TwitchController>() != null);
            other.GetComponent<TwitchController>().enabled = false;
            other.GetComponent<TwitchController>().enabled = true;
            Host.Execute("chat other !move r");
            Host.Wait(1);
            Assert.Equal(new Vector3(1, 1, 0), other.transform.position);

            Host.Execute("chat viewer !faster");
            Assert.Equal(104, AudioManager.Instance.BPMPercent);

            Host.Wait(16);
        }
        finally
        {
            Console.SetOut(stdout);
        }
        Assert.False(PlayerManager.Instance.HasJoined("viewer"));
        Assert.Equal(1, PlayerManager.Instance.PlayerCount);
        Assert.Contains("Twitch> examplechannel: @viewer got kicked from the game due to inactivity.", replies.ToString());
    }

    [Fact]
    public void ChatPlacesAndRemovesBlocksOfTheLevelInTheEditor()
    {
        BootTests.Boot();
        Host.Execute("Return");
        Host.Execute("click Level Editor");
        Host.RunUntil(() => GameManager.Instance.IsEditing() && GameManager.Instance.LevelEditorRef != null, 10);
        var level = GameManager.Instance.ActiveLevelObjectHandler;
        try
        {
            Host.Execute("chat viewer !place 0 5 0 5");
            // With a timeline and a frame, typed from 1.
            Host.Execute("chat viewer !+ 0 5 0 6 1 1");
            Assert.NotNull(level.GetGameObjectAtPosition(new Vector3(5, 0, 5)));
            Assert.NotNull(level.GetGameObjectAtPositionOnTimeline(new Vector3(5, 0, 6), 1, 0));

            Host.Execute("chat viewer !remove 5 0 5");
            Assert.Null(level.GetGameObjectAtPosition(new Vector3(5, 0, 5)));
        }
        finally
        {
            // The editor drops its handlers of the static events while the game is still there.
            GameManager.Instance.CloseLevelEditor();
            Engine.Step();
        }
    }

    [Fact]
    public void SerialLightsWriteTheBackgroundColourToTheDevice()
    {
        string game = Environment.GetEnvironmentVariable("GAME_SERIAL_PORT");
        string deviceEnd = Environment.GetEnvironmentVariable("GAME_SERIAL_DEVICE");
        Process socat = null;
        if (game == null || deviceEnd == null)
        {
            // No pair from .ci/run: make one, as the README's start steps do.
            string folder = Directory.CreateTempSubdirectory("serial-").FullName;
            game = Path.Combine(folder, "game");
            deviceEnd = Path.Combine(folder, "device");
            socat = Process.Start("socat", $"pty,raw,echo=0,link={game} pty,raw,echo=0,link={deviceEnd}");
            Host.RunUntil(() => File.Exists(game) && File.Exists(deviceEnd), 5);
        }
        try
        {
            using var device = new SerialPort(deviceEnd, 115200);
            device.Open();
            device.DiscardInBuffer();
            Scenes.SerialPortName = game;
            BootTests.Boot();
            Host.Wait(2);

            // SLIP frames end in 0xC0: 'M' on each beat, 'B' r g b when the colour changes. They pass
            // through socat, so they are read until the last colour sent has come.
            var palette = PaletteBehaviour.Instance.basePalette.currentBackgroundColor;
            var colour = new[] { (byte)'B', (byte)(palette.x * 255), (byte)(palette.y * 255), (byte)(palette.z * 255) };
            var received = new System.Collections.Generic.List<byte>();
            var clock = Stopwatch.StartNew();
            while (!Frames(received.ToArray()).Any(frame => frame.SequenceEqual(colour)) && clock.Elapsed.TotalSeconds < 5)
            {
                System.Threading.Thread.Sleep(20);
                while (device.BytesToRead > 0)
                    received.Add((byte)device.ReadByte());
            }

            var frames = Frames(received.ToArray());
            Assert.Contains(frames, frame => frame.SequenceEqual(new[] { (byte)'M' }));
            Assert.Equal(colour, frames.Last(frame => frame[0] == 'B'));
        }
        finally
        {
            Engine.Reset();
            socat?.Kill();
        }
    }

    static byte[][] Frames(byte[] data)
    {
        var frames = new System.Collections.Generic.List<byte[]>();
        var frame = new System.Collections.Generic.List<byte>();
        for (int i = 0; i < data.Length; i++)
        {
            if (data[i] == 0xC0)
            {
                frames.Add(frame.ToArray());
                frame.Clear();
            }
            else if (data[i] == 0xDB)
            {
                frame.Add(data[++i] == 0xDC ? (byte)0xC0 : (byte)0xDB);
            }
            else
            {
                frame.Add(data[i]);
            }
        }
        return frames.ToArray();
    }

    [Fact]
    public void UdpBroadcastSendsThePlayerAndBackgroundColours()
    {
        using var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        listener.Client.ReceiveTimeout = 5000;
        Scenes.UdpPort = ((IPEndPoint)listener.Client.LocalEndPoint).Port;
        // A system whose numbers have decimal commas still sends decimal points.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            BootTests.Boot();
            Host.Wait(0.1f);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        var from = new IPEndPoint(IPAddress.Any, 0);
        string packet = Encoding.ASCII.GetString(listener.Receive(ref from));
        var players = PaletteBehaviour.Instance.basePalette.playersMixed;
        Assert.StartsWith(FormattableString.Invariant($"COLORS;{players.r},{players.g},{players.b};"), packet);
        Assert.Equal(3, packet.Split(';')[2].Split(',').Length);
    }

    [Fact]
    public void SessionIsLoggedAtTheStatsServerAndTheStatsLabelShowsItsHighscore()
    {
        using var server = new StatsServer(0);
        Scenes.StatsRoot = server.Root;
        BootTests.Boot();
        NewGame();
        Host.RunUntil(() => server.Requests.Any(request => request.Contains("EventType=PlayerName")), 10);

        Assert.StartsWith("/beginSession?Platform=", server.Requests[0]);
        Assert.Contains("SessionID=1&", server.Requests[1]);
        // An earlier session finished level-01 in 75 seconds, slower than this save's 90: the label shows 1:15.
        using (var client = new HttpClient())
        {
            foreach (var (type, time) in new[] { ("LevelStart", "10:00:00.000"), ("LevelFinish", "10:01:15.000") })
                client.GetStringAsync($"{server.Root}logEvent?SessionID=7&Timestamp=2024-01-01%20{time}&LevelID=level-01&EventType={type}").Wait();
        }
        SaveDataHandler.GetLevelSaveData("level-01").completionTime = 90;
        var label = LevelStatsLabel.Show("level-01", GameManager.Instance.transform, Vector3.zero);
        Host.RunUntil(() => label.bestTimeValue.text != "1:30", 10);

        Assert.Equal("1:15", label.bestTimeValue.text);
        Assert.Contains("/getHighscore?levelid=level-01", server.Requests);
    }

    [Fact]
    public void LearnedMidiNotesDropInAndSteerTheirPlayer()
    {
        BootTests.Boot();
        NewGame();
        ControlsMenu.Show();
        Host.Execute("click ControlsMenu.LearnMidi 1");
        foreach (int note in new[] { 60, 62, 64, 65 })
        {
            Host.Execute($"midi note 1 {note}");
            Host.Execute($"midi off 1 {note}");
        }

        Host.Execute("midi note 1 65");

        Assert.Equal(2, PlayerManager.Instance.PlayerCount);
        Assert.Equal(1f, Rewired.ReInput.players.GetPlayer(1).GetAxisRaw("Move Horizontal"));
        Assert.Equal(0f, Rewired.ReInput.players.GetPlayer(1).GetAxisRaw("Move Lateral"));
    }

    [Fact]
    public void MidiKnobsEditTheMidiPalette()
    {
        BootTests.Boot();
        Host.Execute("M C");
        Host.Execute("midi knob 1 3 1");
        Host.Execute("midi knob 2 0 0.5");

        var palette = PaletteBehaviour.Instance;
        Assert.Equal("MIDI", palette.A11yOverridePalette.name);
        Assert.Equal(1f, palette.A11yOverridePalette.background.baseColor.r);
        Assert.Equal(0.5f, palette.A11yOverrideInvertedPalette.ground.r);

        Host.Execute("M C");
        Assert.Null(palette.A11yOverridePalette);
    }

    [Fact]
    public void SaveKeyWritesTheGifBufferWhileTheMenuShowsProgress()
    {
        BootTests.Boot();
        Host.Wait(1);

        Host.Execute("F12");
        Assert.True(Menu<GifRecorderUI>.IsOpen);
        Host.RunUntil(() => !Menu<GifRecorderUI>.IsOpen, 10);

        Assert.Equal(Moments.RecorderState.Recording, Camera.main.GetComponent<Moments.Recorder>().State);
    }
}
