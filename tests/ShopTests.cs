/*
 * Exercises challenges and the shop through the Play helpers, mixing host commands such as clicks,
 * taps and drags with direct calls on Tasks, the challenge manager, to set progress. Tests check
 * challenge counters and completion, the tiers that a best score opens, persistence across a saved
 * restart, and the shop's tabs, button states, pop-ups, scrolling, buying and rebuilding of the
 * level. Each test begins with Start, so no state carries over unless it is saved and reloaded
 * from Data.
 */
using UnityEngine;
using Xunit;
using static Play;
using CT = ChallengeManager.ChallengeType;

/// <summary>Challenges and the shop, played through host/.</summary>
public class ShopTests
{
    /// <summary>
    /// Finds the shop button by its object name in the live scene each time it is called.
    /// </summary>
    static ShopButton Button(string name) => Engine.Find(name).GetComponent<ShopButton>();

    [Fact]
    public void ChallengesMoveWithTheGameAndSurviveARestartOfTheProgramButNotAModeButton()
    {
        Start();
        // One ring, one death and one revive leave the first five counters at 1, 1, 0, 0, 1,
        // finish tasks 9 and 20, and unlock two challenges.
        Do("click Play", "touch ring", "wait 0.1", "touch wall", "wait 0.5", "click Revive");
        Assert.Equal(new[] { 1, 1, 0, 0, 1 }, Tasks.challengeCounter.GetRange(0, 5));
        Assert.True(Tasks.isChallengeDone(9) && Tasks.isChallengeDone(20) && Tasks.challengeUnlocked == 2);
        // A claimed reward and the counters survive a save and reload, but a mode button resets
        // them.
        Tasks.ClaimReward(9);
        PlayerPrefs.Save();
        Start(savedIn: Data);
        Assert.True(Tasks.challengeCounter[0] == 1 && Tasks.isChallengeDone(9) && Tasks.isChallengeDone(20) && Tasks.challengeRewarded[9]);
        Do("click RestartGameNormalMode");
        Assert.True(Tasks.challengeCounter[0] == 0 && !Tasks.isChallengeDone(9) && !Tasks.challengeRewarded[9]);
    }

    [Fact]
    public void HarderTiersOpenByBestScoreAndTheEaselVariantClosesTheLastTasks()
    {
        Start();
        Assert.True(Tasks.ChallengeAvailable(0) && !Tasks.ChallengeAvailable(10) && !Tasks.ChallengeAvailable(15));
        // A best score of 200 opens the tier at index 10, and 300 opens the one at 15; the easel
        // variant keeps 19 open but closes 20.
        PlayerPrefs.SetFloat("bestScoreNew", 200);
        Assert.True(Tasks.ChallengeAvailable(10) && !Tasks.ChallengeAvailable(15));
        PlayerPrefs.SetFloat("bestScoreNew", 300);
        Assert.True(Tasks.ChallengeAvailable(15) && Tasks.ChallengeAvailable(20));
        Game.gameId = GameType.GAME_EASEL;
        Assert.True(Tasks.ChallengeAvailable(19) && !Tasks.ChallengeAvailable(20));
    }

    [Fact]
    public void StreaksAreOverwrittenOthersAddUpAndATaskIsDoneOnlyAtItsTarget()
    {
        Start();
        // Streak points replace the counter, so 2 then 4 leaves 4; plain points add up, so 9, then
        // 1 and 5 give 10, stopping at the target and finishing task 0.
        Tasks.ChallengePointsEarned(CT.CT_Circles_In_Row, 2, true);
        Tasks.ChallengePointsEarned(CT.CT_Circles_In_Row, 4, true);
        Tasks.ChallengePointsEarned(CT.CT_Circles, 9);
        Assert.True(Tasks.challengeCounter[1] == 4 && Tasks.challengeCounter[0] == 9 && !Tasks.isChallengeDone(0));
        Tasks.ChallengePointsEarned(CT.CT_Circles, 1);
        Tasks.ChallengePointsEarned(CT.CT_Circles, 5);
        Assert.True(Tasks.challengeCounter[0] == 10 && Tasks.isChallengeDone(0) && Tasks.challengeCounter[20] == 1);
    }

    [Fact]
    public void InTheFortuneVariantOnlyBallTasksFinishByPlay()
    {
        Start();
        Do("click RestartGameWOF");
        // In the fortune variant, finishing task 9 still counts toward counter 20 without
        // completing task 20.
        Tasks.ChallengePointsEarned(CT.CT_Second_Chance_Count, 1);
        Assert.True(Tasks.isChallengeDone(9) && Tasks.challengeCounter[20] == 1 && !Tasks.isChallengeDone(20));
    }

    [Fact]
    public void ShopTabsButtonStatesSelectionAndTheTaskPopUp()
    {
        Start();
        Do("click Shop");
        Assert.True(Shown("Balls") && !Shown("Portals") && Shown("BallsTab"));
        Do("click PortalsTab");
        Assert.True(Shown("Portals") && !Shown("Balls"));
        // The inactive tab is dimmed below half alpha.
        Assert.True(Engine.Find("BallsTab").GetComponent<Spine.Unity.SkeletonGraphic>().color.a < 0.5f);
        Do("click BallsTab");
        // Ten circles unlock the second ball but not the third; tapping Ball1 swaps the skin and
        // rope objects in the scene.
        Tasks.ChallengePointsEarned(CT.CT_Circles, 10);
        Assert.True(Button("Ball0").state == ShopBtnState.ST_Active && Button("Ball2").state == ShopBtnState.ST_Inactive);
        Do("tap Ball1");
        Assert.True(SkinManager.Instance.currentSkin == 1 && Engine.Find("Skin1") != null && Engine.Find("Skin0") == null && Engine.Find("Rope1") != null);
        Do("tap Ball2");
        // A locked ball shows its task and progress with only an Ok button, and the image stays
        // hidden while the pop-up has no sprites; adding one makes it show.
        Assert.True(Text("Task") == "Break 5 rings in a row" && Text("Progress") == "0/5" && Shown("Ok") && !Shown("Buy") && !UI.Instance.popUp.sprite.gameObject.activeSelf);
        UI.Instance.popUp.sprites.Add(new Sprite());
        UI.Instance.popUp.ShowPopUp("Task", "Progress", 0);
        Assert.True(UI.Instance.popUp.sprite.gameObject.activeSelf);
        Do("click Ok");
        // In the tip-tap variant, the portals tab keeps the balls list and plays the coming-soon
        // animation.
        Game.gameId = GameType.GAME_TIP_TAP;
        Do("click PortalsTab");
        Assert.True(Shown("Balls") && Engine.Find("ComingSoon").GetComponent<Animator>().state == "Base Layer.SkinsComingSoon");
    }

    [Fact]
    public void DraggingTheListScrollsWithMomentumWithinItsLimitsAndSelectsNothing()
    {
        Start();
        Tasks.ChallengePointsEarned(CT.CT_Circles, 10);
        // A 70-point drag upward keeps scrolling after release without selecting the ball it
        // started on.
        Do("click Shop", "move 0 0", "down Ball1", "move 0 70", "up Ball1");
        RectTransform list = Engine.Find("Balls").GetComponent<RectTransform>();
        float released = list.anchoredPosition.y;
        Do("wait 0.2");
        Assert.True(SkinManager.Instance.currentSkin == 0 && released > 0 && list.anchoredPosition.y > released);
        // A 2000-point drag settles at the limit of 1200 within two seconds.
        Do("down Ball1", "move 0 2000", "up Ball1", "wait 2");
        Assert.Equal(1200, list.anchoredPosition.y);
        Do("tap Ball1");
        Assert.Equal(1, SkinManager.Instance.currentSkin);
    }

    [Fact]
    public void FortuneBuysAPortalOnlyWhenAffordableAndItStaysBought()
    {
        Start();
        Do("click RestartGameWOF", "click Shop", "click PortalsTab");
        // With no money, the 50-coin portal shows progress 0/50 and Ok; with 60, it offers Buy,
        // which leaves 10 and marks the level for a rebuild.
        Assert.Equal("50", Button("Portal1").PriceText.text);
        Do("tap Portal1");
        Assert.True(Text("Progress") == "0/50" && Shown("Ok") && !Shown("Buy"));
        Do("click Ok", "money 60", "tap Portal1");
        Assert.True(Shown("Buy") && Shown("Cancel") && !Shown("Ok"));
        Do("click Buy");
        Assert.True(Game.money == 10 && SkinManager.Instance.currentSkinPortal == 1 && UI.Instance.needRestart && !Shown("PopUp"));
        Do("click Close");
        Assert.True(Game.money == 10 && Tasks.isChallengeDone(20) && SkinManager.Instance.currentSkinPortal == 1);
    }

    [Fact]
    public void ClosingTheShopAfterANewPortalLookRebuildsTheLevelWithIt()
    {
        Start();
        RopeSwingGame before = Game;
        Do("click Shop", "click Close");
        Assert.True(Game == before && !Shown("ShopScreen"));
        // Unlocking skins lets Portal1 be chosen; closing the shop then builds a new game whose
        // gates take the colour of plainGates[1], while closing without a change keeps the same
        // game.
        Tasks.ChallengePointsEarned(CT.CT_Skins, 1);
        Do("click Shop", "click PortalsTab", "tap Portal1", "click Close");
        Gates gate = LevelCreator.Instance.rings[0].transform.parent.GetComponent<Gates>();
        Assert.True(Game != before && !Shown("ShopScreen"));
        Assert.Equal(LevelCreator.Instance.plainGates[1].GetComponent<Gates>().BaseColor.b, gate.BaseColor.b);
    }
}
