/*
 * Tests the startup and save cycle: each test may seed a save with WriteSave, then calls StartGame
 * and checks static game state. Some send a pause and read back the file it writes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartAndSaveTests : GameTest
{
    [Fact]
    public void StartLogsInReportsGameReadyStartsAdsAndSavesOnPause()
    {
        StartGame();
        // Ad setup finishes over later frames, so frames run until it reports initialized before
        // anything is checked.
        RunFramesUntil(() => VeltaliaAdSystem.Initialized);

        Assert.True(PlayFabClientPlugin.IsLoggedIn);
        Assert.Contains(SwrveLog, l => l.StartsWith("NamedEvent VVO2.MAINMENU.GAME_READY"));
        Assert.Equal(new[] { "ADN001" }, VeltaliaAdSystem.Networks.Select(n => n.id));
        Assert.Equal(new[] { "CMP001", "CMP002" }, VeltaliaAdSystem.Campaigns.Select(c => c.id));
        Assert.Equal(PlayFabClientPlugin.PFID, VeltaliaAdSystem.UserId);

        EngineHost.SendPause(true);
        Assert.Equal("1", SavedFile()["sessions"]);
        Assert.Equal("{}", File.ReadAllText(Path.Combine(DataPath, "data/data2.gm3s")).Trim('\uFEFF'));
    }

    [Fact]
    public void LoadHandsOnTheSaveAndTheBalances()
    {
        WriteSave(new Dictionary<string, string> { { "sessions", "4" }, { "launches", "4" } }, new Dictionary<string, int> { { "LS", 30 } });
        StartGame();

        // The seed held 4 sessions and 4 launches; a start adds one to each, giving 5.
        Assert.Equal(5, GameSave.Sessions);
        Assert.Equal(5, GameSave.GameLaunch);
        Assert.Equal(30, GameSave.GetCurrency("LS"));
    }

    [Fact]
    public void UnreadableSaveStartsFresh()
    {
        WriteSave("not json {");
        StartGame();

        // Unparseable JSON is handled like no save: the count starts at 1 and no scene load is
        // left active.
        Assert.Equal(1, GameSave.Sessions);
        Assert.False(SceneLoadControl.IsActive());
    }

    [Fact]
    public void PauseMergesChangedValuesAndASecondStartReadsThemBack()
    {
        WriteSave(new Dictionary<string, string> { { "isTester", "True" } });
        StartGame();
        EngineHost.SendPause(true);

        // The written file keeps the seeded isTester value and adds the values the session
        // changed, such as launches at "1".
        Dictionary<string, string> saved = SavedFile();
        Assert.Equal("True", saved["isTester"]);
        Assert.Equal("1", saved["launches"]);

        // Clear resets the host so the second start reads the file the pause wrote, taking
        // sessions from 1 to 2.
        EngineHost.Clear();
        StartGame();
        Assert.Equal(2, GameSave.Sessions);
        Assert.True(GameSave.UserIsTester);
    }
}
