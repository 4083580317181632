/*
 * Plays the opening of the game through Host: the score bar's layout and the end it triggers, the
 * title and tutorial, walking with a drag, and picking up and throwing items. Most tests start
 * with Host.Begin, so the game is running before the checks.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The score bar, the start, walking, picking up and throwing.</summary>
public class PlayTests
{
    [Fact]
    public void ScoreBarSizesSegmentsByShareAndEndsTheGameOnceEveryShapeIsComplete()
    {
        // Seed 7 gives one square, three circles and two triangles.
        Host.Start(7, null, "wait 0.1");
        // The bar is 600 wide less 10, shared by each shape's part of the six items. That gives
        // square 1/6, circle 3/6 = 1/2 and triangle 2/6 = 1/3, laid end to end from left to right.
        float usable = 600 - 10;
        Assert.Equal(usable / 6, Host.Rect("Score Square").sizeDelta.x, 2);
        Assert.Equal(usable / 2, Host.Rect("Score Circle").sizeDelta.x, 2);
        Assert.Equal(usable / 3, Host.Rect("Score Triangle").sizeDelta.x, 2);
        Assert.Equal(Host.Rect("Score Square").localPosition.x + usable / 6, Host.Rect("Score Circle").localPosition.x, 2);
        Assert.Equal(Host.Rect("Score Circle").localPosition.x + usable / 2, Host.Rect("Score Triangle").localPosition.x, 2);

        // The handler is removed before the asserts, so it can only see an end raised during the
        // CompileRankings calls themselves.
        bool raised = false;
        EndGame.GameEnded onEnd = () => raised = true;
        EndGame.gameEnded += onEnd;
        // Two of the three circles fill two thirds of the circle segment: 295 * 2 / 3 ≈ 196.67.
        ItemTypes.itemTypes.CompileRankings(new Dictionary<string, int> { { "Square", 1 }, { "Circle", 2 }, { "Triangle", 2 } });
        Assert.Equal(usable / 2 * 2 / 3, Host.Rect("Score Fill Circle").sizeDelta.x, 2);
        Assert.False(EndGame.endGame.ending);
        // Every count now equals the seed's totals (1, 3, 2), so each shape is complete and the
        // game ends.
        ItemTypes.itemTypes.CompileRankings(new Dictionary<string, int> { { "Square", 1 }, { "Circle", 3 }, { "Triangle", 2 } });
        EndGame.gameEnded -= onEnd;
        Assert.True(EndGame.endGame.ending);
        Assert.True(raised);
    }

    [Fact]
    public void TitleThenTapStartsTheGameAndTheTutorialShowsOnTheFirstLaunchOnly()
    {
        string prefs = Host.TempPrefs();
        Host.Start(7, prefs, "wait 1");
        var music = Host.Find<AudioSource>("Music");
        Assert.Equal("title music", music.clip.name);
        Assert.False(Host.Find<Text>("Instructions").enabled);

        // The title clip ends with the instructions and a game track that starts at its beginning
        // and ramps its volume up.
        Host.Run("wait 2.01");
        Assert.True(Host.Find<Text>("Instructions").enabled);
        Assert.StartsWith("track", music.clip.name);
        Assert.True(music.time < 0.1f);
        Assert.True(music.volume < 0.8f);
        Host.Run("wait 1");
        Assert.Equal(0.8f, music.volume, 3);

        Host.Run("down 0 400 240", "up 0", "wait 1.5");
        Assert.True(StartScreen.gameStarted);
        Assert.False(Engine.Find("Start Text").activeSelf);
        Assert.False(Host.Find<Image>("Start Image").enabled);
        Assert.True(Engine.Find("Score UI").activeSelf);
        Assert.True(Engine.Find("Thumb").activeInHierarchy);

        // A second session on the same prefs file already counts the tutorial as seen, so no thumb
        // shows.
        Host.Start(7, prefs, Host.Begin);
        Assert.True(StartScreen.gameStarted);
        Assert.False(Engine.Find("Thumb").activeInHierarchy);
        File.Delete(prefs);
    }

    [Fact]
    public void PlayerWalksTheDragsWayAndComesToRestAfterRelease()
    {
        Host.Start(7, null, Host.Begin);
        var player = Movement.movement.GetTransform();
        // A drag 100 pixels up from the move area's centre walks straight up: y rises past 1 while
        // x stays near 0.
        Host.Run("down 0 228 137", "move 0 228 237", "wait 0.5");
        Assert.True(player.position.y > 1);
        Assert.Equal(0, player.position.x, 1);
        Host.Run("up 0", "wait 1");
        // The position is taken one second after the release and must not change over the next
        // second, so the player has come to rest.
        Vector2 rest = player.position;
        Host.Run("wait 1");
        Assert.Equal(rest, (Vector2)player.position);
    }

    [Fact]
    public void PickingUpHoldsAtMostFourItems()
    {
        Host.Start(7, null, Host.Begin);
        Host.Walk(100, 0, 1.9f);
        Host.Walk(0, -100, 0.6f);
        // Walking right and then down fills the four places, with item 5 among them (stuffOn
        // false). Walking back left leaves item 4 on the floor with stuffOn true, because a fifth
        // item is refused.
        Assert.Equal(4, Host.Held);
        Assert.False(Host.Item(5).stuffOn);
        Host.Walk(-100, 0, 0.5f);
        Assert.Equal(4, Host.Held);
        Assert.True(Host.Item(4).stuffOn);
        Assert.True(Host.Find<SpriteRenderer>("Slot 3").sprite != null);
    }

    [Fact]
    public void ReleaseThrowsTheOldestItemOnlyWhenAimed()
    {
        Host.Start(7, null, Host.Begin);
        Host.Walk(100, 0, 1.2f);
        Host.Walk(0, 100, 1.2f);
        Assert.Equal(2, Host.Held);
        // A press and release in the aim area with no drag throws nothing.
        Host.Run("down 1 571 137", "up 1", "wait 1");
        Assert.Equal(2, Host.Held);

        // Thrown up at the north wall, the first item picked up bounces back, lands and stands in a group.
        var oldest = Host.Item(0);
        // The player's height is taken before the throw so the landing point can be compared with
        // it.
        float playerY = Movement.movement.GetPosition().y;
        Host.Throw(0, 100);
        Assert.Equal(1, Host.Held);
        Assert.True(oldest.stuffOn);
        Assert.True(oldest.GetPosition().y < playerY);
        Assert.NotNull(oldest.myGroup);
        Assert.Equal(1, oldest.myGroup.GetItemCount());
    }
}
