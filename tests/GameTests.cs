/*
 * Drives the example host in the same process, one scene at a time. The constructor resets saved
 * prefs and the scripts' statics, opens the menu through Game.Start and empties the Said log. Each
 * test then feeds Game.Run the same commands the console takes, and checks object activity,
 * component state, statics, prefs and the lines in Engine.Said.
 */
using System.Linq;
using CoverShooter;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The scripts keep their state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the example's scenes and commands.</summary>
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts from a fresh menu.
    /// </summary>
    public GameTests()
    {
        // Cleared before Start, so the menu's first frame reads no saved level or tutorial state.
        Engine.Prefs.Clear();
        Mainmenu.soundStatus = Mainmenu.musicStatus = true;
        MobileController.isShooting = false;
        Game.Start();
        // Cleared after Start, so the startup "scene 0" line never appears in a test's assertions.
        Engine.Said.Clear();
    }

    static void Play(params string[] commands)
    {
        foreach (var command in commands) Game.Run(command);
    }

    static GameObject Find(string name) => Engine.Find(name);

    /// <summary>
    /// Reads the object's own active flag, not its parents'. A panel counts as shown even if a
    /// parent is inactive.
    /// </summary>
    static bool Shown(string name) => Engine.Find(name).activeSelf;

    /// <summary>
    /// Order is (main, level select, exit). (false, true, false) means only level select is
    /// showing.
    /// </summary>
    static (bool, bool, bool) Panels() => (Shown("MainmenuPanel"), Shown("LevelSelectPanel"), Shown("ExitPanel"));

    [Fact]
    public void MenuButtonsSwitchPanels()
    {
        Play("call Mainmenu.LoadLevelSelection");
        Assert.Equal((false, true, false), Panels());
        // The tap plays the ButtonTap clip. No other sound or music line is said.
        Assert.Equal(new[] { "sound ButtonTap" }, Engine.Said);
        Play("call Mainmenu.ExitGame");
        Assert.Equal((false, false, true), Panels());
        Play("call Mainmenu.LoadMainmenu");
        Assert.Equal((true, false, false), Panels());
        Play("call Mainmenu.characterSelectionPanel");
        // The character-selection button hides all three menu panels.
        Assert.Equal((false, false, false), Panels());
    }

    [Fact]
    public void ChoosingALevelLoadsTheTutorialUntilItIsCompleted()
    {
        Play("call Mainmenu.SelectLevel 3");
        Assert.Equal(9, Engine.Scene);
        Play("call PauseGame.LoadMainmenu");
        Engine.Prefs["isTutorialCompleted"] = 1;
        // With isTutorialCompleted at 0, SelectLevel 3 goes to scene 9. Set to 1, it goes to 3.
        // Mainmenu.Tutorial goes to 9 either way, and TestLevels.LoadLevel 5 goes straight to 5,
        // giving the seven scene lines below.
        Play("call Mainmenu.SelectLevel 3", "call PauseGame.LoadMainmenu", "call Mainmenu.Tutorial", "call PauseGame.LoadMainmenu", "call TestLevels.LoadLevel 5");
        Assert.Equal(new[] { "scene 9", "scene 0", "scene 3", "scene 0", "scene 9", "scene 0", "scene 5" }, Engine.Said.Where(s => s.StartsWith("scene")));
    }

    [Fact]
    public void SoundOffSilencesEverySoundAndTheIconsFollowOnReload()
    {
        Play("call Mainmenu.Sound");
        Assert.False(Mainmenu.soundStatus);
        Assert.Equal((false, true), (Shown("SoundOn"), Shown("SoundOff")));
        // With sound off, nothing in the menu, the level, the complete panel or the pause plays a
        // "sound" line. Reloading the menu keeps the icons at off.
        Play("call Mainmenu.LoadLevelSelection", "call Mainmenu.Music", "call TestLevels.LoadLevel 2",
            "call LevelCompletion.ActivateLevelCompletePanel", "call PauseGame.PauseButton", "call PauseGame.LoadMainmenu");
        Assert.DoesNotContain(Engine.Said, s => s.StartsWith("sound"));
        Assert.Equal((false, true), (Shown("SoundOn"), Shown("SoundOff")));
        Play("call Mainmenu.Sound");
        Assert.Equal("sound On", Engine.Said.Last());
        Assert.Equal((true, false), (Shown("SoundOn"), Shown("SoundOff")));
    }

    [Fact]
    public void MusicToggleStopsAndPlaysTheBackgroundMusic()
    {
        Play("call Mainmenu.Music");
        // The toggle first plays its Off clip and then stops the music.
        Assert.Equal(new[] { "sound Off", "music off" }, Engine.Said);
        // Reloading the menu starts BGMusic again, which reads musicStatus and stops rather than
        // plays.
        Play("call TestLevels.LoadLevel 0");
        Assert.Equal("music off", Engine.Said.Last());
        Assert.Equal((false, true), (Shown("MusicOn"), Shown("MusicOff")));
        Play("call Mainmenu.Music");
        Assert.Equal(new[] { "sound On", "music on" }, Engine.Said.TakeLast(2));
        Assert.Equal((true, false), (Shown("MusicOn"), Shown("MusicOff")));
    }

    [Fact]
    public void LevelButtonsUpToLevelStateAreUnlockedWhenTheMenuStarts()
    {
        Engine.Prefs["LevelState"] = 3;
        Play("call TestLevels.LoadLevel 0");
        // LevelState 3 unlocks buttons 1 to 4, one more than the saved value. The other four stay
        // not interactable.
        Assert.Equal(new[] { true, true, true, true, false, false, false, false },
            Enumerable.Range(1, 8).Select(i => Find("Level" + i).GetComponent<Button>().interactable));
    }

    [Fact]
    public void UnlockNextLevelKeepsTheHighestFinishedLevelBelowEight()
    {
        Play("call TestLevels.LoadLevel 5", "call LevelCompletion.UnlockNextLevel");
        Assert.Equal(5, PlayerPrefs.GetInt("LevelState"));
        // Finishing level 1 after level 5 doesn't lower the saved 5.
        Play("call PauseGame.LoadLevel1", "call LevelCompletion.UnlockNextLevel");
        Assert.Equal(5, PlayerPrefs.GetInt("LevelState"));
        // Finishing level 8 doesn't raise it either, so LevelState stays 5.
        Play("call PauseGame.LoadMainmenu", "call TestLevels.LoadLevel 8", "call LevelCompletion.UnlockNextLevel");
        Assert.Equal(5, PlayerPrefs.GetInt("LevelState"));
    }

    [Fact]
    public void LevelCompleteShowsThePanelAfterTheSoundAndSavesProgress()
    {
        // Two taps on one cover run the player into it. Wait 2 gives time to arrive, which shows
        // the control canvas.
        Play("call TestLevels.LoadLevel 2", "tap Cover1", "tap Cover1", "wait 2");
        Assert.True(Shown("ControlCanvas"));
        Play("call LevelCompletion.ActivateLevelCompletePanel");
        Assert.Equal("sound LevelComplete", Engine.Said.Last());
        Assert.Equal(2, PlayerPrefs.GetInt("LevelState"));
        // The sound plays at once, but the panel appears only after more than 2.7 s and by 2.8 s
        // of frames.
        Play("wait 2.7");
        Assert.False(Shown("CompletePanel"));
        Play("wait 0.1");
        Assert.Equal((true, false), (Shown("CompletePanel"), Shown("ControlCanvas")));
        Play("call LevelCompletion.LoadNextLevel");
        Assert.Equal(3, Engine.Scene);
    }

    [Fact]
    public void LoadNextLevelGoesToTheMenuAfterLevelEightAndRepeatsTheTutorial()
    {
        // After level 8 the next level is the menu, and from the tutorial (scene 9) it is the
        // tutorial again.
        Play("call TestLevels.LoadLevel 8", "call LevelCompletion.LoadNextLevel");
        Assert.Equal(0, Engine.Scene);
        Play("call Mainmenu.Tutorial", "call LevelCompletion.LoadNextLevel");
        Assert.Equal(new[] { "scene 8", "scene 0", "scene 9", "scene 9" }, Engine.Said.Where(s => s.StartsWith("scene")));
    }

    [Fact]
    public void PauseFreezesThePlayerAndTheEnemiesLeft()
    {
        // Enemy1 is destroyed before the pause, so the pause must pass over it while still
        // freezing Enemy2.
        Play("call TestLevels.LoadLevel 1", "destroy Enemy1", "call PauseGame.PauseButton");
        var player = Find("Player");
        Assert.Equal((0f, 0f, 0f), (player.GetComponent<Animator>().speed, Find("Enemy2").GetComponent<Animator>().speed, player.GetComponent<NavMeshAgent>().speed));
        Assert.Equal((false, true), (Shown("ControlCanvas"), Shown("PauseCanvas")));
        Play("call PauseGame.ResumeButton");
        // Resume restores animator speed 1 and agent speed 3.5, the stub defaults.
        Assert.Equal((1f, 1f, 3.5f), (player.GetComponent<Animator>().speed, Find("Enemy2").GetComponent<Animator>().speed, player.GetComponent<NavMeshAgent>().speed));
        Assert.Equal((true, false), (Shown("ControlCanvas"), Shown("PauseCanvas")));
    }

    [Fact]
    public void PauseMenuButtonsLoadTheirScenes()
    {
        // Restart reloads the same scene, so scene 4 is said twice.
        Play("call TestLevels.LoadLevel 4", "call PauseGame.Restart", "call PauseGame.LoadLevel1", "call PauseGame.LoadMainmenu");
        Assert.Equal(new[] { "scene 4", "scene 4", "scene 1", "scene 0" }, Engine.Said.Where(s => s.StartsWith("scene")));
    }

    [Fact]
    public void EscapeShowsTheExitPromptAndNoBringsTheMenuBack()
    {
        Play("key Escape");
        Assert.Equal((false, false, true), Panels());
        // Escape pauses time, so later frames run with deltaTime 0 until NoFunction sets it back
        // to 1.
        Assert.Equal(0, Time.timeScale);
        Play("call exitGame.NoFunction");
        Assert.Equal((true, false, false), Panels());
        Assert.Equal(1, Time.timeScale);
        Play("call exitGame.YesFunction");
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void ExitPromptFromLevelSelectReturnsToLevelSelect()
    {
        Play("call Mainmenu.LoadLevelSelection", "call exitGame.ExitPanel");
        Assert.Equal((false, false, true), Panels());
        Assert.Equal(0, Time.timeScale);
        Play("call exitGame.NoFunction");
        // No returns to the panel that was open before the prompt, here level select rather than
        // the main menu.
        Assert.Equal((false, true, false), Panels());
    }

    [Fact]
    public void DoubleTapOnACoverRunsThePlayerIntoCover()
    {
        Play("call TestLevels.LoadLevel 1", "tap Cover1", "tap Cover1", "wait 2");
        // The player ends on the cover's first child, (3, 0, 4.6) for Cover1, not on the cover
        // itself.
        Assert.Equal(Find("Cover1Spot").transform.position, Find("Player").transform.position);
        Assert.True(MovementList.inCover);
        // The cover the player is in loses its "Cover" tag.
        Assert.Equal("Untagged", Find("Cover1").tag);
        Assert.True(Shown("ControlCanvas"));
        Assert.Equal("Pistol", Find("Player").GetComponent<CharacterMotor>().Gun.name);
        // In cover, not aiming and shooting: the move to the next cover keeps the slow speed.
        Play("set MovementList.isAiming false", "set MobileController.isShooting true", "tap Cover2", "tap Cover2", "wait 0.5");
        // Moving on while in cover, not aiming and shooting, uses the slow speed 1.5 instead of
        // the agent's 3.5.
        Assert.Equal(1.5f, Find("Player").GetComponent<NavMeshAgent>().speed);
    }

    [Theory]
    [InlineData("tap Cover1;wait 4")]
    [InlineData("tap Enemy1;tap Enemy1")]
    [InlineData("call PauseGame.PauseButton;tap Cover1;tap Cover1")]
    public void OtherTapsMoveNobody(string commands)
    {
        Play("call TestLevels.LoadLevel 1");
        Play(commands.Split(';'));
        Play("wait 2");
        Assert.Equal(new Vector3(0, 0, 0), Find("Player").transform.position);
        Assert.False(MovementList.inCover);
    }

    [Fact]
    public void ChangeWeaponAlternatesPistolAndRifleAndVaultAnimates()
    {
        Play("call TestLevels.LoadLevel 1", "call MovementList.ChangeWeapon");
        var motor = Find("Player").GetComponent<CharacterMotor>();
        Assert.Equal("Rifle", motor.Gun.name);
        Play("call MovementList.ChangeWeapon");
        Assert.Equal("Pistol", motor.Gun.name);
        Play("call MovementList.Vault");
        Assert.True(Find("Player").GetComponent<Animator>().GetBool("IsVault"));
    }

    [Fact]
    public void ChangeWeaponWithoutCharacterMotorChangesNothing()
    {
        // Loaded directly, without Run, so no frame has run yet and no behaviour has had Start.
        SceneManager.LoadScene(1);
        Object.Destroy(Find("Player").GetComponent<CharacterMotor>());
        Play("call MovementList.ChangeWeapon");
        // With its CharacterMotor gone, ChangeWeapon leaves the camera's RotateWhenUnlocked at
        // false.
        Assert.False(Find("Main Camera").GetComponent<ThirdPersonCamera>().RotateWhenUnlocked);
    }

    [Fact]
    public void TutorialRunsFromStartToTheCompletePanel()
    {
        // Each stage sets the flag or taps the cover that the tutorial waits on, then waits for
        // the step number to advance.
        Play("call Mainmenu.Tutorial", "call Tutorial.StartTutorial", "wait 1", "tap Cover0", "tap Cover0", "wait 3");
        Assert.Equal(1, Tutorial.tutorialStepNo);
        Play("call Tutorial.ProceedTutorial", "set Tutorial.isShootButtonPressed true", "wait 2");
        Assert.Equal(3, Tutorial.tutorialStepNo);
        Play("set Tutorial.isAimingDone true", "call Tutorial.ProceedTutorial", "wait 1");
        Assert.Equal(4, Tutorial.tutorialStepNo);
        Play("tap Cover1", "tap Cover1", "wait 4");
        Assert.Equal(6, Tutorial.tutorialStepNo);
        Play("call MovementList.ChangeWeapon", "wait 2");
        Assert.Equal(7, Tutorial.tutorialStepNo);
        Assert.True(Shown("Enemy"));
        // Destroying the enemy and setting the dead flag together let the last step save
        // isTutorialCompleted = 1 and show the complete panel.
        Play("destroy Enemy", "set Tutorial.isEnemyDead true", "wait 6");
        Assert.Equal(1, PlayerPrefs.GetInt("isTutorialCompleted"));
        Assert.True(Shown("CompletePanel"));
    }

    [Fact]
    public void DestroyerRemovesBulletsOnly()
    {
        // Each move puts an object on the destroyer at (10, 0), so it overlaps in the next frame.
        // Only the object tagged Bullet is removed.
        Play("call TestLevels.LoadLevel 1", "move Bullet Destroyer", "move Player Destroyer");
        Assert.Null(Find("Bullet"));
        Assert.NotNull(Find("Player"));
    }

    [Fact]
    public void TotalEnemiesCopiesItsCountWhenTheSceneStarts()
    {
        // Reset to 0 first, so the 2 read afterward can only come from totalEnemies when the level
        // starts.
        TotalEnemies.currentEnemies = 0;
        Play("call TestLevels.LoadLevel 1");
        Assert.Equal(2, TotalEnemies.currentEnemies);
    }

    [Fact]
    public void StoreLinksOpenTheirUrls()
    {
        Play("call Mainmenu.rateIt", "call Mainmenu.MoreGames");
        // Each link first plays ButtonTap and then opens its URL, in that order.
        Assert.Equal(new[] { "sound ButtonTap", "open url ", "sound ButtonTap",
            "open url https://play.google.com/store/apps/developer?id=Example%20Studio&hl=en" }, Engine.Said);
    }
}
