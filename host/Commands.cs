/*
 * Drives a headless run of the game from typed lines. Start registers the scenes that GameScene
 * builds, loads one and steps a first frame. Each later Run call parses one line, feeds it to the
 * input, the UI or the contacts, and then advances the engine. Show and Describe read the live
 * objects back into text, one line per fact, so a script can alternate commands with show to check
 * their effect. All commands share one frame length and the engine's single clock, so the order of
 * lines in a script is the order of events in the game.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Spine.Unity;
using Spine.Unity.Examples;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The player's input and the physics' contacts, one typed command at a time. Every command but show and wait runs
/// one frame (1/60 s) after it; wait runs its seconds of frames.
/// </summary>
public static class Commands
{
    /// <summary>
    /// One engine step; wait turns seconds into a count of these steps.
    /// </summary>
    const float Frame = 1f / 60;

    public static void Start(string scene)
    {
        GameScene.Register();
        // GameScene.Register has to run first so that the scene name, Game or spineboy, has a
        // builder.
        Engine.Load(scene);
        // The first step lets the newly built objects run once before any command reads or drives
        // them.
        Engine.Step(Frame);
    }

    public static void Run(string line)
    {
        // Runs of spaces collapse, so "move  10   20" still gives three words; a blank line or one
        // starting with # is skipped without stepping a frame.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        // arg rejoins everything after the command word with single spaces, for names and key
        // codes that span several words.
        string arg = string.Join(" ", w.Skip(1));
        switch (w[0])
        {
            // show prints and returns before the step at the end, so reading the state never
            // advances time.
            case "show": Console.Write(Show()); return;
            case "wait":
                // Seconds round to whole frames: wait 0.5 gives 30 steps, wait 0.01 rounds 0.6 up
                // to 1 step, and wait 0 or a negative value steps nothing.
                for (int i = (int)Math.Round(Number(w[1]) * 60); i > 0; i--) Engine.Step(Frame);
                return;
            case "press":
                // The pointer moves only when both x and y are given; otherwise the press happens
                // where the pointer already is.
                if (w.Length == 3) Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0);
                Input.SetMouse(true);
                break;
            case "release": Input.SetMouse(false); break;
            case "move": Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0); break;
            // The match ignores case, so key space and key Space give the same KeyCode; a name
            // that is not a KeyCode throws from Enum.Parse.
            case "key": Input.PressKey(Enum.Parse<KeyCode>(arg, true)); break;
            case "axis": Input.SetAxis(w[1], Number(w[2])); break;
            case "hold": Input.SetButton(arg, true); break;
            case "let": Input.SetButton(arg, false); break;
            case "pause": Engine.Broadcast("OnApplicationPause", true); break;
            case "resume": Engine.Broadcast("OnApplicationPause", false); break;
            // The cast truncates toward zero, so money 12.7 adds 12.
            case "money": RopeSwingGame.Instance.AddMoney((int)Number(arg)); break;
            case "click":
                Button button = Engine.Find(arg)?.GetComponent<Button>();
                // Errors print and return before the step at the end, so a failed command costs no
                // frame.
                if (button == null) { Console.WriteLine("no button " + arg + " on the screen"); return; }
                button.onClick.Invoke();
                break;
            case "tap":
            case "down":
            case "up":
                ShopButton shopButton = Engine.Find(arg)?.GetComponent<ShopButton>();
                if (shopButton == null) { Console.WriteLine("no shop button " + arg + " on the screen"); return; }
                // The event carries the current mouse position, which an earlier press or move may
                // have set.
                PointerEventData pointer = new PointerEventData { position = Input.mousePosition };
                // tap runs both halves, down only OnPointerDown and up only OnPointerUp, so a long
                // press can be split over down, wait and up.
                if (w[0] != "up") shopButton.OnPointerDown(pointer);
                if (w[0] != "down") shopButton.OnPointerUp(pointer);
                break;
            case "touch":
                GameObject other = Target(arg);
                if (other == null) { Console.WriteLine("nothing called " + arg + " to touch"); return; }
                // The contact always pairs the player's object with the target.
                Engine.Touch(RopeSwingGame.Instance.gameObject, other);
                break;
            default:
                // Any unrecognised word prints this list and returns without a step.
                Console.WriteLine("commands: press [x y], release, move x y, wait S, key C, axis NAME V, hold NAME, let NAME, click NAME, " +
                    "tap NAME, down NAME, up NAME, touch ring|wall|NAME, pause, resume, money N, show, quit");
                return;
        }
        // Every input command that gets here advances exactly one frame, so its effect shows in
        // the next show.
        Engine.Step(Frame);
    }

    /// <summary>
    /// Invariant culture makes the dot the decimal separator whatever the machine's locale; text
    /// that is not a number throws FormatException.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // ring: the gate of the next ring on the track; wall: the wall piece nearest the player.
    static GameObject Target(string name)
    {
        // rings[0] counts as the next ring and its parent as the gate holding it; an empty list
        // gives null, which Run reports as nothing to touch.
        if (name == "ring") return LevelCreator.Instance.rings.Count > 0 ? LevelCreator.Instance.rings[0].transform.parent.gameObject : null;
        if (name == "wall")
        {
            Vector3 p = RopeSwingGame.Instance.transform.position;
            // Only active objects tagged Wall count, ranked by straight distance to the player;
            // when none is active the result is null.
            return Engine.Objects.Where(g => g.tag == "Wall" && g.activeInHierarchy).OrderBy(g => (g.transform.position - p).magnitude).FirstOrDefault();
        }
        return Engine.Find(name);
    }

    /// <summary>What the screen shows now.</summary>
    public static string Show()
    {
        StringBuilder s = new StringBuilder();
        // The spineboy scene is recognised by its model component; when one exists only its two
        // lines are written, and the rope game's objects are never looked up.
        SpineboyBeginnerModel model = UnityEngine.Object.FindObjectOfType<SpineboyBeginnerModel>();
        if (model != null)
        {
            SpineboyTargetController target = model.GetComponent<SpineboyTargetController>();
            // The bone is the one the target controller names, crosshair in the scene GameScene
            // builds.
            Spine.Bone bone = model.skeletonAnimation.Skeleton.FindBone(target.boneName);
            s.AppendLine("spineboy at " + model.transform.position + ", facing " + (model.facingLeft ? "left" : "right") +
                (model.isGrounded ? ", on the ground" : ", jumping") + ", shots " + model.shots);
            s.AppendLine("bone " + bone.name + " at " + new Vector2(bone.x, bone.y) + ", camera at " + target.camera.transform.position);
            return s.ToString();
        }
        RopeSwingGame game = RopeSwingGame.Instance;
        Rigidbody2D body = game.GetComponent<Rigidbody2D>();
        DistanceJoint2D joint = game.GetComponent<DistanceJoint2D>();
        // Three rope states in order: an enabled joint with a body attached gives its length to
        // two decimals and the anchor's position; otherwise a running rope coroutine means the
        // rope is still flying; otherwise there is none.
        string rope = joint.enabled && joint.connectedBody != null ? "on a rope of " + joint.distance.ToString("F2", CultureInfo.InvariantCulture) + " to " + joint.connectedBody.transform.position
            : game.ropeCoroutine != null ? "rope flying" : "no rope";
        s.AppendLine("player at " + game.transform.position + ", velocity " + body.velocity + ", " + body.bodyType + ", " + rope + (game.isDied ? ", exploded" : ""));
        List<GameObject> rings = LevelCreator.Instance.rings;
        if (rings.Count > 0)
            s.AppendLine("next ring: " + rings[0].transform.parent.name + " at " + rings[0].transform.position + ", " + rings.Count + " rings on the track, colours " +
                LevelCreator.Instance.colorScheme + ", combo " + game.currentRingScore);
        // Progress is the level score against the level number times 100, so level 3 with 125.5
        // points reads (125.5/300).
        s.AppendLine("variant " + game.gameId + ", ball " + SkinManager.Instance.currentSkin + ", portal " + SkinManager.Instance.currentSkinPortal +
            ", money " + game.money + ", level " + game.currentLevel + " (" + game.currentLevelScore.ToString("F1", CultureInfo.InvariantCulture) + "/" + game.currentLevel * 100 + ")");
        // These objects are found by the names GameScene.Props gives them, so renaming one there
        // breaks show.
        Rigidbody2D baloon = Engine.Find("Baloon").GetComponent<Rigidbody2D>();
        s.AppendLine("baloon at " + baloon.transform.position + " " + baloon.bodyType + ", glass " + (Engine.Find("Glass").GetComponent<MeshRenderer>().enabled ? "whole" : "broken") +
            ", collectable " + (Engine.Find("Collectable").GetComponent<MeshRenderer>().enabled ? "there" : "taken") + ", ball turned " + SkinManager.Instance.ActiveSkin().transforms[0].localRotation);
        Transform canvas = UI.Instance.transform;
        // Each direct child of the UI canvas becomes one line, and a child with nothing visible in
        // its subtree is left out.
        for (int i = 0; i < canvas.childCount; i++)
        {
            List<string> parts = new List<string>();
            Describe(canvas.GetChild(i), parts);
            if (parts.Count > 0) s.AppendLine(canvas.GetChild(i).name + ": " + string.Join(" ", parts));
        }
        return s.ToString();
    }

    /// <summary>
    /// Collects what a visible UI subtree shows, depth first in child order: non-empty texts in
    /// quotes, buttons in brackets, animator states, scroll positions and the states of shop
    /// buttons.
    /// </summary>
    static void Describe(Transform t, List<string> parts)
    {
        GameObject g = t.gameObject;
        // An inactive object hides its whole subtree, so nothing under it is listed.
        if (!g.activeInHierarchy) return;
        Text text = g.GetComponent<Text>();
        if (text != null && text.text != "") parts.Add("\"" + text.text + "\"");
        if (g.GetComponent<Button>() != null)
        {
            SkeletonGraphic tab = g.GetComponent<SkeletonGraphic>();
            // A button that also has a SkeletonGraphic, as the shop tabs do, adds its alpha, e.g.
            // [BallsTab 1.00].
            parts.Add("[" + g.name + (tab != null ? " " + tab.color.a.ToString("F2", CultureInfo.InvariantCulture) : "") + "]");
        }
        Animator animator = g.GetComponent<Animator>();
        if (animator != null && animator.state != null) parts.Add(g.name + " plays " + animator.state);
        RectTransform list = g.GetComponent<RectTransform>();
        // Any RectTransform reports its anchored y to one decimal; in the scene GameScene builds,
        // only the shop lists have one.
        if (list != null) parts.Add(g.name + " scrolled to " + list.anchoredPosition.y.ToString("F1", CultureInfo.InvariantCulture) + ":");
        ShopButton shopButton = g.GetComponent<ShopButton>();
        if (shopButton != null)
        {
            // A portal button compares its id with the current portal, a ball button with the
            // current ball.
            bool selected = shopButton.btnId == (shopButton.isPortals ? SkinManager.Instance.currentSkinPortal : SkinManager.Instance.currentSkin);
            // Labels are tried in order: selected wins, then id 0 is the default item, then the
            // button's state decides between unlocked and locked; the price is added only while
            // the Price object is active.
            parts.Add(g.name + "(" + (selected ? "selected" : shopButton.btnId == 0 ? "default" : shopButton.state == ShopBtnState.ST_Active ? "unlocked" : "locked") +
                (shopButton.Price != null && shopButton.Price.activeSelf ? " " + shopButton.PriceText.text + " coins" : "") + ")");
            // Returning here keeps the button's children, such as its price text, from being
            // listed a second time.
            return;
        }
        for (int i = 0; i < t.childCount; i++) Describe(t.GetChild(i), parts);
    }
}
