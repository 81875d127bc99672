/*
 * Shows a reusable popup with a title, score text, an optional sprite and, for a shop item, a
 * price with a money icon and buy buttons. ShowPopUp fills these in and stores the item id and
 * price. Buy later reads them to take the money, set the portal skin and mark the matching
 * challenge done. Close hides the popup and plays the click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class popUp : MonoBehaviour {

    public Text type;
    public Text score;
    public Image sprite;
    public List<Sprite> sprites;
    public GameObject moneyIcon;
    public GameObject Ok;
    public GameObject BuyB;
    public GameObject OkB = null;

    /// <summary>
    /// Set by ShowPopUp, where -1 means the popup is not about an item; Buy uses it.
    /// </summary>
    private int itemid;
    private int priceLocal;
    private bool isBuyActive;
	// Use this for initialization
	void Start () {
	
	}

    public void ShowPopUp(string strT, string strS, int spriteId = -1, int id = -1, int price = -1)
    {
        gameObject.SetActive(true);

        type.text = strT;
        score.text = strS;

        if (moneyIcon != null)
        {
            // With an item id, the money icon and score sit at y 0, and the icon shows only in the
            // portals game. Without one, both move to y -110 and the icon is hidden.
            if (id != -1)
            {
                Vector3 pos = moneyIcon.transform.localPosition;
                pos.y = 0;
                moneyIcon.transform.localPosition = pos;
                pos = score.transform.localPosition;
                pos.y = 0;
                score.transform.localPosition = pos;
                moneyIcon.SetActive(RopeSwingGame.Instance.gameId == GameType.GAME_PORTALS_FORTUNE);
            }
            else
            {
                Vector3 pos = moneyIcon.transform.localPosition;
                pos.y = -110;
                moneyIcon.transform.localPosition = pos;
                pos = score.transform.localPosition;
                pos.y = -110;
                score.transform.localPosition = pos;
                moneyIcon.SetActive(false);
            }
        }

        priceLocal = price;

        itemid = id;

        if (Ok)
        {
            Ok.SetActive(true);
        }

        if (BuyB)
        {
            BuyB.SetActive(false);
        }

        if (OkB)
        {
            OkB.SetActive(false);
        }

        // The buy buttons replace Ok only when the item has an id, the game is the portals one,
        // and the money covers the price.
        if (RopeSwingGame.Instance.money >= price && RopeSwingGame.Instance.gameId == GameType.GAME_PORTALS_FORTUNE && id != -1)
        {
            Ok.SetActive(false);
            BuyB.SetActive(true);
            OkB.SetActive(true);
        }

        if (spriteId != -1)
        {
            sprite.sprite = sprites[spriteId];
            sprite.gameObject.SetActive(true);
        }
        else
        {
            sprite.gameObject.SetActive(false);
        }
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
        UI.Instance.click.Play();
    }

    public void Buy()
    {
        RopeSwingGame.Instance.AddMoney(-priceLocal);
        SkinManager.Instance.SetSkinPortal(itemid);
        // Item 1 maps to challenge 20, and item 3 to challenge 22.
        ChallengeManager.GetInstance().challengeDone[20 + itemid - 1] = true;
        ChallengeManager.GetInstance().Save();
        Skins.Instance.UpdateButtons();
        UI.Instance.needRestart = true;
        Close();
        UI.Instance.click.Play();
    }
}
