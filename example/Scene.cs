/*
 * Builds the whole starting scene in code through a few helpers: Obj makes a world object, Ui
 * makes one under the canvas, and Add attaches a component and hands it alternating field names
 * and values through Set. Build makes the canvas first, because Ui falls back to the static canvas
 * field when it is given no parent. It then builds the walls, the player, the UI that needs the
 * player's components, the items with their groups, the furniture, a rug and two creatures. Parts
 * that refer to each other are made first and linked afterwards: the inventory is added bare and
 * filled in with Set once its visual exists.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds scene 0 in code, as Unity's scene file would: every component of the game with its fields
/// set, on blank placeholder art.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Build switches off collisions between these two layers, and the thief's mask is built from
    /// ItemLayer as 1 &lt;&lt; 8 = 256.
    /// </summary>
    public const int ItemLayer = 8, CreatureLayer = 10;
    /// <summary>
    /// Set by Build before any Ui call; every Ui object made with a null parent hangs under it.
    /// </summary>
    private static Transform canvas;

    // Where the items stand at the start, in world units.
    public static Vector2[] itemPositions =
    {
        new Vector2(3, 0), new Vector2(6, 0), new Vector2(9, 0), new Vector2(3, -3), new Vector2(6, -3), new Vector2(9, -3),
    };

    /// <summary>
    /// The position is local to the parent, or world-space when there is no parent; the tag
    /// defaults to "Untagged" and the layer to 0.
    /// </summary>
    private static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged", int layer = 0)
    {
        var gameObject = new GameObject(name, parent) { tag = tag, layer = layer };
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    /// <summary>
    /// The cast two lines down throws unless this object's transform is a RectTransform. A width
    /// and height of 0 suit pure containers such as "Move UI".
    /// </summary>
    private static GameObject Ui(string name, Transform parent, float x, float y, float width = 0, float height = 0)
    {
        var gameObject = new GameObject(name, parent ?? canvas, true);
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        ((RectTransform)gameObject.transform).sizeDelta = new Vector2(width, height);
        return gameObject;
    }

    /// <summary>
    /// The fields come as name, value, name, value, and are passed on to Set once the component is
    /// added.
    /// </summary>
    private static T Add<T>(GameObject gameObject, params object[] fields) where T : Component, new()
    {
        return gameObject.AddComponent<T>().Set(fields);
    }

    /// <summary>
    /// Each call makes a new Sprite; the Sprite and Image helpers pass the lowercased object name,
    /// so "Item Art" shows "item art".
    /// </summary>
    private static Sprite Art(string name) => new Sprite(name);

    private static AudioClip Clip(string name, float length = 0.5f) => new AudioClip(name, length);

    private static SpriteRenderer Sprite(string name, Transform parent, float x = 0, float y = 0, bool enabled = true)
    {
        // The object and its sprite share one name, so PrintScreen's "sprite" text shows what the
        // object is.
        var renderer = Add<SpriteRenderer>(Obj(name, parent, x, y), "sprite", Art(name.ToLower()));
        renderer.enabled = enabled;
        return renderer;
    }

    private static Image Image(string name, Transform parent, float x, float y, float width, float height, bool enabled = true)
    {
        var image = Add<Image>(Ui(name, parent, x, y, width, height), "sprite", Art(name.ToLower()));
        image.enabled = enabled;
        return image;
    }

    private static Text Label(string name, Transform parent, float x, float y, string text, bool enabled = true)
    {
        // Every label is 160 by 20 canvas pixels.
        var label = Add<Text>(Ui(name, parent, x, y, 160, 20), "text", text);
        label.enabled = enabled;
        return label;
    }

    /// <summary>An audio source whose volume follows the effects or the music option.</summary>
    private static AudioSource Audio(GameObject gameObject, bool music = false)
    {
        var source = gameObject.AddComponent<AudioSource>();
        // The preference key is "MusicVolume" or "SoundFXVolume", the same keys that the two audio
        // sliders built in BuildUi are given.
        Add<UpdateAudioVolume>(gameObject, "myAudioSource", source, "music", music, "myPref", music ? "MusicVolume" : "SoundFXVolume");
        return source;
    }

    private static BoxCollider2D Box(GameObject gameObject, float width, float height, bool trigger)
    {
        return Add<BoxCollider2D>(gameObject, "size", new Vector2(width, height), "isTrigger", trigger);
    }

    public static void Build()
    {
        // Done before any object is made, so no item and creature collide from the first frame
        // onwards.
        Physics2D.IgnoreLayerCollision(ItemLayer, CreatureLayer);
        var canvasObj = new GameObject("Canvas", null, true);
        canvas = canvasObj.transform;
        // CanvasContainer gets this same transform, so the group labels placed later under the
        // canvas and the one it holds are the same.
        Add<CanvasContainer>(canvasObj, "myTransform", canvas);

        // The room: four walls around a 40 by 24 floor, far larger than the view.
        foreach (var (name, x, y, w, h) in new[] { ("Wall N", 0f, 12.5f, 42f, 1f), ("Wall S", 0f, -12.5f, 42f, 1f), ("Wall W", -20.5f, 0f, 1f, 26f), ("Wall E", 20.5f, 0f, 1f, 26f) })
        {
            // The walls are one unit thick and centred 12.5 and 20.5 units out, so their inner
            // faces enclose x from -20 to 20 and y from -12 to 12.
            Box(Obj(name, null, x, y, "Wall"), w, h, false);
        }

        var groups = Obj("Groups");
        Add<GroupManager>(groups, "myTranform", groups.transform);
        // The inventory UI is made before the player because the player's canvas slot images are
        // placed under it.
        var inventoryUi = Ui("Inventory UI", null, 0, 0);
        var player = BuildPlayer(inventoryUi.transform);
        BuildUi(player, inventoryUi);
        // Six items, named "Item 0" to "Item 5", in the order of itemPositions.
        for (int i = 0; i < itemPositions.Length; i++)
        {
            BuildItem(i, itemPositions[i]);
        }

        BuildFurniture("Sofa", -6, 4);
        BuildFurniture("Shelf", 20, -5);
        // The armchair is built like the sofa and the shelf, at the origin, and whatever
        // Engine.Prefab returns for it becomes the only entry in the rug's livingRoomObjs.
        var prefab = Engine.Prefab(BuildFurniture("Armchair", 0, 0));
        var rug = Obj("Rug", null, 3, 6, "Rug");
        Sprite("Rug Art", rug.transform);
        Box(rug, 1, 1, true);
        Add<RugScaler>(rug, "myTransform", rug.transform, "myGameObject", rug, "livingRoomObjs", new[] { prefab });

        // The facing is the body's z rotation in degrees: 180 for the cat and 90 for the raccoon.
        BuildCreature<SleepCreature>("Cat", -8, 6, 180);
        var thief = BuildCreature<ThiefCreature>("Raccoon", 14, -9, 90);
        // The thief's hands sit 0.5 units up its body parts, and its mask holds only ItemLayer,
        // 256.
        thief.Set("myHandsTransform", Obj("Hands", thief.bodyPartsTransform, 0, 0.5f).transform, "myLayerMask", (LayerMask)(1 << ItemLayer));
    }

    private static Movement BuildPlayer(Transform inventoryUi)
    {
        var player = Obj("Player", null, 0, 0, "Player");
        var root = player.transform;
        var body = player.AddComponent<Rigidbody2D>();
        // There are two boxes of the same size, one solid and one trigger, so the player both
        // collides and receives trigger contacts.
        Box(player, 0.8f, 0.8f, false);
        Box(player, 0.8f, 0.8f, true);
        var source = Audio(player);

        // Jelly has no parent, so it does not follow the player through the hierarchy; it is
        // listed as a dependency of the player's HeightController.
        var jelly = Obj("Jelly");
        Sprite("Jelly Art", jelly.transform);
        var bodyMove = Obj("Body Move", root);
        var bodyAim = Obj("Body Aim", root);
        var art = Obj("Body", root);
        Add<SpriteRenderer>(art, "sprite", Art("player"));
        // The walk clip loops every 0.5 s and fires PlaySound at 0 and 0.25 s, two steps a cycle.
        // The events are sent to this Body object, where WalkSound lives.
        var walk = Add<Animator>(art, "clip", new AnimationClip("Walk", 0.5f, true, (0f, "PlaySound"), (0.25f, "PlaySound")));
        Add<WalkSound>(art, "myAudioSource", Audio(art), "footSounds", new[] { Clip("step 1"), Clip("step 2") });
        foreach (var side in new[] { -0.25f, 0.25f })
        {
            var leg = Obj("Leg", bodyMove.transform);
            var foot = Obj("Foot", bodyMove.transform, side, -0.4f);
            // There are two legs, with feet at x -0.25 and 0.25, 0.4 below Body Move, and each
            // leg's controller is given Body Aim as its body.
            Add<LegController>(leg, "footTransform", foot.transform, "bodyTransform", bodyAim.transform, "myLineRenderer", leg.AddComponent<LineRenderer>());
        }
        var throwArm = Sprite("Throw Arm", bodyAim.transform, 0.4f, 0);
        var holdArm = Sprite("Hold Arm", bodyAim.transform, -0.4f, 0);
        // Both arms start hidden.
        throwArm.gameObject.SetActive(false);
        holdArm.gameObject.SetActive(false);
        var hand = Obj("Hand", bodyAim.transform, 0.6f, 0.3f);
        // The move arrow and the direction space start with their renderers off, while the aim
        // arrow shows.
        var moveArrow = Sprite("Move Arrow", root, 0, 1, false);
        var dirSpace = Sprite("Dir Space", root, 0, 0, false);
        var aimArrow = Sprite("Aim Arrow", root, 0, 0);
        var throwDir = Obj("Throw Dir", root);
        // The sight line sits 2 units along Throw Dir and starts hidden.
        var sightLine = Sprite("Sight Line", throwDir.transform, 2, 0, false);
        var shadow = Sprite("Player Shadow", root);
        Add<ShadowController>(shadow.gameObject, "myTransform", shadow.transform, "shadowDist", 0.1f);
        var camera = Obj("Main Camera", root, 0, 0, "MainCamera");
        camera.transform.localPosition = new Vector3(0, 0, -10);
        // The camera is a child of the player at z -10, so it moves with the player. On the stub's
        // 480-pixel-high screen, a size of 5 shows 10 units by about 16.7, far less than the 40 by
        // 24 room.
        Add<Camera>(camera, "orthographicSize", 5f);

        // Added bare because Movement and the visual need a reference to it; its own fields are
        // set only once the visual exists.
        var inventory = player.AddComponent<PlayerInventoryManager>();
        var movement = Add<Movement>(player, "myRigidbody", body, "myTransform", root, "moveDirTransform", moveArrow.transform,
            "bodyPartsMoveTransform", bodyMove.transform, "bodyPartsAimTransform", bodyAim.transform, "myAudioSource", source,
            "arrowSprite", moveArrow, "dirSpaceSprite", dirSpace, "myInventoryManager", inventory, "myAnimator", walk,
            "myJellySprite", jelly.AddComponent<UnityJellySprite>(), "normalCol", Color.white, "slowCol", new Color(0.5f, 0.5f, 1),
            "stepClip", Clip("step"), "stopClip", Clip("stop"), "normalSpeed", 5f, "slowSpeed", 2.5f, "attack", 0.2f, "decay", 0.2f, "release", 0.2f);
        // Four slots over the player and four on the canvas, empty at first.
        var empty = Art("empty slot");
        // The slots sit 0.8 above the player, at x -0.45, -0.15, 0.15 and 0.45.
        var slots = Enumerable.Range(0, 4).Select(i => Obj("Slot " + i, root, -0.45f + 0.3f * i, 0.8f).AddComponent<SpriteRenderer>()).ToArray();
        // The canvas slots are 40 by 40 pixels, at x 30, 80, 130 and 180 and y 30, each showing
        // the empty sprite.
        var slotImages = Enumerable.Range(0, 4).Select(i => Add<Image>(Ui("Slot Image " + i, inventoryUi, 30 + 50 * i, 30, 40, 40), "sprite", empty)).ToArray();
        // Both myTransform and playerTransform are the player's root.
        var visual = Add<PlayerInventoryVisual>(player, "playerInventory", inventory, "myTransform", root, "playerTransform", root,
            "myImages", slots, "myImagesCanvas", slotImages, "emptySprite", empty);
        inventory.Set("throwObj", throwDir.transform, "bodyPartsAimTransform", bodyAim.transform, "aimDirTransform", aimArrow.transform,
            "myVisualInvetory", visual, "sightLineImage", sightLine, "throwArmSprite", throwArm.gameObject, "holdArmSprite", holdArm.gameObject,
            "myAudioSource", source, "myAnimator", walk, "handTransform", hand.transform, "pickUpClip", Clip("pick up"));
        Add<HeightController>(player, "myTransform", root, "normalHeight", Vector3.one, "weightMod", 0.1f, "autoGrow", true,
            "myDependencies", new[] { jelly.transform });
        return movement;
    }

    private static void BuildUi(Movement player, GameObject inventoryUi)
    {
        var gameplayScore = Ui("Score UI", null, 0, 0);
        var moveUi = Ui("Move UI", null, 0, 0);
        var aimUi = Ui("Aim UI", null, 0, 0);
        // All four gameplay groups start hidden, and StartScreen is given each of them below.
        foreach (var ui in new[] { gameplayScore, inventoryUi, moveUi, aimUi })
        {
            ui.SetActive(false);
        }

        // The score bar: a segment for each shape, a fill inside it and a label over it.
        var background = Image("Score Background", gameplayScore.transform, 100, 440, 600, 24);
        var segments = new RectTransform[3];
        var fills = new RectTransform[3];
        var labels = new RectTransform[3];
        var labelImages = new Image[3];
        string[] shapes = { "Square", "Circle", "Triangle" };
        for (int i = 0; i < 3; i++)
        {
            // Each segment starts 5 pixels into the background with no width, and its fill starts
            // with no width inside it.
            segments[i] = (RectTransform)Image("Score " + shapes[i], background.transform, 5, 0, 0, 24).transform;
            fills[i] = (RectTransform)Image("Score Fill " + shapes[i], segments[i], 0, 0, 0, 24).transform;
            // The labels start disabled.
            labelImages[i] = Image("Score Label " + shapes[i], background.transform, 0, 0, 24, 24, false);
            labels[i] = (RectTransform)labelImages[i].transform;
        }
        var itemTypes = Obj("Item Types");
        // Index 0 is Square, 1 is Circle and 2 is Triangle, and the arrays are handed out by name
        // in that order; the sprites are "square", "circle" and "triangle".
        Add<ItemTypes>(itemTypes, "scoreImage_Square", segments[0], "scoreImage_Circle", segments[1], "scoreImage_Triangle", segments[2],
            "scoreImage_BackGround", background.transform, "scoreActualImage_Square", fills[0], "scoreActualImage_Circle", fills[1],
            "scoreActualImage_Triangle", fills[2], "label_Square", labels[0], "label_Circle", labels[1], "label_Triangle", labels[2],
            "types", shapes, "sprites", shapes.Select(s => Art(s.ToLower())).ToArray(), "buffer", 10f,
            "label_Image_Square", labelImages[0], "label_Image_Circle", labelImages[1], "label_Image_Triangle", labelImages[2]);

        // The title.
        var title = Ui("Title", null, 400, 240);
        // The title clip runs once over 3 s, firing events at 0, 1.5 and 3 s. The 3 s event still
        // fires because the stub's Fire counts the clip's end.
        var titleAnimator = Add<Animator>(title, "clip", new AnimationClip("Title", 3f, false, (0f, "PlayTitleSound"), (1.5f, "PlayThrowSound"), (3f, "TitleComplete")));
        // The particles are made in shapes order, which is why index 1 goes to particles_Circle
        // and index 0 to particles_Square.
        var particles = shapes.Select(s => Ui("Particles " + s, title.transform, 0, 0).AddComponent<ParticleSystem>()).ToArray();
        // This transition animator is given no clip, so in the stub it never advances.
        var transition = Add<Animator>(Ui("Transition", null, 400, 240));
        Add<StartScreen>(title, "startText", Label("Start Text", title.transform, 0, -100, "Tap to start").gameObject,
            "pitchText", Label("Pitch Text", title.transform, 0, 60, "Sort the shapes").gameObject,
            "startTextBackground", Image("Start Text Background", title.transform, 0, -100, 300, 40).gameObject,
            "gameplayUI_Score", gameplayScore, "gameplayUI_Inventory", inventoryUi, "gameplayUI_MoveUI", moveUi, "gameplayUI_AimUI", aimUi,
            "instructionText", Label("Instructions", title.transform, 0, -160, "Drag to walk, drag to aim, release to throw", false),
            "startImage", Image("Start Image", null, 400, 240, 800, 480), "particles_Circle", particles[1], "particles_Square", particles[0],
            "particles_Triangle", particles[2], "transitionAnimator", transition, "myAnimator", titleAnimator, "myAudioSource", Audio(title),
            "throwClip", Clip("title throw"));

        var music = Obj("Music");
        var musicSource = Audio(music, true);
        // The music source loops, and its volume follows the MusicVolume preference through
        // Audio(music, true).
        musicSource.loop = true;
        Add<MusicController>(music, "myMusic", new[] { Clip("track 1", 60), Clip("track 2", 60) }, "myAudioSource", musicSource,
            "myGameObject", music, "titleClip", Clip("title music", 8));

        // Touch areas: a marker at the centre of each control's corner.
        var moveMarker = Image("Move Finger", moveUi.transform, 0, 0, 80, 80);
        var aimMarker = Image("Aim Finger", aimUi.transform, 0, 0, 80, 80);
        // The touch markers are 80 by 80 canvas pixels. swipeTime 0.3 and swipeDistance 900 go to
        // TouchController as they stand.
        Add<TouchController>(Obj("Touch"), "pMovement", player, "mInventory", player.GetComponent<PlayerInventoryManager>(),
            "aimFingerTransform", aimMarker.transform, "moveFingerTransform", moveMarker.transform, "swipeTime", 0.3f, "swipeDistance", 900f,
            "moveUI", moveMarker, "aimUI", aimMarker);

        // The options menu: a main page and three pages that open over it.
        var options = Ui("Options", null, 400, 240);
        // The closed position, 1000 pixels down, puts a page well below the 480-pixel-high screen;
        // open pages sit at 0, 0.
        var closed = new Vector2(0, -1000);
        var main = Ui("Main Page", options.transform, 0, 0);
        var audio = Ui("Audio Page", options.transform, closed.x, closed.y);
        var controls = Ui("Controls Page", options.transform, closed.x, closed.y);
        var credits = Ui("Credits Page", options.transform, closed.x, closed.y);
        Label("Credits", credits.transform, 0, 0, "Made by the team");
        Add<OptionsMenuController>(options, "myAnimator", options.AddComponent<Animator>(), "myAudioSource", Audio(options),
            "mainTransform", main.transform, "audioTransform", audio.transform, "controlsTransform", controls.transform,
            "creditsTransform", credits.transform, "backgroundImage", Image("Options Background", null, 400, 240, 800, 480, false),
            "subMenu_openPos", new Vector2(0, 0), "subMenu_closePos", closed, "openClip", Clip("open"), "closeClip", Clip("close"));
        var locations = new[] { "Whole Screen", "Bottom Left", "Top Left", "Top Right", "Bottom Right" }.ToList();
        var types = new[] { "Hold", "Swipe" }.ToList();
        // Each tuple gives the preference key, which doubles as the label's name, then the flag
        // field set to true, the option list and the y position; both location options share one
        // list.
        foreach (var (pref, flag, list, y) in new[] { ("AimLocation", "aimLocationOption", locations, 90), ("MoveLocation", "moveLocationOption", locations, 30),
            ("AimType", "aimTypeOption", types, -30), ("MoveType", "moveTypeOption", types, -90) })
        {
            // The label starts with empty text.
            var option = Label(pref, controls.transform, 0, y, "");
            Add<OptionController>(option.gameObject, "myText", option, "myOptions", list, "myPref", pref, "controlsOption", true, flag, true);
        }
        // One preview source is shared by both sliders.
        var previewSource = Audio(audio);
        foreach (var (pref, flag, y) in new[] { ("SoundFXVolume", "soundFXOption", 30), ("MusicVolume", "musicOption", -30) })
        {
            // The slider object is named after its preference key, so "slide SoundFXVolume 0.5"
            // finds it, and the SliderVolume message goes to this object.
            var slider = Ui(pref, audio.transform, 0, y, 200, 20);
            Add<OptionController>(slider, "mySlider", slider.AddComponent<Slider>(), "myPref", pref, "myAudioSource", previewSource,
                "myClip", Clip("preview"), flag, true);
        }
        var timerButton = Label("Timer Button", main.transform, 0, -60, "");
        // The timer's main label hangs under the canvas near the top of the screen and starts
        // disabled.
        Add<TimerController>(timerButton.gameObject, "mainText", Label("Timer", null, 400, 460, "", false), "buttonText", timerButton);

        var thumb = Image("Thumb", null, 200, 140, 60, 60).gameObject;
        // The tutorial thumb starts hidden.
        thumb.SetActive(false);
        Add<TutorialThumbController>(Obj("Tutorial"), "myTutObj", thumb);
        var endScreen = Ui("End Screen", null, 400, 240);
        Label("End Text", endScreen.transform, 0, 0, "Every shape is sorted! Tap to play again");
        // The end screen starts hidden.
        endScreen.SetActive(false);
        Add<EndGame>(Obj("End Game"), "endScreen", endScreen);
    }

    private static void BuildItem(int index, Vector2 position)
    {
        // The item is tagged Item and put on ItemLayer, which creatures do not collide with.
        var item = Obj("Item " + index, null, position.x, position.y, "Item", ItemLayer);
        var root = item.transform;
        var body = item.AddComponent<Rigidbody2D>();
        var box = Box(item, 0.8f, 0.8f, false);
        var art = Sprite("Item Art", root);
        var shadow = Sprite("Item Shadow", root);
        var trail = item.AddComponent<TrailRenderer>();
        // The trail starts off.
        trail.enabled = false;
        // weightMod is 0.05 for items, against 0.1 for the player and the creatures.
        var height = Add<HeightController>(item, "myTransform", root, "normalHeight", Vector3.one, "weightMod", 0.05f, "autoGrow", true);
        // Only the item shadows are given continuous set to true; the player's shadow leaves it
        // unset.
        var shadowController = Add<ShadowController>(shadow.gameObject, "myTransform", shadow.transform, "continuous", true, "shadowDist", 0.1f);
        var details = item.AddComponent<ItemDetails>();
        var movement = Add<ItemMovement>(item, "myTransform", root, "mySpriteTransform", art.transform, "myRigidBody", body, "myGameObject", item,
            "myItemDetails", details, "myAudioSource", Audio(item), "myTrailRenderer", trail, "myShadowController", shadowController,
            "myHeightController", height, "throwClips", new[] { Clip("throw 1"), Clip("throw 2") }, "ricochetClip", Clip("ricochet"),
            "itemCollideClip", Clip("item collide"), "totalSpeed", 14f, "airTime", 0.5f, "attack", 0.3f, "release", 0.1f);
        Add<LookAlongVelocity>(art.gameObject, "rigidbody", body, "myMovement", movement);

        // Each item starts in a group of its own, whose count label hangs on the canvas.
        var group = Obj("Group " + index, null, position.x, position.y);
        // The label has no parent, so it hangs under the canvas rather than under its group.
        var label = Label("Group Label " + index, null, 0, 0, "");
        var itemGroup = Add<ItemGroup>(group, "myTransform", group.transform, "myText", label, "color_Square", new Color(0.9f, 0.3f, 0.3f),
            "color_Triangle", new Color(0.3f, 0.8f, 0.3f), "color_Circle", new Color(0.3f, 0.5f, 0.9f));
        Add<TextController>(label.gameObject, "myGroup", itemGroup, "myGroupTransform", group.transform, "myTransform", label.transform,
            "myText", label, "myGameObject", label.gameObject);
        // The details are filled in last, because they need the group and the movement made above.
        details.Set("myTranform", root, "myGameObject", item, "mySpriteRenderer", art, "shadowSpriteRenderer", shadow, "myBoxCollider", box,
            "myHeightController", height, "itemLayer", (LayerMask)(1 << ItemLayer), "myGroup", itemGroup, "myMovement", movement);
    }

    private static GameObject BuildFurniture(string name, float x, float y)
    {
        var piece = Obj(name, null, x, y, "Furniture");
        Sprite(name + " Art", piece.transform);
        // The furniture's box is a 2 by 1.5 trigger, not a solid body.
        Add<FurnitureController>(piece, "myTransform", piece.transform, "myGameObject", piece, "myBoxCollider", Box(piece, 2f, 1.5f, true),
            "myAudioSource", Audio(piece), "mountClip", Clip("mount"), "dismountClip", Clip("dismount"), "normalSize", Vector3.one,
            "myHeightMod", 0.3f);
        return piece;
    }

    private static T BuildCreature<T>(string name, float x, float y, float facing) where T : GeneralCreature, new()
    {
        var creature = Obj(name, null, x, y, "Creature", CreatureLayer);
        var body = Obj(name + " Body", creature.transform);
        body.transform.localEulerAngles = new Vector3(0, 0, facing);
        var art = Add<SpriteRenderer>(body, "sprite", Art(name.ToLower()));
        var head = Sprite(name + " Head", body.transform, 0, 0.4f);
        // Every creature gets a trigger box of 1 by 1, mSpeed 6 and a HeightController built like
        // the player's.
        return Add<T>(creature, "myTransform", creature.transform, "bodyPartsTransform", body.transform, "myHeadTransform", head.transform,
            "myBodyPartsObj", body, "mySpriteRenderer", art, "myCollider", Box(creature, 1, 1, true), "mSpeed", 6f,
            "myAnimator", creature.AddComponent<Animator>(), "myHeightController", Add<HeightController>(creature, "myTransform", creature.transform,
            "normalHeight", Vector3.one, "weightMod", 0.1f, "autoGrow", true), "myAudioSource", Audio(creature), "myStartleClip", Clip("startle"));
    }
}
