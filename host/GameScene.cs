/*
 * Builds the two playable scenes in code and registers their builders with the engine under the
 * names Game and spineboy. Build makes the track spline first, then the player and its rope game,
 * the skin manager with one skin and one rope per ball, the level creator with its wall and gate
 * prefabs, and the list of challenges. It then hands off to Props and BuildUI, which add the world
 * props, the camera, the screenshot maker and the canvas. Objects are linked by direct field
 * assignment, or through Set by reflection for private fields. Order therefore matters wherever a
 * later builder needs an object an earlier one made, and Commands finds many of these objects
 * again by the names given here.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Spine.Unity;
using Spine.Unity.Examples;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes in code as the Unity scenes hold them: objects, components, inspector values and prefabs. No art:
/// meshes, sprites and skeletons are blank placeholders.
/// </summary>
public static class GameScene
{
    public const string Name = "Game";
    public const string Spineboy = "spineboy";

    /// <summary>
    /// The ten task kinds; each of the twenty ball tasks takes the entry at its task number modulo
    /// 10.
    /// </summary>
    static readonly ChallengeManager.ChallengeType[] taskTypes =
    {
        ChallengeManager.ChallengeType.CT_Circles, ChallengeManager.ChallengeType.CT_Circles_In_Row, ChallengeManager.ChallengeType.CT_Circles_Green,
        ChallengeManager.ChallengeType.CT_Circles_Green_In_Row, ChallengeManager.ChallengeType.CT_Zone, ChallengeManager.ChallengeType.CT_Score,
        ChallengeManager.ChallengeType.CT_Score_One_Session, ChallengeManager.ChallengeType.CT_Game_Start,
        ChallengeManager.ChallengeType.CT_Score_Second_Chance, ChallengeManager.ChallengeType.CT_Second_Chance_Count
    };
    // Targets of ball tasks 0-9 (easy) and 10-19 (10-14 medium, 15-19 hard), in taskTypes order; then the portal tasks (balls unlocked).
    static readonly int[] taskTargets = { 10, 5, 5, 3, 2, 100, 50, 3, 30, 1, 50, 15, 25, 4, 4, 1000, 300, 25, 200, 10, 1, 3, 6 };
    /// <summary>
    /// Prices of portal tasks 20, 21 and 22, in that order; ball tasks cost nothing.
    /// </summary>
    static readonly int[] portalPrices = { 50, 100, 200 };
    /// <summary>
    /// One colour per portal: every gate kind gets one prefab per colour, and the portal shop list
    /// gets one button per colour.
    /// </summary>
    static readonly Color[] portalLooks = { new Color(1, 0.5f, 0.1f), new Color(0.3f, 0.6f, 1), new Color(0.8f, 0.3f, 1), new Color(1, 0.85f, 0.2f) };

    public static void Register()
    {
        // Layer 8 is named before any scene is built, so that LayerMask.NameToLayer("Wall") in
        // Build finds it.
        LayerMask.names[8] = "Wall";
        Engine.Register(Name, Build);
        Engine.Register(Spineboy, BuildSpineboy);
    }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        // An object made with active false stays off until a game script turns it on, and
        // Commands.Describe skips its whole subtree until then.
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Makes a named object under parent with one component of type T and returns the component,
    /// not the object.
    /// </summary>
    static T Add<T>(string name, Transform parent, bool active = true) where T : Component => Make(name, parent, active).AddComponent<T>();

    static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        Text label = Add<Text>(name, parent, active);
        label.text = text;
        return label;
    }

    static GameObject Button(string name, Transform parent, params Action[] onClick)
    {
        Button button = Add<Button>(name, parent);
        // Listeners run in the order given, so the Revive button first asks for the rewarded video
        // and then calls game.Revive.
        foreach (Action call in onClick) button.onClick.AddListener(call);
        return button.gameObject;
    }

    /// <summary>
    /// The object's name gets Sound appended, so Sound("Swing", ...) makes an object named
    /// SwingSound.
    /// </summary>
    static AudioSource Sound(string name, Transform parent) => Add<AudioSource>(name + "Sound", parent);
    static ParticleSystem Particles(string name, Transform parent) => Add<ParticleSystem>(name, parent);

    // The inspector sets private [SerializeField] fields too.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    static void Build()
    {
        // The spline comes first because the player and the props are placed on it.
        Spline spline = Add<Spline>("Track", null);
        // Thirteen points run from x 0 to 600 in steps of 50, with y = 5·sin(1.3·i), so the track
        // waves between about -5 and 5; point 1 is at (50, 4.82, 0).
        for (int i = 0; i <= 12; i++) spline.points.Add(new Vector3(i * 50, 5 * Mathf.Sin(i * 1.3f), 0));

        GameObject player = Make("Player");
        player.tag = "Circle";
        // The player starts 2 units below the start of the track.
        player.transform.position = spline.GetPositionOnSpline(0) - new Vector3(0, 2, 0);
        player.AddComponent<Rigidbody2D>();
        // The rope joint starts disabled, which Commands.Show reports as no rope until the game
        // turns it on.
        player.AddComponent<DistanceJoint2D>().enabled = false;
        player.AddComponent<Collider2D>();
        RopeSwingGame game = player.AddComponent<RopeSwingGame>();
        game.spline = spline;
        game.direction = new Vector2(0.5f, 1);
        game.curve = new AnimationCurve(new Keyframe(0, 8), new Keyframe(200, 14));
        game.isEventsTracked = 1;
        game.ropeVel = 40;
        game.music = new List<AudioSource> { Sound("Music", player.transform) };
        game.swing = Sound("Swing", player.transform);
        game.fire = Sound("Fire", player.transform);
        game.fireball = Sound("Fireball", player.transform);
        game.glassBreak = Sound("GlassBreak", player.transform);
        game.glassBreakGood = Sound("GlassBreakGood", player.transform);
        game.fireExplosion = Sound("FireExplosion", player.transform);
        game.ringTransfer = Sound("RingTransfer", player.transform);
        game.collectable = Sound("Collectable", player.transform);
        game.psBoom = Particles("Boom", player.transform);
        game.psBoom1 = Particles("Boom1", player.transform);
        game.materials = new List<Material> { new Material() };
        game.pLight = Add<Light>("Flash", player.transform);
        game.pLight.enabled = false;
        GameObject point = Make("RopePoint");
        // The rope anchor template is a static body with a renderer, made into a prefab below.
        point.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        point.AddComponent<MeshRenderer>();
        game.pointPrefab = Engine.MakePrefab(point);

        SkinManager skins = Add<SkinManager>("SkinManager", null);
        skins.skins = new List<SkinBehavior>();
        skins.ropes = new List<GameObject>();
        // Indices 0 to 20 give 21 skins and 21 ropes, the same number as the ball buttons that
        // ShopList makes with btnId 0 to 20.
        for (int i = 0; i <= 20; i++)
        {
            SkinBehavior skin = Add<SkinBehavior>("Skin" + i, player.transform);
            skin.psFire = Particles("Fire", skin.transform);
            skin.psFireGreenParticles = Particles("GreenParticles", skin.transform);
            skin.psFireBengalFires = Particles("BengalFires", skin.transform);
            GameObject ball = Make("Ball", skin.transform);
            // Each skin's mesh and transform lists hold its single Ball child, and Commands.Show
            // reads transforms[0] for the ball's rotation.
            skin.mesh = new List<MeshRenderer> { ball.AddComponent<MeshRenderer>() };
            skin.transforms = new List<Transform> { ball.transform };
            skin.speed = new Vector3(0, 0, 180);
            skin.isUpdated = true;
            skins.skins.Add(skin);
            GameObject rope = Make("Rope" + i, player.transform);
            rope.AddComponent<MeshRenderer>();
            skins.ropes.Add(rope);
        }

        LevelCreator level = Add<LevelCreator>("LevelCreator", null);
        level.widthCurve = new AnimationCurve(new Keyframe(0, 16), new Keyframe(1, 12));
        level.wallMaterial = new Material();
        level.colors = new List<Color> { new Color(0.2f, 0.3f, 0.8f), new Color(0.8f, 0.2f, 0.5f), new Color(0.1f, 0.7f, 0.4f) };
        // The wall template has the Wall tag and layer 8; Commands.Target looks for that tag when
        // asked to touch a wall.
        GameObject wall = Make("Wall");
        wall.tag = "Wall";
        wall.layer = LayerMask.NameToLayer("Wall");
        wall.AddComponent<Collider2D>();
        wall.AddComponent<MeshRenderer>().sharedMaterial = level.wallMaterial;
        level.wallPrefab = Engine.MakePrefab(wall);
        level.plainGates = new List<GameObject>();
        level.greenGates = new List<GameObject>();
        level.switcherGates = new List<GameObject>();
        level.travellingGates = new List<GameObject>();
        // One gate of each kind per portal colour, so index i in every gate list has the colour
        // portalLooks[i].
        foreach (Color look in portalLooks)
        {
            level.plainGates.Add(Gate("Gate", look, g => { }));
            level.greenGates.Add(Gate("GreenGate", look, g =>
            {
                g.IsX2 = true;
                g.psX2Const = Particles("X2Glow", g.transform);
                g.psX2 = Particles("X2Burst", g.transform);
            }));
            level.switcherGates.Add(Gate("SwitcherGate", look, g =>
            {
                g.isSwitcher = true;
                g.SwitchParticles = Particles("Switch", g.transform);
                g.SwitchGlowParticles = Particles("SwitchGlow", g.transform);
            }));
            level.travellingGates.Add(Gate("TravellingGate", look, g => { g.isAway = true; g.speed = 0.002f; }));
        }

        ChallengeManager challenges = Add<ChallengeManager>("Challenges", null);
        challenges.tasks = new List<ChallengeTask>();
        challenges.price = new List<int>();
        // Tasks 0 to 19 are ball tasks and 20 to 22 portal tasks; for example, task 13 takes
        // taskTypes[3], CT_Circles_Green_In_Row, is medium and targets 4.
        for (int i = 0; i < taskTargets.Length; i++)
        {
            ChallengeManager.ChallengeType type = i < 20 ? taskTypes[i % 10] : ChallengeManager.ChallengeType.CT_Skins;
            // Every task pays 50, and its description key drops the CT_ from the type name, so
            // CT_Circles_In_Row becomes TASK_CIRCLES_IN_ROW, a key that LocalizationManager holds.
            challenges.tasks.Add(new ChallengeTask
            {
                challengeType = type,
                challengeCategory = i < 10 || i >= 20 ? ChallengeManager.ChallengeCategory.CG_Easy : i < 15 ? ChallengeManager.ChallengeCategory.CG_Medium : ChallengeManager.ChallengeCategory.CG_Hard,
                value = taskTargets[i],
                reward = 50,
                description = "TASK_" + type.ToString().Substring(3).ToUpperInvariant()
            });
            // price runs in step with tasks: 0 for each ball task, then 50, 100 and 200 for tasks
            // 20, 21 and 22.
            challenges.price.Add(i < 20 ? 0 : portalPrices[i - 20]);
        }

        // Props returns the screenshot maker so that BuildUI can give it the canvas it creates.
        BuildUI(game, Props(spline));
    }

    /// <summary>
    /// Builds one gate template: a 1 by 4 collider, a Gates component with its colour, four pieces
    /// that each have a 3D Rigidbody and a renderer wired to mesh1 to mesh4, whatever the kind
    /// callback adds, and a Ring child last.
    /// </summary>
    static GameObject Gate(string name, Color look, Action<Gates> kind)
    {
        GameObject gate = Make(name);
        gate.AddComponent<Collider2D>().size = new Vector2(1, 4);
        Gates g = gate.AddComponent<Gates>();
        g.BaseColor = look;
        g.TargetColor = Color.white;
        MeshRenderer[] pieces = new MeshRenderer[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject piece = Make("Piece" + i, gate.transform);
            piece.AddComponent<Rigidbody>();
            pieces[i] = piece.AddComponent<MeshRenderer>();
        }
        g.mesh1 = pieces[0];
        g.mesh2 = pieces[1];
        g.mesh3 = pieces[2];
        g.mesh4 = pieces[3];
        // kind runs after the pieces are wired, so any particle children it adds sit after Piece0
        // to Piece3 and before Ring.
        kind(g);
        Make("Ring", gate.transform);
        // The finished object becomes a prefab, which Build stores in one of the level creator's
        // gate lists.
        return Engine.MakePrefab(gate);
    }

    // The glass and the collectable stand on the track between the first gates, where a swing flies through them.
    static ScreenShotMaker Props(Spline track)
    {
        Baloon baloon = Add<Baloon>("Baloon", null);
        // The balloon is a static body 6 units along and 2 units above the start of the track.
        baloon.transform.position = track.GetPositionOnSpline(0) + new Vector3(6, 2, 0);
        baloon.body = baloon.gameObject.AddComponent<Rigidbody2D>();
        baloon.body.bodyType = RigidbodyType2D.Static;

        glass pane = Add<glass>("Glass", null);
        pane.transform.position = track.GetPositionOnSpline(0.04f);
        pane.BreakParticles = Particles("Shards", pane.transform);
        pane.gameObject.AddComponent<MeshRenderer>();
        pane.gameObject.AddComponent<Collider2D>().size = new Vector2(1, 4);

        Collectable coin = Add<Collectable>("Collectable", null);
        coin.transform.position = track.GetPositionOnSpline(0.06f);
        coin.ps = Particles("Sparkle", coin.transform);
        coin.mesh = coin.gameObject.AddComponent<MeshRenderer>();
        coin.gameObject.AddComponent<Collider2D>();

        Camera camera = Add<Camera>("Main Camera", null);
        camera.transform.position = new Vector3(0, 0, -10);
        camera.backgroundColor = new Color(0.1f, 0.1f, 0.2f);
        ScreenShotMaker shots = Add<ScreenShotMaker>("ScreenShots", null);
        // These private ScreenShotMaker fields are set by name; a misspelt name makes GetField
        // return null, and Set then throws NullReferenceException.
        Set(shots, "camera", camera);
        // Render targets of 1242×2208 and 2048×2732 pixels, each with a 24-bit depth buffer.
        Set(shots, "iPhonePlus", new RenderTexture(1242, 2208, 24));
        Set(shots, "iPadPro", new RenderTexture(2048, 2732, 24));
        return shots;
    }

    static void BuildUI(RopeSwingGame game, ScreenShotMaker shots)
    {
        Canvas canvas = Add<Canvas>("Canvas", null);
        Transform root = canvas.transform;
        UI ui = canvas.gameObject.AddComponent<UI>();
        ui.click = Sound("Click", root);
        Set(shots, "canvas", canvas);

        game.MMUI = Make("MMUI", root);
        game.Logo = Label("Logo", game.MMUI.transform, "ROPE SWING").gameObject;
        ShopUI shopUI = Add<ShopUI>("ShopScreen", root, false);
        ui.shop = shopUI.gameObject;
        // Opening the shop runs two listeners: the shop screen is switched on first, then
        // openBalls runs on the active screen.
        Button("Shop", game.MMUI.transform, () => ui.shop.SetActive(true), shopUI.openBalls);
        Button("RestartGameNormalMode", game.MMUI.transform, game.RestartGameNormalMode);
        Button("RestartGameAchievements", game.MMUI.transform, game.RestartGameAchievements);
        Button("RestartGameWOF", game.MMUI.transform, game.RestartGameWOF);
        // The ad buttons fetch the ad manager's shared instance when clicked, not when the scene
        // is built.
        Button("ShowBanner", game.MMUI.transform, () => BaseGameManager<AdManager>.GetInstance().ShowBanner());
        Button("HideBanner", game.MMUI.transform, () => BaseGameManager<AdManager>.GetInstance().HideBanner());
        Button("FetchInterstitials", game.MMUI.transform, () => BaseGameManager<AdManager>.GetInstance().FetchInterstitials());
        ui.playButton = Button("Play", root, game.Play);
        game.finalBestScore = Label("BestScore", root).gameObject;

        game.InGameUI = Make("InGameUI", root, false);
        game.score = Label("Score", game.InGameUI.transform, "0.0");
        game.UIPlus = Make("UIPlus", root, false);
        game.UIPlusText = Label("PlusText", game.UIPlus.transform).gameObject;
        game.UIPlusAwesome = new List<GameObject>();
        // Combo labels for x2 to x5 go into UIPlusAwesome in that order, so index 0 holds COMBO
        // x2.
        for (int i = 2; i <= 5; i++) game.UIPlusAwesome.Add(Label("Combo" + i, root, "COMBO x" + i).gameObject);
        game.UIx2 = Label("UIx2", root, "x2", false).gameObject;
        game.newRecordUI = Label("NewRecord", root, "NEW RECORD", false).gameObject;
        game.newRecordText = Label("RecordScore", game.newRecordUI.transform).gameObject;
        // One label serves as both the game's and the UI's restart text.
        game.restartText = ui.restartText = Label("RestartText", root, "GAME OVER", false).gameObject;
        ui.restartButton = Button("Continue", root, game.OpenLevelScreenUI);
        // The Button helper always makes active objects, so the Continue button is hidden
        // afterwards.
        ui.restartButton.SetActive(false);

        ui.revive = Make("RevivePanel", root, false);
        Label("ReviveText", ui.revive.transform, "Watch a video for a second chance?");
        Button("Revive", ui.revive.transform, () => BaseGameManager<AdManager>.GetInstance().ShowRewardedVideo(), game.Revive);
        ui.rateUs = Make("RateUs", root, false);
        Label("RateText", ui.rateUs.transform, "Enjoying the game? Rate us!");
        Button("Later", ui.rateUs.transform, () => ui.rateUs.SetActive(false));

        ui.LevelUI = Make("LevelUI", root, false);
        ui.levelText = Label("Level", ui.LevelUI.transform);
        ui.levelProgressText = Label("Progress", ui.LevelUI.transform);
        ui.moneyText = Label("Money", ui.LevelUI.transform);
        ui.newLevel = Label("NewLevel", ui.LevelUI.transform, "NEW LEVEL!", false).gameObject;
        Button("Restart", ui.LevelUI.transform, game.Restart);

        popUp pop = Add<popUp>("PopUp", root, false);
        pop.type = Label("Task", pop.transform);
        pop.score = Label("Progress", pop.transform);
        pop.sprite = Add<Image>("Picture", pop.transform);
        pop.sprites = new List<Sprite>();
        pop.moneyIcon = Add<Image>("MoneyIcon", pop.transform).gameObject;
        // Ok and Cancel both close the popup; only Buy calls Buy.
        pop.Ok = Button("Ok", pop.transform, pop.Close);
        pop.BuyB = Button("Buy", pop.transform, pop.Buy);
        pop.OkB = Button("Cancel", pop.transform, pop.Close);
        ui.popUp = pop;

        Transform shop = shopUI.transform;
        SkeletonGraphic ballsTab = Add<SkeletonGraphic>("BallsTab", shop);
        // Each tab is a SkeletonGraphic with a Button added, and that pairing is what makes
        // Commands.Describe print its alpha.
        ballsTab.gameObject.AddComponent<Button>().onClick.AddListener(shopUI.openBalls);
        SkeletonGraphic portalsTab = Add<SkeletonGraphic>("PortalsTab", shop);
        portalsTab.gameObject.AddComponent<Button>().onClick.AddListener(shopUI.openPortals);
        Set(shopUI, "buttonBalls", ballsTab);
        Set(shopUI, "buttonPortals", portalsTab);
        Set(shopUI, "comingSoon", Add<Animator>("ComingSoon", shop).gameObject);
        // 21 ball buttons, one per skin made in Build, and one portal button per portal colour.
        Skins balls = ShopList("Balls", shop, 21, false);
        Set(shopUI, "ballsMenu", balls.gameObject);
        Set(shopUI, "portalsMenu", ShopList("Portals", shop, portalLooks.Length, true).gameObject);
        Button("Close", shop, balls.CloseSkins);
    }

    /// <summary>
    /// Builds one scrolling shop list: a Skins component whose private fields are set by
    /// reflection, and count ShopButtons named Ball0, Ball1… or Portal0, Portal1…, each with btnId
    /// equal to its index. The ball list starts active and the portal list inactive.
    /// </summary>
    static Skins ShopList(string name, Transform shop, int count, bool portals)
    {
        Skins list = Add<Skins>(name, shop, !portals);
        // The list's own RectTransform is its skin holder, the object whose anchored y
        // Commands.Describe reports as the scroll position.
        Set(list, "skinHolder", list.gameObject.AddComponent<RectTransform>());
        Set(list, "skins", new List<GameObject>());
        Set(list, "minScroll", 0f);
        // Scroll range: 0 to 1200 for balls, 0 to 200 for portals.
        Set(list, "maxScroll", portals ? 200f : 1200f);
        for (int id = 0; id < count; id++)
        {
            ShopButton button = Add<ShopButton>((portals ? "Portal" : "Ball") + id, list.transform);
            Add<SkeletonGraphic>("Icon", button.transform);
            button.overlay = Add<SkeletonGraphic>("Overlay", button.transform);
            Make("Picture", button.transform);
            if (portals)
            {
                // Only portal buttons get a price, hidden at first; Commands.Describe prints it
                // only once it is active.
                button.Price = Make("Price", button.transform, false);
                button.PriceText = Label("PriceText", button.Price.transform);
            }
            Add<SkeletonGraphic>("Frame", button.transform);
            button.btnId = id;
            button.isPortals = portals;
        }
        return list;
    }

    /// <summary>
    /// Builds the spineboy scene: a camera, a skeleton with five named bones, the model, input and
    /// target controller on one object, and a ConstrainedCamera that follows it.
    /// </summary>
    static void BuildSpineboy()
    {
        Camera camera = Add<Camera>("Main Camera", null);
        camera.transform.position = new Vector3(0, 2, -10);
        SkeletonAnimation spineboy = Add<SkeletonAnimation>("Spineboy", null);
        // The target controller's bone, crosshair, has to be among these, because Commands.Show
        // looks it up by name.
        foreach (string bone in new[] { "root", "hip", "torso", "head", "crosshair" }) spineboy.Skeleton.bones.Add(new Spine.Bone(bone));
        SpineboyBeginnerModel model = spineboy.gameObject.AddComponent<SpineboyBeginnerModel>();
        model.skeletonAnimation = spineboy;
        spineboy.gameObject.AddComponent<SpineboyBeginnerInput>().model = model;
        SpineboyTargetController target = spineboy.gameObject.AddComponent<SpineboyTargetController>();
        target.skeletonAnimation = spineboy;
        target.boneName = "crosshair";
        target.camera = camera;
        // The offset, min and max all keep z at -10, the camera's own starting z.
        ConstrainedCamera follow = camera.gameObject.AddComponent<ConstrainedCamera>();
        follow.target = spineboy.transform;
        follow.offset = new Vector3(0, 2, -10);
        follow.min = new Vector3(-8, 0, -10);
        follow.max = new Vector3(8, 6, -10);
    }
}
