/*
 * Plays whole runs through the Play helpers: Start builds a scene, Do feeds host commands such as
 * clicks, presses, touches and waits, and each test then checks visibility, texts, physics
 * components and saved preferences. Timings in the command lists decide where the swinging ball is
 * when something happens, so changing the level or the swing speed can shift them. PassRing and
 * the other helpers are used as they stand. Start with savedIn reloads preferences saved earlier,
 * and a Start without it begins from none.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>A whole run, played through host/: menu, swing, score, rings, death, revive, restart and the variants.</summary>
public class RunTests
{
    [Fact]
    public void MenuShowsBestScoreAndPlaySwapsItForTheGame()
    {
        Start();
        Assert.True(Shown("MMUI") && Shown("Play") && !Shown("BestScore") && !Shown("InGameUI"));
        Assert.True(Game.GetComponent<DistanceJoint2D>().enabled);
        // The best score only appears on the menu after it is saved and the scene is started again
        // from Data.
        PlayerPrefs.SetFloat("bestScoreNew", 42.5f);
        PlayerPrefs.Save();
        Start(savedIn: Data);
        Assert.Equal("BEST 42.5", Text("BestScore"));
        Do("click Play");
        Assert.True(Shown("InGameUI") && !Shown("MMUI") && !Shown("Play") && !Shown("BestScore"));
    }

    [Fact]
    public void HoldingReelsInAndSwingsReleasingFliesAndANewPressThrowsANewRope()
    {
        Start();
        // The press after Play throws a rope; the first half second lets it attach before the
        // joint and its anchor are read.
        Do("click Play", "press", "wait 0.5");
        DistanceJoint2D joint = Game.GetComponent<DistanceJoint2D>();
        Rigidbody2D body = Game.GetComponent<Rigidbody2D>();
        Rigidbody2D anchor = joint.connectedBody;
        float length = joint.distance;
        Vector3 before = Game.transform.position;
        Do("wait 0.5");
        // While held, the body is kinematic, the joint keeps shortening, and the ball moves more
        // than one unit in half a second.
        Assert.True(body.isKinematic && joint.distance < length && (Game.transform.position - before).magnitude > 1);
        Do("release", "wait 0.3");
        Assert.True(!joint.enabled && body.bodyType == RigidbodyType2D.Dynamic && body.velocity.y < 0);
        // A fresh press in the air throws a new rope, which after 1.5 s is attached to an anchor
        // other than the first.
        Do("press", "wait 1.5");
        Assert.True(joint.enabled && joint.connectedBody != anchor && Game.isConnected);
    }

    [Fact]
    public void PlayedWithPressAndReleaseAloneTheBallBreaksTheRingAndGlassItFliesThroughAndDiesOnTheWallItMeets()
    {
        Start();
        Gates first = LevelCreator.Instance.rings[0].transform.parent.GetComponent<Gates>();
        // The press, release and press timings are tuned so the swing carries the ball through the
        // first ring and the glass; two seconds later it has reached a wall.
        Do("click Play", "press", "wait 2.7", "release", "wait 0.3", "press", "wait 1.2");
        Assert.True(first.isBroken && Game.scoreid == 1 && Text("PlusText") == "+1" && !Engine.Find("Glass").GetComponent<MeshRenderer>().enabled);
        Assert.False(Game.isDied);
        Do("wait 2");
        Assert.True(Game.isDied && Shown("RestartText") && Shown("RevivePanel"));
    }

    [Fact]
    public void ScoreGrowsWithDistanceTheNextStretchComesPast80PercentAndTheTrackEndsInAWallBeforeItsLastRing()
    {
        Start();
        Do("click Play", "wait 1");
        // The score text is id plus scoreid with one decimal, so an id of 12.34 with one ring
        // shows 13.3.
        Assert.Equal((Game.id + Game.scoreid).ToString("F1"), Game.score.text);
        float end = LevelCreator.Instance.rings[LevelCreator.Instance.rings.Count - 1].transform.position.x;
        Do("press", "release");
        // Moving the ball to 82 % of the spline passes the 80 % mark, so a new stretch is
        // appended: the last ring lies beyond the old end and id exceeds 160.
        Game.transform.position = Game.spline.GetPositionOnSpline(0.82f);
        Do("wait 0.3");
        Assert.True(Game.id > 160 && LevelCreator.Instance.rings[LevelCreator.Instance.rings.Count - 1].transform.position.x > end);
        Assert.Equal((Game.id + Game.scoreid).ToString("F1"), Game.score.text);
        // From 96.5 % at speed 30 the ball reaches the end wall without any exception being
        // printed, and it dies with a single ring still listed.
        Game.transform.position = Game.spline.GetPositionOnSpline(0.965f);
        Game.GetComponent<Rigidbody2D>().velocity = new Vector2(30, 0);
        Assert.DoesNotContain("Exception", Do("wait 1.5"));
        Assert.True(Game.isDied && LevelCreator.Instance.rings.Count == 1);
    }

    [Fact]
    public void RingsScoreRaiseTheComboSwitchColoursAndAreRetiredWhenPassed()
    {
        Start();
        Do("click Play", "touch ring", "wait 0.1");
        Assert.True(Game.scoreid == 1 && Text("PlusText") == "+1");
        GameObject first = LevelCreator.Instance.rings[0];
        // Each PassRing retires the front ring, so the list's first entry changes to another
        // active ring.
        PassRing();
        Assert.True(LevelCreator.Instance.rings[0] != first && LevelCreator.Instance.rings[0].activeInHierarchy);
        PassRing();
        PassRing();
        Do("wait 1.5");
        // Each further touch raises the combo by one, so touches two to five score 2, 3, 4 and 5,
        // each showing its combo marker and plus text, for 15 in all with the first ring.
        for (int combo = 2; combo <= 5; combo++)
        {
            Do("touch ring", "wait 0.1");
            Assert.True(Game.currentRingScore == combo && Shown("Combo" + combo) && Text("PlusText") == "+" + combo);
        }
        Assert.Equal(1 + 2 + 3 + 4 + 5, Game.scoreid);
        // The touched ring's gate travels away and keeps moving to the right afterwards.
        Do("touch ring", "wait 0.1");
        Gates travelling = LevelCreator.Instance.rings[0].transform.parent.GetComponent<Gates>();
        Vector3 at = travelling.transform.position;
        Do("wait 0.5");
        Assert.True(travelling.isAway && travelling.transform.position.x > at.x);
        // After this touch and 1.5 s the combo has fallen back to 1.
        Do("touch ring", "wait 1.5");
        Assert.Equal(1, Game.currentRingScore);
        PassRing();
        PassRing();
        int score = Game.scoreid;
        // After two more passes, the next touched ring scores 10 and switches the colour scheme to
        // 1.
        Do("wait 1.5", "touch ring", "wait 0.1");
        Assert.True(Game.scoreid == score + 10 && Text("PlusText") == "+10" && LevelCreator.Instance.colorScheme == 1);
    }

    [Fact]
    public void GreenComboStopsAtFive()
    {
        Start();
        Do("click Play");
        for (int i = 0; i < 3; i++) PassRing();
        // Five touches after three passes score 2, 3, 4, 5 and then 5 again, for 19, because the
        // combo stops at 5.
        for (int i = 0; i < 5; i++) Do("touch ring", "wait 0.1");
        Assert.Equal(5, Game.currentRingScore);
        Assert.Equal(2 + 3 + 4 + 5 + 5, Game.scoreid);
        Assert.True(Shown("Combo5") && !Shown("Combo4"));
    }

    [Fact]
    public void TouchingAWallExplodesThePlayerAndStoresANewRecord()
    {
        Start();
        // Dying makes the body static and hides the skin; half a second later the end screen
        // shows, and the best score saved is id plus scoreid.
        Do("click Play", "wait 1", "touch wall");
        Assert.True(Game.isDied && Game.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Static && !SkinManager.Instance.ActiveSkin().gameObject.activeSelf);
        Do("wait 0.5");
        Assert.True(Shown("RestartText") && Shown("Continue") && Shown("NewRecord") && !Shown("Score"));
        Assert.Equal(Game.id + Game.scoreid, PlayerPrefs.GetFloat("bestScoreNew"));
    }

    [Fact]
    public void ABestScoreTiedIsANewRecordAndABetterOneStays()
    {
        Start();
        Do("click Play", "wait 1");
        // Setting the best to exactly the current score still counts as a new record when the
        // player dies.
        PlayerPrefs.SetFloat("bestScoreNew", Game.id + Game.scoreid);
        Do("touch wall", "wait 0.5");
        Assert.True(Shown("NewRecord"));
        Start();
        // A best of 500 that the run cannot reach stays saved and is shown as "BEST 500.0".
        PlayerPrefs.SetFloat("bestScoreNew", 500);
        Do("click Play", "wait 1", "touch wall", "wait 0.5");
        Assert.True(!Shown("NewRecord") && Text("BestScore") == "BEST 500.0" && PlayerPrefs.GetFloat("bestScoreNew") == 500);
    }

    [Fact]
    public void ReviveShowsTheVideoAndPutsThePlayerBackOnTheTrackAttached()
    {
        Start();
        Do("click Play", "wait 1", "touch wall", "wait 0.5");
        Assert.True(Shown("RevivePanel"));
        string output = Do("click Revive", "wait 0.1");
        Assert.Contains("rewarded video", output);
        // The ball should be back within 6 units, vertically, of the closest track point, with its
        // rope attached and the game waiting for Play.
        float t = Game.spline.GetClosestPoint(Game.transform.position, 5);
        Assert.True(!Game.isDied && !Game.gameStarted && Shown("Play") && !Shown("RevivePanel") && !Shown("Continue"));
        Assert.True(Game.GetComponent<DistanceJoint2D>().enabled && Mathf.Abs(Game.spline.GetPositionOnSpline(t).y - Game.transform.position.y) < 6);
        Do("click Play");
        Assert.True(Game.gameStarted);
    }

    [Fact]
    public void ReviveIsOfferedOncePerSceneForFiveSeconds()
    {
        Start();
        Do("click Play", "wait 1", "touch wall", "wait 0.5");
        // The panel is still up after a further 4.9 s and gone 0.2 s later.
        Do("wait 4.9");
        Assert.True(Shown("RevivePanel"));
        Do("wait 0.2");
        Assert.False(Shown("RevivePanel"));
        Start();
        // A second death in the same scene, after one revive, offers only Continue.
        Do("click Play", "wait 1", "touch wall", "wait 0.5", "click Revive", "click Play", "wait 0.5", "touch wall", "wait 0.5");
        Assert.True(Shown("Continue") && !Shown("RevivePanel"));
    }

    [Fact]
    public void RestartReloadsTheSceneAndCountsTheGame()
    {
        Start();
        Do("click Play", "touch ring", "wait 1", "touch wall", "wait 0.5");
        // The game count and the rounded score are recorded when Continue reloads the scene;
        // challenge counter 5 receives that score.
        int score = (int)Game.id + Game.scoreid;
        RopeSwingGame before = Game;
        string output = Do("click Continue");
        Assert.True(Game != before && Shown("MMUI") && PlayerPrefs.GetInt("sessionsCount") == 1);
        Assert.Equal(score, Tasks.challengeCounter[5]);
        Assert.Contains("Mixpanel: track Games Played {Game number: 1}", output);
        Assert.False(Shown("RateUs"));
        // With the session count set to 4 before the next Continue, the rate prompt appears; with
        // it set to 9, Continue sends the ten-games event.
        PlayerPrefs.SetInt("sessionsCount", 4);
        Do("click Play", "touch wall", "wait 0.5", "click Continue");
        Assert.True(Shown("RateUs"));
        PlayerPrefs.SetInt("sessionsCount", 9);
        Do("click Later", "click Play", "touch wall", "wait 0.5");
        Assert.Contains("Tenjin: event 10_games_played", Do("click Continue"));
    }

    [Fact]
    public void ModeButtonsWipeProgressAndTheFortuneVariantLevelsUpOnDeath()
    {
        Start();
        PlayerPrefs.SetFloat("bestScoreNew", 100);
        // The fortune mode button deletes the saved best score.
        Do("click RestartGameWOF");
        Assert.True(Game.gameId == GameType.GAME_PORTALS_FORTUNE && !PlayerPrefs.HasKey("bestScoreNew"));
        // Starting the level score at 99, the ring and the distance covered are enough to reach
        // level 2, whose bar then reads 0.0 of 200; money added afterwards survives Continue, but
        // the normal mode button clears both level and money.
        Game.currentLevelScore = 99;
        Do("click Play", "touch ring", "wait 1.5", "touch wall", "wait 0.5", "wait 5.1");
        Assert.True(Shown("LevelUI") && Shown("NewLevel") && Text("Level") == "LEVEL 2" && Text("Progress") == "0.0/200");
        Do("money 30", "click Continue");
        Assert.True(Game.gameId == GameType.GAME_PORTALS_FORTUNE && Game.currentLevel == 2 && Game.money == 30);
        Do("click RestartGameNormalMode");
        Assert.True(Game.gameId == GameType.GAME_NORMAL && Game.currentLevel == 1 && Game.money == 0);
    }

    [Fact]
    public void LevelUpNeedsMoreThanLevelTimes100AndDropsTheOverflow()
    {
        Start();
        Do("click RestartGameWOF");
        // Exactly 100 at level 1 does not level up; 150 more makes 250, which does, and the
        // surplus is dropped to 0.
        Game.AddScore(100);
        Assert.True(Game.currentLevel == 1 && Game.currentLevelScore == 100 && !UI.Instance.newLevelAchieved);
        Game.AddScore(150);
        Assert.True(Game.currentLevel == 2 && Game.currentLevelScore == 0 && UI.Instance.newLevelAchieved);
        // Opening the level menu twice leaves the new-level marker hidden.
        UI.Instance.OpenLevelMenu();
        UI.Instance.OpenLevelMenu();
        Assert.False(Shown("NewLevel"));
        Do("click RestartGameAchievements");
        // In the achievements mode, score and money are not counted, and the mode is stored under
        // gameId4.
        Game.AddScore(500);
        Game.AddMoney(10);
        Assert.True(Game.currentLevel == 1 && Game.money == 0 && PlayerPrefs.GetInt("gameId4") == (int)GameType.GAME_PORTALS_BASE);
    }
}
