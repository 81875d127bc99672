using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's screens around the run: the play button, restart, the revive offer, the rate-us prompt, the level menu
/// of the fortune variant, the pop-up and the shop.
/// </summary>
public class UI : BaseSceneManager<UI>
{
    public GameObject playButton;
    public GameObject restartButton;
    public GameObject restartText;
    public GameObject revive;
    public GameObject rateUs;
    public GameObject LevelUI;
    public Text levelText;
    public Text levelProgressText;
    public Text moneyText;
    public GameObject newLevel;
    public GameObject shop;
    public popUp popUp;
    public AudioSource click;
    // Set when the portal look changes, so closing the shop rebuilds the level with it.
    public bool needRestart;
    public bool newLevelAchieved;

    public void ShowPlayButton()
    {
        playButton.SetActive(true);
    }

    public void HidePlayButton()
    {
        playButton.SetActive(false);
    }

    public void ShowRestart()
    {
        restartButton.SetActive(true);
    }

    public void HideRestart()
    {
        restartButton.SetActive(false);
        restartText.SetActive(false);
    }

    public void ShowRevive()
    {
        revive.SetActive(true);
    }

    public void HideRevive()
    {
        revive.SetActive(false);
    }

    public void StartRateUs()
    {
        rateUs.SetActive(true);
    }

    /// <summary>
    /// Shows the level, the progress toward currentLevel × 100 and the money; the new-level banner shows once per level.
    /// </summary>
    public void OpenLevelMenu()
    {
        RopeSwingGame game = RopeSwingGame.Instance;
        LevelUI.SetActive(true);
        levelText.text = "LEVEL " + game.currentLevel;
        levelProgressText.text = game.currentLevelScore.ToString("F1") + "/" + (game.currentLevel * 100);
        moneyText.text = game.money.ToString();
        newLevel.SetActive(newLevelAchieved);
        newLevelAchieved = false;
    }
}
