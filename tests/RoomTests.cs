/*
 * Checks the room's pieces through Host and direct changes to the scene: furniture that lifts
 * whoever stands on it, a rug that grows and places furniture by its size, and creatures that
 * flee, hide and return or steal items. Two tests move an object after Session.Start and before
 * any frame runs, to test placement next to a wall.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Furniture, rugs and creatures.</summary>
public class RoomTests
{
    [Fact]
    public void FurnitureRaisesItsRiderAndSwellsUntilSteppedOffOrRemoved()
    {
        Host.Start(7, null, Host.Begin);
        // The shelf stood over the east wall and removed itself in its first second.
        Assert.Null(Engine.Find("Shelf"));
        var sofa = Host.Find<FurnitureController>("Sofa");
        var player = Host.Find<HeightController>("Player");
        // Walking up-left onto the sofa gives a height of 0.3, shown as a player scale of 1 + 0.3
        // = 1.3, while the sofa swells to 1.1.
        Host.Walk(-90, 60, 1.3f);
        Assert.Equal(0.3f, player.heightMod);
        Assert.Equal(1.3f, player.transform.localScale.x, 3);
        Assert.Equal(1.1f, sofa.transform.localScale.x, 3);
        // The sofa's private audio source is read through Get. The pattern match yields null when
        // it holds no AudioSource, so the check fails instead of throwing.
        Assert.Equal("mount", sofa.Get("myAudioSource") is AudioSource s ? s.clip.name : null);

        Host.Walk(100, 0, 0.6f);
        Assert.Equal(0f, player.heightMod);
        Assert.Equal(1f, player.transform.localScale.x, 3);
        Assert.Equal(1f, sofa.transform.localScale.x, 3);
        Assert.Equal("dismount", ((AudioSource)sofa.Get("myAudioSource")).clip.name);

        // A piece removed under its rider drops the rider back to the ground.
        Host.Walk(-100, 0, 0.6f);
        Assert.Equal(0.3f, player.heightMod);
        Object.Destroy(sofa.gameObject);
        Host.Run("wait 1");
        Assert.Equal(0f, player.heightMod);
        Assert.Equal(1f, player.transform.localScale.x, 3);
    }

    [Fact]
    public void RugGrowsUntilItTouchesSomethingThenGoesOrStaysAndFurnishesByItsSize()
    {
        Host.Start(7, null, "wait 1");
        var rug = Host.Find<RugScaler>("Rug");
        Assert.True(rug.done);
        Assert.True(rug.transform.localScale.y > 5);
        Assert.True(rug.createdFurniture);
        // Single also proves that exactly one armchair was made.
        var armchair = Engine.objects.Single(o => o.name == "Armchair");
        Assert.Equal((Vector2)rug.transform.position, (Vector2)armchair.transform.position);

        // Next to a wall it meets it while small, and goes.
        Session.Start(7, null);
        // The rug is moved to x = 19 before its first frame, so it starts next to the east wall.
        Engine.Find("Rug").transform.position = new Vector3(19, 0, 0);
        Host.Run("wait 1");
        Assert.Null(Engine.Find("Rug"));
        Assert.DoesNotContain(Engine.objects, o => o.name == "Armchair");
    }

    [Fact]
    public void StartledCreatureFleesHidesAndComesBackOutOfView()
    {
        Session.Start(7, null);
        // An idle creature that touches a wall stays.
        var raccoon = Host.Find<ThiefCreature>("Raccoon");
        raccoon.transform.position = new Vector3(19.8f, -9, 0);
        Host.Run(Host.Begin);
        Assert.False(raccoon.hidden);
        Assert.True(raccoon.myCollider.enabled);

        var cat = Host.Find<SleepCreature>("Cat");
        Vector2 spawn = cat.transform.position;
        // Walking right and back left puts the player in place. The throw then goes 80 pixels left
        // and 60 up from the aim centre and startles the cat.
        Host.Walk(100, 0, 0.8f);
        Host.Walk(-100, 0, 0.7f);
        Host.Run("down 1 571 137", "move 1 491 197", "wait 0.2", "up 1", "wait 1");
        Assert.True(cat.scurrying);
        Assert.Equal("startle", cat.myAudioSource.clip.name);
        Assert.True(cat.myAnimator.parameters["Startle"]);
        Assert.True(cat.transform.position.y < spawn.y);

        Host.Run("wait 3.5");
        Assert.True(cat.hidden);
        Assert.False(cat.myBodyPartsObj.activeSelf);
        // Nine seconds on it is back in its place, but waits while that place is in view.
        Host.Run("wait 9.5");
        Assert.Equal(spawn, (Vector2)cat.transform.position);
        Assert.True(cat.hidden);
        // Walking right takes the spawn point out of view, and only then does the cat come out.
        Host.Walk(100, 0, 1.5f);
        Assert.False(cat.hidden);
        Assert.True(cat.myBodyPartsObj.activeSelf);
        Assert.True(cat.myCollider.enabled);
    }

    [Fact]
    public void ThiefTakesAnItemFromTheLargestStackAndDropsItAtAWall()
    {
        Host.StackFourCircles();
        var thief = Host.Find<ThiefCreature>("Raccoon");
        var stack = Host.Item(5).myGroup;
        // Waits one second at a time, for at most 120 s, until the thief holds an item. The
        // NotNull check below fails the test if it never does.
        for (int second = 0; second < 120 && thief.Get("detailsInHand") == null; second++)
        {
            Host.Run("wait 1");
        }
        var taken = (ItemDetails)thief.Get("detailsInHand");
        Assert.NotNull(taken);
        // The item came from the four-circle stack, which drops to three, and it belongs to no
        // group while carried.
        Assert.Equal(3, stack.GetItemCount());
        Assert.Null(taken.myGroup);
        Assert.True(thief.myAnimator.parameters["Run"]);

        // Seen on screen, it runs off, drops the item at a wall and hides.
        Host.Walk(100, 0, 0.6f);
        Host.Run("wait 4");
        // Four seconds later the item lies on the floor again (stuffOn) and has joined a group.
        Assert.Null(thief.Get("detailsInHand"));
        Assert.True(thief.hidden);
        Assert.True(taken.stuffOn);
        Assert.NotNull(taken.myGroup);
    }
}
