/*
 * Drives the game's extras through the Play helpers, where Start builds a scene and Do runs host
 * commands in order and returns their printed text. Each test then checks that text or the live
 * objects: ad readiness, Tenjin connections, screenshot files on disk, the swinging props and the
 * Spine example scene. State read between calls, such as the ad manager or a found component,
 * refers to whatever the latest Start built.
 */
using System;
using System.IO;
using Spine.Unity.Examples;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Ads, analytics, screenshots, the scene's props and the Spine examples, played through host/.</summary>
public class ExtrasTests
{
    /// <summary>
    /// Looked up on every use rather than cached, so after each Start it names the manager that
    /// GetInstance returns then.
    /// </summary>
    static AdManager Ads => BaseGameManager<AdManager>.GetInstance();

    [Fact]
    public void RewardedVideosAreFetchedFromTheStartAndBannersAndInterstitialsAnswerTheirButtons()
    {
        Start();
        Do("wait 0.1");
        Assert.True(Ads.HasRewardedVideoReady());
        Assert.Contains("created at TopCenter and shown", Do("click ShowBanner"));
        Assert.Contains("_BANNER_SANDBOX_AD_UNIT_ID hidden", Do("click HideBanner"));
        Assert.Contains("_BANNER_SANDBOX_AD_UNIT_ID shown", Do("click ShowBanner"));
        Do("click FetchInterstitials");
        Assert.True(Ads.HasIntersitialReady());
        // No death has happened yet, so the host answers that there is no Revive button to click.
        Assert.Contains("no button Revive", Do("click Revive"));
        // Touching a wall kills the player, and the 0.5 s wait lets the revive offer appear before
        // it is clicked; reviving plays a video and starts a new video fetch.
        string output = Do("click Play", "touch wall", "wait 0.5", "click Revive");
        Assert.Contains("plays", output);
        Assert.Contains("FetchVideos", output);
        Assert.True(Ads.HasRewardedVideoReady());
    }

    [Fact]
    public void TenjinConnectsAtStartAndOnEachResumeButNotOnPause()
    {
        Assert.Contains("Tenjin: connect", Start() + Do("wait 0.1"));
        Assert.DoesNotContain("Tenjin: connect", Do("pause"));
        Assert.Contains("Tenjin: connect", Do("resume"));
    }

    /// <summary>
    /// PNG files start with an 8-byte signature and then the IHDR chunk, whose 4-byte length and
    /// 4-byte type put the big-endian width at bytes 16 to 19 and the height at 20 to 23; for
    /// example 1242 is stored as 0, 0, 4, 218.
    /// </summary>
    static (int, int) PngSize(string file)
    {
        byte[] b = File.ReadAllBytes(Path.Combine(Data, file));
        return ((b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19], (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23]);
    }

    [Fact]
    public void KeyCWritesBothScreenshotsNumberedAcrossRuns()
    {
        Start();
        Do("key C", "wait 0.1");
        Assert.Equal((1242, 2208), PngSize("iPhonePlus_1.png"));
        Assert.Equal((2048, 2732), PngSize("iPadPro_1.png"));
        // Saving and then restarting from Data carries the screenshot counter over, so the second
        // key press writes files numbered 2 instead of overwriting those numbered 1.
        PlayerPrefs.Save();
        Start(savedIn: Data);
        Do("key C", "wait 0.1");
        Assert.True(File.Exists(Path.Combine(Data, "iPhonePlus_2.png")) && File.Exists(Path.Combine(Data, "iPadPro_2.png")));
    }

    [Fact]
    public void PropsFallBreakOnceAndSpin()
    {
        Start();
        Rigidbody2D baloon = Engine.Find("Baloon").GetComponent<Rigidbody2D>();
        float y = baloon.transform.position.y;
        // While pressed, the balloon turns dynamic and falls more than one unit in half a second;
        // on release it turns static and stays exactly where it stopped.
        Do("press", "wait 0.5");
        Assert.True(baloon.bodyType == RigidbodyType2D.Dynamic && baloon.transform.position.y < y - 1);
        Do("release");
        y = baloon.transform.position.y;
        Do("wait 0.5");
        Assert.True(baloon.bodyType == RigidbodyType2D.Static && baloon.transform.position.y == y);
        glass pane = Engine.Find("Glass").GetComponent<glass>();
        Do("touch Glass");
        Assert.True(pane.BreakParticles.isPlaying && !pane.GetComponent<MeshRenderer>().enabled);
        Collectable coin = Engine.Find("Collectable").GetComponent<Collectable>();
        Do("touch Collectable");
        Assert.True(coin.ps.isPlaying && !coin.mesh.enabled && Game.collectable.isPlaying);
        // Clearing the flags by hand means a second touch that set any of them again would show
        // up, proving the glass and the coin react only once.
        pane.BreakParticles.isPlaying = coin.ps.isPlaying = Game.collectable.isPlaying = false;
        Do("touch Glass", "touch Collectable");
        Assert.False(pane.BreakParticles.isPlaying || coin.ps.isPlaying || Game.collectable.isPlaying);
        Transform spinning = SkinManager.Instance.ActiveSkin().transforms[0];
        Quaternion before = spinning.localRotation;
        Do("wait 0.2");
        Assert.NotEqual(before.z, spinning.localRotation.z);
    }

    [Fact]
    public void SpineboyWalksFacesJumpsShootsAndAimsWhileTheCameraFollows()
    {
        Start(GameScene.Spineboy);
        SpineboyBeginnerModel boy = UnityEngine.Object.FindObjectOfType<SpineboyBeginnerModel>();
        // Half a second of full right input carries him past x 1.5, facing right with the skeleton
        // unflipped.
        Do("axis Horizontal 1", "wait 0.5");
        Assert.True(boy.transform.position.x > 1.5f && !boy.facingLeft && !boy.skeletonAnimation.Skeleton.FlipX);
        // A brief left input is enough to turn him, and 0.2 s of held jump lifts him off the
        // ground.
        Do("axis Horizontal -1", "axis Horizontal 0", "hold Jump", "wait 0.2");
        Assert.True(boy.facingLeft && boy.skeletonAnimation.Skeleton.FlipX && !boy.isGrounded && boy.transform.position.y > 0);
        Do("let Jump", "wait 1");
        Assert.True(boy.isGrounded && boy.transform.position.y == 0);
        Do("hold Fire1", "wait 0.4", "let Fire1");
        // Holding fire for 0.4 s yields exactly two shots.
        Assert.Equal(2, boy.shots);
        string show = Do("move 540 960", "show");
        Assert.Contains("facing left, on the ground, shots 2", show);
        Assert.Contains("bone crosshair at", show);
        Assert.Contains("camera at", show);
    }

    [Fact]
    public void JumpingOnceInTheAirTheShotCooldownTheMirroredBoneAndTheCameraClamp()
    {
        Start(GameScene.Spineboy);
        SpineboyBeginnerModel boy = UnityEngine.Object.FindObjectOfType<SpineboyBeginnerModel>();
        // The second jump press comes while he is still airborne, and he stays below 1.6, so it
        // gives no second jump.
        Do("hold Jump", "wait 0.3", "let Jump", "hold Jump", "wait 0.3");
        Assert.True(!boy.isGrounded && boy.transform.position.y < 1.6f);
        // The first shot fires as soon as fire is pressed; the second comes only after the
        // cooldown, somewhere between 0.2 and 0.3 s of holding.
        Do("let Jump", "wait 1", "hold Fire1", "wait 0.2");
        Assert.Equal(1, boy.shots);
        Do("wait 0.1");
        Assert.Equal(2, boy.shots);
        Spine.Bone bone = boy.skeletonAnimation.Skeleton.FindBone("crosshair");
        // A pointer at 740, right of the 540 centre, puts the crosshair bone at a positive x;
        // turning left should mirror it to about minus that value, within 0.3.
        Do("let Fire1", "move 740 960");
        float x = bone.x;
        Do("axis Horizontal -1", "axis Horizontal 0");
        Assert.True(x > 0 && Math.Abs(bone.x + x) < 0.3f);
        // Six seconds of walking right takes him past x 20 while the camera stops at x 8.
        Do("axis Horizontal 1", "wait 6");
        Camera camera = UnityEngine.Object.FindObjectOfType<Camera>();
        Assert.True(boy.transform.position.x > 20 && Math.Abs(camera.transform.position.x - 8) < 0.01f);
    }
}
