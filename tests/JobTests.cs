/*
 * Tests that drive the game through Host's text commands and read its state back through Host.Get
 * and the scripts' public fields. Each test builds a new Host, which loads the menu afresh. Time
 * moves only through Run: a click or key command runs one frame, and a wait runs seconds divided
 * by Host.Step frames. This makes every timing below exact, for example "wait 10.1" is 323 frames.
 * A test can read a script's fields directly between commands, because no frame runs unless Run is
 * called.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The scripts keep static state (GlobalVar, MenuButton's colliders), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/JOBS.md, through the example host, then the rules the jobs rest on.
/// Keys: P1 Alpha1-4, P2 Q W E R, P3 A S D F, P4 Z X C V.
/// </summary>
public class JobTests
{
    /// <summary>
    /// These helpers throw if the name is not in the loaded scene, because Host.Get then returns
    /// null.
    /// </summary>
    static bool Enabled(string button) { return Host.Get<BoxCollider>(button).enabled; }
    static float Alpha(string widget) { return Host.Get<UIRect>(widget).alpha; }
    static string Text(string label) { return Host.Get<UILabel>(label).text; }

    /// <summary>
    /// Each click runs one frame. The round button's frame ends by loading scene1, so the game
    /// scene is already built when this returns.
    /// </summary>
    static Host StartGame(string rounds)
    {
        Host host = new Host();
        host.Run("click btn_Play");
        host.Run("click btn_" + rounds);
        return host;
    }

    /// <summary>
    /// Waits out the listening window, then the four players pick in one frame.
    /// </summary>
    static void PlayRound(Host host, string keys)
    {
        // 10.1 seconds is 323 frames, just past ten seconds. The key command then presses all four
        // keys in a single frame.
        host.Run("wait 10.1");
        host.Run("key " + keys);
    }

    [Fact]
    public void PlayFadesToTheRoundPanelAndOpensOnlyTheRoundButtons()
    {
        Host host = new Host();
        host.Run("click btn_Play");
        Assert.True(Enabled("btn_Five") && Enabled("btn_Ten") && Enabled("btn_Fifteen"));
        Assert.False(Enabled("btn_Play") || Enabled("btn_Credits") || Enabled("btn_Quit") || Enabled("btn_Back"));
        // Only one frame has run, so the main panel's fade is partway done.
        Assert.InRange(Alpha("Main_Panel"), 0.01f, 0.99f);
        // 0.5 seconds is 16 frames, long enough for the fade to end exactly on its target.
        host.Run("wait 0.5");
        Assert.Equal(0, Alpha("Main_Panel"));
        Assert.Equal(1, Alpha("Round_Panel"));
    }

    [Fact]
    public void CreditsThenBackReturnsToTheMainPanel()
    {
        Host host = new Host();
        host.Run("click btn_Credits");
        // The Back button stays closed until the credits fade has finished.
        Assert.False(Enabled("btn_Back"));
        host.Run("wait 0.5");
        Assert.True(Enabled("btn_Back"));
        Assert.False(Enabled("btn_Play") || Enabled("btn_Credits") || Enabled("btn_Quit") || Enabled("btn_Five"));
        Assert.Equal(1, Alpha("Credits_Panel"));
        host.Run("click btn_Back");
        host.Run("wait 0.5");
        Assert.Equal(1, Alpha("Main_Panel"));
        Assert.Equal(0, Alpha("Credits_Panel"));
        Assert.True(Enabled("btn_Play") && Enabled("btn_Credits") && Enabled("btn_Quit"));
        Assert.False(Enabled("btn_Back"));
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        // Run returns false because the click set Engine.Quitting.
        Assert.False(new Host().Run("click btn_Quit"));
    }

    [Theory]
    [InlineData("Five", 5)]
    [InlineData("Ten", 10)]
    [InlineData("Fifteen", 15)]
    public void RoundCountSetsTheRoundsAndLoadsTheGame(string button, int rounds)
    {
        StartGame(button);
        Assert.Equal(rounds, GlobalVar.Instance.RoundNumber);
        Assert.Equal("scene1", Engine.LoadedLevel);
    }

    [Fact]
    public void ARoundPlaysAClipListensThenLetsThePlayersPick()
    {
        Host host = StartGame("Five");
        // 0.1 seconds is 3 frames, which lets scene1's Start and its first coroutine steps run.
        host.Run("wait 0.1");
        MusicManager music = Host.Get<MusicManager>("MusicStreamer");
        AudioSource audio = Host.Get<AudioSource>("MusicStreamer");
        Assert.True(audio.isPlaying);
        Assert.Equal(1, audio.volume);
        Assert.Contains(audio.clip, music.MusicList);
        Assert.Equal(4, music._gameMusicList.Count);
        Assert.DoesNotContain(audio.clip, music._gameMusicList);
        Assert.StartsWith("image (", Host.Get<UISprite>("Image1").spriteName);
        Assert.Equal("Listen...", Text("lbl_listen"));
        host.Run("wait 5");
        Assert.InRange(Alpha("lbl_listen"), 0.01f, 0.99f);
        host.Run("wait 5");
        Assert.Equal("Choose an image !", Text("lbl_listen"));
        Assert.Equal(1, Alpha("lbl_listen"));
        // Player1's third key and Player2's fourth key, pressed in the same frame.
        host.Run("key Alpha3 R");
        Assert.Equal(3, Host.Get<Player>("Player1").Choice);
        Assert.Equal(4, Host.Get<Player>("Player2").Choice);
        host.Run("wait 10");
        Assert.Equal("10", Text("lbl_listen"));
    }

    [Fact]
    public void ARoundEndsOnceAllFourPickedOrAfterThirtySecondsAsTheMusicFades()
    {
        Host host = StartGame("Five");
        Game game = Host.Get<Game>("Game");
        AudioSource audio = Host.Get<AudioSource>("MusicStreamer");
        host.Run("wait 10.1");
        // Three picks leave the round open. The fourth pick, alone in the next frame, advances it
        // within that frame.
        host.Run("key Alpha1 Q A");
        Assert.Equal(1, game.currentRound);
        host.Run("key Z");
        Assert.Equal(2, game.currentRound);
        // 25 seconds into the second round, the test expects the music to be half faded and the
        // round still open. At 30 seconds it expects the round to advance and the volume to return
        // to 1.
        host.Run("wait 25");
        Assert.Equal(2, game.currentRound);
        Assert.InRange(audio.volume, 0.3f, 0.7f);
        host.Run("wait 5");
        Assert.Equal(3, game.currentRound);
        Assert.Equal(1, audio.volume);
    }

    [Fact]
    public void PairsThatPickAlikeGainAffinityAndTheirLinkFades()
    {
        Host host = StartGame("Five");
        // Alpha1 and Q are both a first pick, so Players 1 and 2 match. S is a second pick and C a
        // third, so Players 3 and 4 match no one.
        PlayRound(host, "Alpha1 Q S C");
        Assert.Equal(1, GlobalVar.Instance.P1AfinityToP2);
        Assert.Equal(1, GlobalVar.Instance.P2AfinityToP1);
        Assert.Equal(0, GlobalVar.Instance.P3AfinityToP4);
        host.Run("wait 1");
        // Exact float comparisons: the test expects each match to raise the link's alpha by 0.2.
        Assert.Equal(0.2f, Alpha("LinkTopLeft"));
        PlayRound(host, "Alpha1 Q S C");
        host.Run("wait 1");
        Assert.Equal(0.4f, Alpha("LinkTopLeft"));
        foreach (string link in new[] { "LinkTopRight", "LinkBotLeft", "LinkBotRight", "LinkMidHor", "LinkMidVert" })
        {
            Assert.Equal(0, Alpha(link));
        }
    }

    [Fact]
    public void AfterTheChosenRoundsTheMusicStopsAndTheScoreboardLoads()
    {
        Host host = StartGame("Five");
        AudioSource audio = Host.Get<AudioSource>("MusicStreamer");
        for (int round = 0; round < 4; round++)
        {
            // Four rounds of five, so the game must still be running.
            PlayRound(host, "Alpha1 Q A Z");
        }
        Assert.Equal("scene1", Engine.LoadedLevel);
        Assert.True(audio.isPlaying);
        PlayRound(host, "Alpha1 Q A Z");
        Assert.Equal("scoreboard", Engine.LoadedLevel);
        Assert.False(audio.isPlaying);
    }

    [Fact]
    public void TheScoreboardRanksFriendsAndEnemiesWithTheirOwnPercentages()
    {
        Host host = StartGame("Five");
        // P1 and P2 match 5 times, P3 and P4 twice, P1 and P3 once, P2 and P3 once, P4 never with P1 or P2.
        foreach (string keys in new[] { "Alpha1 Q A X", "Alpha1 Q S X", "Alpha1 Q S X", "Alpha1 Q S C", "Alpha1 Q S C" })
        {
            PlayRound(host, keys);
        }
        // Five seconds into the scoreboard, the test expects the top percentage to be partway
        // through its count.
        host.Run("wait 5");
        int counting = int.Parse(Text("lbl_percent_friends_top").TrimEnd('%'));
        Assert.InRange(counting, 1, 99);
        host.Run("wait 5.1");
        string[,] rows = {
            { "friends_tl", "friends_tr", "friends_top", "P1", "P2", "100%" },
            { "friends_ml", "friends_mr", "friends_mid", "P3", "P4", "40%" },
            { "friends_bl", "friends_br", "friends_bot", "P2", "P3", "20%" },
            { "ennemies_tl", "ennemies_tr", "ennemies_top", "P1", "P4", "0%" },
            { "ennemies_ml", "ennemies_mr", "ennemies_mid", "P2", "P4", "0%" },
            { "ennemies_bl", "ennemies_br", "ennemies_bot", "P1", "P3", "20%" } };
        for (int row = 0; row < 6; row++)
        {
            Assert.Equal(rows[row, 3], Text("lbl_px_" + rows[row, 0]));
            Assert.Equal(rows[row, 4], Text("lbl_px_" + rows[row, 1]));
            Assert.Equal(rows[row, 5], Text("lbl_percent_" + rows[row, 2]));
        }
    }

    [Fact]
    public void AClickOnAButtonWhoseColliderIsDisabledDoesNothing()
    {
        Host host = new Host();
        int rounds = GlobalVar.Instance.RoundNumber;
        // Both buttons are disabled at start, so each click only runs a frame.
        host.Run("click btn_Back");
        host.Run("click btn_Ten");
        Assert.Equal("menu", Engine.LoadedLevel);
        Assert.Equal(rounds, GlobalVar.Instance.RoundNumber);
        Assert.Equal(1, Alpha("Main_Panel"));
        Assert.True(Enabled("btn_Play"));
    }

    [Fact]
    public void KeysDuringTheListeningWindowAreIgnoredAndOnlyTheFirstKeyCounts()
    {
        Host host = StartGame("Five");
        Player player = Host.Get<Player>("Player1");
        // 9.9 seconds is 317 frames, still inside the window. The extra 0.2 seconds (6 frames)
        // brings the total to 323 frames, past it.
        host.Run("wait 9.9");
        host.Run("key Alpha1");
        Assert.False(player.HasPlayed);
        host.Run("wait 0.2");
        host.Run("key Alpha2");
        host.Run("key Alpha3");
        // The test expects the Alpha2 pick to stand and the later Alpha3 to be ignored.
        Assert.Equal(2, player.Choice);
    }

    [Fact]
    public void EveryPictureOfAGameIsDifferent()
    {
        Host host = StartGame("Fifteen");
        HashSet<string> seen = new HashSet<string>();
        for (int round = 0; round < 15; round++)
        {
            host.Run("wait 10.1");
            for (int image = 1; image <= 4; image++)
            {
                // HashSet.Add returns false on a repeated name, so any picture shown twice in the
                // game fails here.
                Assert.True(seen.Add(Host.Get<UISprite>("Image" + image).spriteName));
            }
            host.Run("key Alpha1 Q A Z");
        }
        Assert.Equal("scoreboard", Engine.LoadedLevel);
    }
}
