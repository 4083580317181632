/*
 * Checks, on fixed seeds, how items of one shape join groups when they land, that the game ends
 * once every shape stands in one group, and that a tap on the end screen returns to the title.
 * Each test begins with Host.Start and a seed, which fixes where the items lie and which one each
 * Host.Item index finds.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Grouping, the end of the game and the restart.</summary>
public class GroupTests
{
    [Fact]
    public void LandingBetweenTwoGroupsBringsNeighboursIntoTheLargerAndLeavesOtherShapesApart()
    {
        Host.Start(23, null, Host.Begin);
        // After item 1 lands at (10,-3), item 5's group holds two and item 4's group holds one, so
        // they serve as the larger and smaller groups.
        Host.Drop(1, 10, -3);
        var larger = Host.Item(5).myGroup;
        var smaller = Host.Item(4).myGroup;
        Assert.Equal(2, larger.GetItemCount());
        Assert.Equal(1, smaller.GetItemCount());

        // Item 3 lands between the two groups and pulls item 4 over into the larger one, which
        // empties the smaller. Item 0, another shape, stays in a group of its own.
        Host.Drop(0, 7.5f, -2);
        Host.Drop(3, 7.5f, -3);
        foreach (int circle in new[] { 1, 3, 4, 5 })
        {
            Assert.Same(larger, Host.Item(circle).myGroup);
        }
        Assert.Equal(4, larger.GetItemCount());
        Assert.Equal(0, smaller.GetItemCount());
        Assert.Equal(1, Host.Item(0).myGroup.GetItemCount());
        // The label shows the count in the group's circle colour. With all four of the seed's
        // circles grouped, the fill segment is as wide as the whole circle segment.
        Assert.Equal("4", larger.myText.text);
        Assert.Equal(larger.color_Circle, larger.myText.color);
        Assert.Equal(Host.Rect("Score Circle").sizeDelta.x, Host.Rect("Score Fill Circle").sizeDelta.x, 2);
    }

    [Fact]
    public void AThrowThatHitsALoneRestingItemOfItsShapeJoinsItsGroupAndKeepsThePoolWhole()
    {
        // Seed 3: the square at (3,0) is picked up and thrown onto the square resting at (3,-3).
        Host.Start(3, null, Host.Begin);
        Host.Walk(100, 0, 1.2f);
        var pool = GroupManager.groupManager.availableGroups;
        // The pool size is read before the throw, because joining a resting item's group must
        // leave the number of available groups unchanged.
        int before = pool.Count;
        Host.Throw(-103, -103);

        Assert.Same(Host.Item(3).myGroup, Host.Item(0).myGroup);
        Assert.Equal(2, Host.Item(3).myGroup.GetItemCount());
        Assert.Equal(before, pool.Count);
    }

    [Fact]
    public void GameEndsWhenEveryShapeStandsInOneGroupAndATapRestartsOnTheTitle()
    {
        // Seed 15: a circle and two squares in the top row, three triangles below.
        string prefs = Host.TempPrefs();
        Host.Start(15, prefs, Host.Begin);
        Host.Walk(100, 0, 1.2f);
        Host.Throw(0, 100);
        Host.Throw(100, 0);
        // One held drag walks down for 0.6 s and then right for 0.8 s before the release.
        Host.Run("down 0 228 137", "move 0 228 37", "wait 0.6", "move 0 328 137", "wait 0.8", "up 0", "wait 1");
        Host.Throw(-100, 0);
        // One throw short of the end, the game must not yet be ending. The last throw completes
        // the final group.
        Assert.False(EndGame.endGame.ending);
        Host.Throw(-100, 0);

        Assert.True(EndGame.endGame.ending);
        Assert.True(Engine.Find("End Screen").activeInHierarchy);
        var music = Host.Find<AudioSource>("Music");
        Assert.Equal("title music", music.clip.name);
        Assert.True(music.isPlaying);
        Assert.True(PlayerInventoryManager.playerInventoryManager.gameEnded);

        Host.Run("down 0 400 240", "up 0", "wait 0.1");
        Assert.False(StartScreen.gameStarted);
        Assert.False(EndGame.endGame.ending);
        Assert.True(Host.Find<Text>("Start Text").enabled && Engine.Find("Start Text").activeInHierarchy);
        Host.Run(Host.Begin);
        // The tutorial was already seen in this prefs file, so a new start shows no thumb.
        Assert.False(Engine.Find("Thumb").activeInHierarchy);
        // The temporary prefs file is deleted only when every assertion before it passed.
        System.IO.File.Delete(prefs);
    }
}
