/*
 * Drives the example host end to end: each test starts a scene through Game.Boot, often with a
 * one-row map from the local Boot helper, sends typed commands through Game.Run or single frames
 * through Engine.Frame, and asserts on the printed row, the moves text, the active scene, prefs,
 * stored achievements and sound flags. Game.Run settles after each command, while raw Engine.Frame
 * calls can stop partway through a wait so its timing can be checked. The tests share static game
 * and engine state, so they run one at a time and each begins with a Boot that resets it.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the example's own scenes and drives them with typed keys and button names.</summary>
public class GameTests
{
    /// <summary>
    /// Looked up by tag on each use, so after a reload it is the new scene's player.
    /// </summary>
    static playerController Player => GameObject.FindGameObjectWithTag("Player").GetComponent<playerController>();
    static AudioSource Sound(string tag) => GameObject.FindGameObjectWithTag(tag).GetComponent<AudioSource>();
    static string Scene => SceneManager.GetActiveScene().name;
    static string Moves => Game.ui.vidaText.text;

    /// <summary>A one-row map between two walls, in the given scene.</summary>
    static void Boot(string row, int moves = 5, string scene = "level1")
    {
        string wall = new string('#', row.Length);
        Game.Boot(scene, $"{moves}\n{wall}\n{row}\n{wall}");
    }

    static string Row() => Game.Show().Split('\n')[1].Trim();

    [Fact]
    public void WalkSpendsOneMoveAndAWallCostsNothing()
    {
        Boot("#P  #");
        Game.Run("d");
        Assert.Equal(("#.P.#", "4"), (Row(), Moves));
        // From "#.P.#", right moves onto the last free tile and d then hits the wall, so 4 moves
        // left becomes 3, not 2.
        Game.Run("right d");
        Assert.Equal(("#..P#", "3"), (Row(), Moves));
    }

    [Fact]
    public void CrateMovesWithThePlayerAndABlockedOneStopsBoth()
    {
        Boot("#PB  #");
        Game.Run("d");
        Assert.Equal(("#.PB.#", "4"), (Row(), Moves));
        Boot("#PB#");
        Game.Run("d");
        Assert.Equal(("#PB#", "5"), (Row(), Moves));
    }

    [Fact]
    public void BlockedDestructibleCrateHidesAtOnceAndIsGoneOneSecondLater()
    {
        Boot("#PX #");
        // From "#PX #" the first d pushes the crate into the last free tile; the next push is
        // blocked by the wall.
        Game.Run("d");
        Assert.Equal("#.PX#", Row());
        // A raw frame skips Settle, so the crate's one-second wait has begun and not yet ended.
        Engine.Frame(Game.Step, KeyCode.D);
        GameObject crate = GameObject.FindGameObjectWithTag("box_destroy");
        Assert.Equal(("#.P.#", "4"), (Row(), Moves));
        Assert.False(crate.GetComponent<BoxCollider2D>().enabled);
        Assert.True(crate.GetComponent<AudioSource>().isPlaying);
        // The press frame set time T and the wait ends at T + 1: after 0.75 the crate still
        // exists, and the next 0.25 reaches T + 1 and destroys it.
        Engine.Frame(0.75f);
        // Assert on an Object uses its bool conversion, which is false once destroyed.
        Assert.True(crate);
        Engine.Frame(0.25f);
        Assert.False(crate);
    }

    [Fact]
    public void KeyOpensTheDoorAndTooFewKeysBlock()
    {
        Boot("#PkD #");
        Game.Run("d d d");
        // Three moves spend 3 of 5; the door tile shows the player's UnlockSprite, "d".
        Assert.Equal(("#..dP#", "2"), (Row(), Moves));
        Assert.True(Sound("porta").isPlaying);
        Boot("#PD#");
        Game.Run("d");
        Assert.Equal(("#PD#", "5"), (Row(), Moves));
    }

    [Fact]
    public void InactiveHoleCostsTwoAndTheFallPlaysItsSound()
    {
        Boot("#PO #");
        Game.Run("d");
        // Stepping into an inactive hole drops the budget from 5 to 3.
        Assert.Equal(("#.@.#", "3"), (Row(), Moves));
        Assert.True(Sound("buraco").isPlaying);
        Game.Run("d");
        Assert.Equal(("#.oP#", "2"), (Row(), Moves));
    }

    [Fact]
    public void ActiveHoleCostsOneAndLeavingWhileActiveGivesOneBack()
    {
        Boot("#P O #", 9);
        Game.Run("d");
        Assert.Equal(("#.PO.#", "8"), (Row(), Moves));
        Game.Run("d");
        Assert.Equal(("#..p.#", "7"), (Row(), Moves));
        Game.Run("d");
        Assert.Equal(("#..OP#", "6"), (Row(), Moves));
    }

    [Fact]
    public void SelfFlippingHoleFlipsOnEveryMoveUnlessNotMudaState()
    {
        Boot("#P  V#");
        Game.Run("d");
        Assert.Equal("#.P.V#", Row());
        Game.Run("d d");
        Assert.Equal("#...@#", Row());
        Assert.True(Sound("buraco_v2").isPlaying);
        Boot("#P  V#");
        // Set before any command, so the very first move already leaves the hole unflipped.
        Player.notMudaState = true;
        Game.Run("d");
        Assert.Equal("#.P.v#", Row());
    }

    [Fact]
    public void AtZeroMovesInputStopsAndTheLevelReloads()
    {
        Boot("#P  #", 1);
        // With a budget of 1 the first press moves to x = 2 and the second is ignored; without
        // Settle the reload has not happened yet.
        Engine.Frame(Game.Step, KeyCode.D);
        Engine.Frame(Game.Step, KeyCode.D);
        Assert.Equal(2, Player.transform.position.x);
        Game.Settle();
        // After the reload the player is back at the start with the budget restored.
        Assert.Equal(("#P..#", "1"), (Row(), Moves));
    }

    [Fact]
    public void PortalLoadsTheNextLevelAndGrantsItsAchievement()
    {
        Boot("#P*#");
        Engine.Frame(Game.Step, KeyCode.D);
        Assert.Equal(2, PlayerPrefs.GetInt("LevelComplets"));
        Assert.Contains("Start-achv", SteamUserStats.Stored);
        Assert.True(Sound("portalLevel").isPlaying);
        Assert.True(Game.master.ParticleFinish.isPlaying);
        Game.Settle();
        Assert.Equal("level2", Scene);
    }

    [Fact]
    public void MenuPlayLoadsLevelCompletsFirstThenTheLastLevelVisited()
    {
        Game.Boot("menu");
        // Set after Boot, since Boot clears prefs.
        PlayerPrefs.SetInt("LevelComplets", 2);
        Assert.Equal("menu", Scene);
        Game.Run("play");
        Assert.Equal("level2", Scene);
        // back loads level1, menu returns, and play now goes to the last level visited, level1,
        // stored as levelAtual 1.
        Game.Run("back menu play");
        Assert.Equal(("level1", 1), (Scene, PlayerPrefs.GetInt("levelAtual")));
    }

    [Fact]
    public void NextLevelButtonShowsOnlyBelowLevelComplets()
    {
        Game.Boot("level1");
        Assert.False(Game.master.nextLevelButton.activeSelf);
        PlayerPrefs.SetInt("LevelComplets", 2);
        // Settle runs frames after the pref change so the next button can be shown before next is
        // pressed.
        Game.Settle();
        Game.Run("next");
        Assert.Equal("level2", Scene);
        Assert.False(Game.master.nextLevelButton.activeSelf);
    }

    [Fact]
    public void HudShowsMovesAndLevelUnlessLevel30()
    {
        Game.Boot("level2");
        Assert.Equal(("8", "2"), (Moves, Game.ui.LevelText.text));
        // Setting level30 with a text of 30 checks that a later frame leaves LevelText as it is.
        Game.ui.level30 = true;
        Game.ui.LevelText.text = "30";
        Game.Run("d");
        Assert.Equal(("7", "30"), (Moves, Game.ui.LevelText.text));
    }

    [Fact]
    public void KeysAndButtonsReloadNavigatePauseAndQuit()
    {
        Game.Boot("level2");
        Game.Run("pause");
        Assert.True(Game.panel.activeSelf);
        Assert.True(Game.ui.audioUI.isPlaying);
        // A second pause closes the panel, and d on the same line still moves, 8 to 7.
        Game.Run("pause d");
        Assert.Equal((false, "7"), (Game.panel.activeSelf, Moves));
        // F5 reloads the level, bringing the moves back to 8.
        Game.Run("f5");
        Assert.Equal(("8", 1), (Moves, PlayerPrefs.GetInt("AudioBackGround")));
        Game.Run("d restart");
        Assert.Equal(("level2", "8"), (Scene, Moves));
        Game.Run("back");
        Assert.Equal("level1", Scene);
        Game.Run("menu");
        Assert.Equal("menu", Scene);
        Game.Run("esc");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void SoundButtonTurnsEverySoundOffThenOn()
    {
        Boot("#PDOVX#");
        // The order matches the volumes checked at the end, so each source must get back its own
        // level.
        string[] tags = { "porta", "buraco", "buraco_v2", "box_destroy", "gameMusic" };
        Game.Run("sound");
        Assert.Equal("Desligado", PlayerPrefs.GetString("StateMusic"));
        Assert.All(tags, tag => Assert.Equal(0, Sound(tag).volume));
        Assert.Equal(0.5f, Game.sound.botao.image.color.a);
        // Cleared so the pause click shows whether anything plays while sound is off.
        Game.ui.audioUI.isPlaying = false;
        Game.Run("pause");
        Assert.False(Game.ui.audioUI.isPlaying);
        Assert.False(Player.audioMovement.enabled);
        Game.Run("sound");
        Assert.Equal(new[] { 0.07f, 0.364f, 0.397f, 0.094f, 0.6f }, tags.Select(tag => Sound(tag).volume));
        Assert.True(Game.ui.audioUI.enabled);
        Assert.Equal(255, Game.sound.botao.image.color.a);
    }

    [Fact]
    public void TransitionTriggersStartThenLoadsAfterTransitionTime()
    {
        Game.Boot("level1");
        Animator animator = Game.master.transition.loadObject.GetComponent<Animator>();
        Game.ui.NextLevel();
        // transitionTime 1 is four frames of 0.25: after 0.75 the animator has its start trigger
        // but the scene is unchanged.
        Engine.Frame(0.75f);
        Assert.Equal(("start", "level1"), (animator.trigger, Scene));
        Engine.Frame(0.25f);
        Assert.Equal("level2", Scene);
    }

    [Fact]
    public void MusicAndAchievementManagerAreSpawnedOnceAndSurviveReloads()
    {
        Game.Boot("level1");
        GameObject music = GameObject.FindGameObjectWithTag("gameMusic");
        Assert.True(music.GetComponent<AudioSource>().isPlaying);
        // restart and menu each reload, and the music object must survive both with no second copy
        // appearing.
        Game.Run("restart menu");
        Assert.Same(music, GameObject.FindGameObjectWithTag("gameMusic"));
        Assert.Single(GameObject.FindGameObjectsWithTag("gameMusic"));
        Assert.Single(GameObject.FindGameObjectsWithTag("manager_achv"));
        Assert.True(SteamManager.Initialized);
    }
}
