/*
 * Switches the shop between its ball and portal skin lists, showing one menu and hiding the other,
 * and dims the inactive tab's SkeletonGraphic to 35% alpha. In GAME_TIP_TAP the portal tab plays a
 * coming-soon animation instead of switching.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopUI : MonoBehaviour {
	[SerializeField]
	private Spine.Unity.SkeletonGraphic buttonBalls;
	[SerializeField]
	private Spine.Unity.SkeletonGraphic buttonPortals;
	[SerializeField]
	private GameObject ballsMenu;
	[SerializeField]
	private GameObject portalsMenu;
	[SerializeField]
	private GameObject comingSoon;
	public bool isInBalls = true;

	private void Start () {
		buttonBalls.Initialize (false);
		buttonPortals.Initialize (false);
		UpdateButtonVisual ();
	}

	private void UpdateButtonVisual () {
		if (isInBalls) {
			buttonBalls.color = Color.white;
			buttonPortals.color = new Color (1f, 1f, 1f, 0.35f);
		} else {
			buttonBalls.color = new Color (1f, 1f, 1f, 0.35f);
			buttonPortals.color = Color.white;
		}
	}

	public void openBalls () {
		isInBalls = true;
		portalsMenu.SetActive (false);
		ballsMenu.SetActive (true);
		UpdateButtonVisual ();
	}

	public void openPortals () {
		if (RopeSwingGame.Instance.gameId == GameType.GAME_TIP_TAP) {
			// Playing from time 0 replays the notice from its start on every tap.
			comingSoon.GetComponent<Animator> ().Play ("Base Layer.SkinsComingSoon", 0, 0f);
		} else {
			isInBalls = false;
			portalsMenu.SetActive (true);
			ballsMenu.SetActive (false);
			UpdateButtonVisual ();
		}
	}
}
