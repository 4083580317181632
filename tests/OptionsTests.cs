/*
 * Exercises the options menu, the control and volume settings and the timer with clicks, slides
 * and touches sent through Host. Settings are written to PlayerPrefs. The control test gives
 * Host.Start a temporary prefs file and starts a second session on it to check that the choices
 * are loaded again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The options menu, control and volume options, and the timer.</summary>
public class OptionsTests
{
    /// <summary>
    /// Pages are compared by local position, because opening or closing a page moves it between
    /// subMenu_openPos and subMenu_closePos.
    /// </summary>
    private static Vector2 Page(string name) => Engine.Find(name).transform.localPosition;

    [Fact]
    public void MenuOpensPagesOverTheMainPageAndClosesBackStepByStep()
    {
        Host.Start(7, null, Host.Begin);
        var menu = OptionsMenuController.optionsMenuController;
        var background = Host.Find<Image>("Options Background");
        // The options open while a drag is still held. This lets the test check that the player
        // stops and ignores later drag moves while the menu is open.
        Host.Run("down 0 228 137", "move 0 228 237", "wait 0.3", "click Options OpenOptions");
        Assert.True(menu.opened);
        Assert.True(background.enabled);
        Assert.True(Host.Find<Animator>("Options").parameters["Opened"]);
        Assert.False(Movement.movement.moving);
        Host.Run("wait 1");
        Vector2 still = Movement.movement.GetPosition();
        Host.Run("move 0 228 37", "wait 1");
        Assert.Equal(still, Movement.movement.GetPosition());

        // Each sub-page slides the main page out. CloseOptions then brings back only the main page
        // and leaves the menu open.
        foreach (var (method, page) in new[] { ("OpenAudio", "Audio Page"), ("OpenControls", "Controls Page"), ("OpenCredits", "Credits Page") })
        {
            Host.Run("click Options " + method);
            Assert.Equal(menu.subMenu_openPos, Page(page));
            Assert.Equal(menu.subMenu_closePos, Page("Main Page"));
            Host.Run("click Options CloseOptions");
            Assert.Equal(menu.subMenu_closePos, Page(page));
            Assert.Equal(menu.subMenu_openPos, Page("Main Page"));
            Assert.True(menu.opened);
        }

        // This close shuts the menu itself. The background stays on through the closing animation
        // and is off within 1.1 s.
        Host.Run("click Options CloseOptions", "wait 0.5");
        Assert.False(menu.opened);
        Assert.False(Host.Find<Animator>("Options").parameters["Opened"]);
        Assert.True(background.enabled);
        Host.Run("wait 0.6");
        Assert.False(background.enabled);

        // Restart returns to the start screen and builds a new options menu, so the static
        // instance is a different object.
        Host.Run("up 0", "click Options Restart", "wait 0.1");
        Assert.False(StartScreen.gameStarted);
        Assert.NotSame(menu, OptionsMenuController.optionsMenuController);
    }

    [Fact]
    public void ControlOptionCyclesSavesAndAppliesToTheTouchControls()
    {
        string prefs = Host.TempPrefs();
        Host.Start(7, prefs, Host.Begin);
        var touch = TouchController.touchController;
        var moveText = Host.Find<Text>("MoveLocation");
        Assert.Equal("Bottom Left", touch.ControlLocation_Movement);
        Assert.Equal("Bottom Right", touch.ControlLocation_Aiming);

        // Worked order: Left from Bottom Left gives Whole Screen, which hides the move pad, and
        // then Bottom Right. Three Rights from Bottom Right pass Whole Screen and Bottom Left and
        // reach Top Left.
        Host.Run("click MoveLocation LeftButton", "wait 0.1");
        Assert.Equal("Whole Screen", moveText.text);
        Assert.False(touch.moveUI.enabled);
        Host.Run("click MoveLocation LeftButton");
        Assert.Equal("Bottom Right", moveText.text);
        Host.Run("click MoveLocation RightButton", "click MoveLocation RightButton", "click MoveLocation RightButton", "wait 0.1");
        Assert.Equal("Top Left", moveText.text);
        Assert.Equal("Top Left", PlayerPrefs.GetString("MoveLocation"));
        Assert.Equal("Top Left", touch.ControlLocation_Movement);
        Assert.True(touch.moveUI.enabled);

        // Moving answers only in the chosen corner.
        var player = Movement.movement;
        Vector2 start = player.GetPosition();
        // A drag from the bottom-left centre (228,137) no longer moves the player. The same drag
        // from (228,343), in the top-left area, does.
        Host.Walk(100, 0, 0.5f);
        Assert.Equal(start, player.GetPosition());
        Host.Run("down 0 228 343", "move 0 328 343", "wait 0.5", "up 0", "wait 1");
        Assert.True(player.GetPosition().x > start.x + 1);

        // A swipe moves only when it is quick.
        Host.Run("click MoveType RightButton");
        Assert.Equal("Swipe", touch.ControlType_Movement);
        start = player.GetPosition();
        // The slow swipe holds still for 0.5 s before its 100-pixel move. The quick swipe moves at
        // once and carries the player up by more than one unit, in the swipe's direction.
        Host.Run("down 0 228 343", "wait 0.5", "move 0 228 443", "wait 0.5", "up 0", "wait 1");
        Assert.Equal(start, player.GetPosition());
        Host.Run("down 0 228 343", "move 0 228 443", "wait 0.5", "up 0", "wait 0.2");
        Assert.True(player.GetPosition().y > start.y + 1);

        // A new session on the same prefs file shows both choices were saved and are applied at
        // start, including the label text.
        Host.Start(7, prefs, "wait 0.1");
        Assert.Equal("Top Left", TouchController.touchController.ControlLocation_Movement);
        Assert.Equal("Swipe", TouchController.touchController.ControlType_Movement);
        Assert.Equal("Top Left", Host.Find<Text>("MoveLocation").text);
        System.IO.File.Delete(prefs);
    }

    [Fact]
    public void VolumeSlidersSetEveryEffectsOrMusicSourceToATenthOfTheirValue()
    {
        Host.Start(7, null, "wait 0.1");
        // Each UpdateAudioVolume is split by its music flag and its private source is read through
        // Get, so every source can be checked after each slide.
        var sources = Engine.FindAll<UpdateAudioVolume>().Select(u => (u.music, source: (AudioSource)u.Get("myAudioSource"))).ToList();
        var music = sources.Where(s => s.music).Select(s => s.source).ToList();
        var effects = sources.Where(s => !s.music).Select(s => s.source).ToList();
        Assert.All(effects, s => Assert.Equal(1f, s.volume));
        Assert.All(music, s => Assert.Equal(0.8f, s.volume, 3));

        // A slide of 4.6 is stored as 4, so the value is cut to a whole number, not rounded.
        // Effects then go to 4 / 10 = 0.4, and music stays unchanged.
        Host.Run("slide SoundFXVolume 4.6");
        Assert.Equal(4, PlayerPrefs.GetInt("SoundFXVolume"));
        Assert.All(effects, s => Assert.Equal(0.4f, s.volume, 3));
        Assert.All(music, s => Assert.Equal(0.8f, s.volume, 3));
        // The effects slider also plays its own preview clip.
        var preview = (AudioSource)Host.Find<OptionController>("SoundFXVolume").Get("myAudioSource");
        Assert.True(preview.isPlaying);
        Assert.Equal("preview", preview.clip.name);

        Host.Run("slide MusicVolume 3");
        Assert.All(music, s => Assert.Equal(0.3f, s.volume, 3));
        Assert.All(effects, s => Assert.Equal(0.4f, s.volume, 3));
    }

    [Fact]
    public void TimerCountsOnlyWhilePlayingWithTheOptionsClosedAndTheButtonTogglesIt()
    {
        // Only one second has passed, so the title is still showing when the timer is switched on
        // before the game starts.
        Host.Start(7, null, "wait 1");
        var timer = Host.Find<TimerController>("Timer Button");
        Host.Run("click Timer_Button RevealTimerUI", "wait 2");
        Assert.Equal("Timer On", timer.buttonText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("TimerPref"));
        Assert.False(timer.mainText.enabled);

        Host.Run("down 0 400 240", "up 0", "wait 3");
        Assert.True(timer.mainText.enabled);
        Assert.Equal("0:01", timer.mainText.text);
        // The display reads minutes and seconds. The 5 s with the options open add nothing, so it
        // reaches 0:02, and sixty seconds more make 1:02.
        Host.Run("click Options OpenOptions", "wait 5", "click Options CloseOptions", "wait 1");
        Assert.Equal("0:02", timer.mainText.text);
        Host.Run("wait 60");
        Assert.Equal("1:02", timer.mainText.text);

        Host.Run("click Timer_Button RevealTimerUI", "wait 0.1");
        Assert.Equal("Timer Off", timer.buttonText.text);
        Assert.Equal(0, PlayerPrefs.GetInt("TimerPref"));
        Assert.False(timer.mainText.enabled);
    }
}
