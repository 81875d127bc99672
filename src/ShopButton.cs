/*
 * Drives one button in the shop's ball or portal skin list. It shows whether its skin is selected,
 * unlocked or locked, shrinks while pressed, and on a tap either selects the skin or opens a popup
 * that explains how to unlock it. The Skins list currently shown receives pointer down and up from
 * every button so it can tell taps from drags. After a press or a tap, it calls ChangeColor(true)
 * on all its buttons, while Update calls ChangeColor unforced every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShopButton : EventTrigger {
	/// <summary>
	/// Captured once in Awake; Update always scales from it, so the press shrink never compounds.
	/// </summary>
	private Vector3 startScale;
	private bool pointerDown;
	/// <summary>
	/// Seconds of press, kept between 0 and 0.1; the button is drawn at (1 - downTimer) of its
	/// start scale, so a full press gives 90%.
	/// </summary>
	private float downTimer;
	public int btnId;
	public Spine.Unity.SkeletonGraphic overlay;
	public ShopBtnState state;
	public bool isPortals;
	public GameObject Price;
	public Text PriceText;

	private void Awake () {
		// Child 0 and the last child each hold a SkeletonGraphic; the last child is the frame that
		// ChangeColor tints and animates.
		transform.GetChild (0).GetComponent<Spine.Unity.SkeletonGraphic> ().Initialize (false);
		transform.GetChild (transform.childCount - 1).GetComponent<Spine.Unity.SkeletonGraphic> ().Initialize (false);
		transform.GetChild (transform.childCount - 1).GetComponent<Spine.Unity.SkeletonGraphic> ().AnimationState.SetAnimation (0, "frame_small_idle", true);
		startScale = transform.localScale;
		// Forced, so the price layout and the selected frame's animation are set up before the
		// first frame.
		ChangeColor (true);
	}

	private void Update () {
		if (pointerDown) {
			// Climbs while held and is clamped at 0.1; after release it falls by deltaTime to 0,
			// so the button takes about 0.1 s to return to full size.
			if (downTimer < 0.1f)
				downTimer += Time.deltaTime;
			else
				downTimer = 0.1f;
		} else if (downTimer > 0f)
			downTimer = Mathf.Max (0f, downTimer - Time.deltaTime);
		else
			downTimer = 0f;
		transform.localScale = startScale * (1f - downTimer);
		// Unforced, so selection changes made elsewhere show up without a tap, while the price
		// badge and the selected frame's animation restart wait for a forced call.
		ChangeColor ();
	}

	/// <summary>
	/// The first matching case decides the look and the state: the selected skin, then button 0,
	/// then a finished unlock challenge, otherwise locked. Only forced calls reset the price layout
	/// and restart the selected frame's animation.
	/// </summary>
	public void ChangeColor (bool forced = false) {
		Color color = overlay.color;
		if (isPortals) {
			// Undoes any price layout first, so a button that is no longer locked loses its badge;
			// the locked branch below puts it back.
			if (Price && forced) {
				transform.GetChild (1).localPosition = Vector3.zero;
				transform.GetChild (2).localPosition = Vector3.zero;
				Price.SetActive (false);
			}
			// Checked first, so the selected skin is drawn plain white even when it is also button
			// 0 or unlocked.
			if (btnId == SkinManager.Instance.currentSkinPortal) {
				color.a = 0;
				overlay.color = color;
				transform.GetChild (transform.childCount - 1).GetComponent<Spine.Unity.SkeletonGraphic> ().color = Color.white;
				state = ShopBtnState.ST_Active;
				if (forced) {
					Spine.TrackEntry trackEntry = transform.GetChild (transform.childCount - 1).GetComponent<Spine.Unity.SkeletonGraphic> ().AnimationState.SetAnimation (0, "frame_small_idle", true);
					trackEntry.timeScale = 1f;
				}
			} else if (btnId == 0) {
				transform.GetChild (transform.childCount - 1).GetComponent<Spine.Unity.SkeletonGraphic> ().color = new Color (1, 0.88f, 0.46f, .5f);
				Spine.TrackEntry trackEntry = transform.GetChild (transform.childCount - 1).GetComponent<Spine.Unity.SkeletonGraphic> ().AnimationState.SetAnimation (0, "frame_small_idle", true);
				// Restarted at 0.1 s on every call; since Update calls this each frame, the frame
				// stays near that pose instead of playing.
				trackEntry.trackTime = 0.1f;
				color.a = 0;
				overlay.color = color;
				state = ShopBtnState.ST_Active;
			} else if (ChallengeManager.GetInstance ().isChallengeDone (20 + btnId - 1)) {
				transform.GetChild (transform.childCount - 1).GetComponent<Spine.Unity.SkeletonGraphic> ().color = new Color (1f, 0.88f, 0.46f, 0.5f);
				Spine.TrackEntry trackEntry = transform.GetChild (transform.childCount - 1).GetComponent<Spine.Unity.SkeletonGraphic> ().AnimationState.SetAnimation (0, "frame_small_idle", true);
				trackEntry.trackTime = 0.1f;
				color.a = 0;
				overlay.color = color;
				state = ShopBtnState.ST_Active;
			} else {
				color.a = 0.5f;
				overlay.color = color;
				transform.GetChild (transform.childCount - 1).GetComponent<Spine.Unity.SkeletonGraphic> ().color = new Color (1, 0.88f, 0.46f, 0.5f);
				Spine.TrackEntry trackEntry = transform.GetChild (transform.childCount - 1).GetComponent<Spine.Unity.SkeletonGraphic> ().AnimationState.SetAnimation (0, "frame_white", true);
				trackEntry.trackTime = 0.1f;
				// Only the portal list in GAME_PORTALS_FORTUNE shows a price, read at the same
				// index as the challenge, and children 1 and 2 move up 14 units to make room for
				// it.
				if (Price && RopeSwingGame.Instance.gameId == GameType.GAME_PORTALS_FORTUNE && forced) {
					PriceText.text = ChallengeManager.GetInstance ().price[20 + btnId - 1].ToString ();
					Price.SetActive (true);
					transform.GetChild (1).localPosition = new Vector3 (0, 14f, 0);
					transform.GetChild (2).localPosition = new Vector3 (0, 14f, 0);
				}
				state = ShopBtnState.ST_Inactive;
			}
		} else {
			if (btnId == SkinManager.Instance.currentSkin) {
				color.a = 0;
				overlay.color = color;
				transform.GetChild (transform.childCount - 1).GetComponent<Spine.Unity.SkeletonGraphic> ().color = Color.white;
				state = ShopBtnState.ST_Active;
				if (forced) {
					Spine.TrackEntry trackEntry = transform.GetChild (transform.childCount - 1).GetComponent<Spine.Unity.SkeletonGraphic> ().AnimationState.SetAnimation (0, "frame_small_idle", true);
					trackEntry.timeScale = 1f;
				}
			} else if (btnId == 0) {
				transform.GetChild (transform.childCount - 1).GetComponent<Spine.Unity.SkeletonGraphic> ().color = new Color (1, 0.88f, 0.46f, .5f);
				Spine.TrackEntry trackEntry = transform.GetChild (transform.childCount - 1).GetComponent<Spine.Unity.SkeletonGraphic> ().AnimationState.SetAnimation (0, "frame_small_idle", true);
				trackEntry.trackTime = 0.1f;
				color.a = 0;
				overlay.color = color;
				state = ShopBtnState.ST_Active;
			} else if (ChallengeManager.GetInstance ().isChallengeDone (btnId - 1)) {
				transform.GetChild (transform.childCount - 1).GetComponent<Spine.Unity.SkeletonGraphic> ().color = new Color (1, 0.88f, 0.46f, .5f);
				Spine.TrackEntry trackEntry = transform.GetChild (transform.childCount - 1).GetComponent<Spine.Unity.SkeletonGraphic> ().AnimationState.SetAnimation (0, "frame_small_idle", true);
				trackEntry.trackTime = 0.1f;
				color.a = 0;
				overlay.color = color;
				state = ShopBtnState.ST_Active;
			} else {
				color.a = 0.5f;
				overlay.color = color;
				transform.GetChild (transform.childCount - 1).GetComponent<Spine.Unity.SkeletonGraphic> ().color = new Color (1, 0.88f, 0.46f, 0.5f);
				Spine.TrackEntry trackEntry = transform.GetChild (transform.childCount - 1).GetComponent<Spine.Unity.SkeletonGraphic> ().AnimationState.SetAnimation (0, "frame_white", true);
				trackEntry.trackTime = 0.1f;
				state = ShopBtnState.ST_Inactive;
			}
		}
	}

	/// <summary>
	/// Starts the press shrink and lets Skins begin tracking a drag; the refresh redraws every
	/// button in that list with forced set.
	/// </summary>
	public override void OnPointerDown (PointerEventData data) {
		pointerDown = true;
		Skins.Instance.OnPointerDown ();
		Skins.Instance.UpdateButtons ();
	}

	/// <summary>
	/// Leaving the button ends only its shrink; Skins keeps tracking the pointer until pointer up.
	/// </summary>
	public override void OnPointerExit (PointerEventData data) {
		pointerDown = false;
	}

	public override void OnPointerUp (PointerEventData data) {
		// A tap counts only if the list was not dragged since pointer down.
		if (!Skins.Instance.isPointerMoved) {
			UI.Instance.click.Play ();
			if (isPortals) {
				if (state == ShopBtnState.ST_Active) {
					// needRestart makes CloseSkins reload the scene after a portal is chosen.
					SkinManager.Instance.SetSkinPortal (btnId);
					UI.Instance.needRestart = true;
				} else {
					// The goal text is the localized description with XXX replaced by the target
					// value.
					string newGoal1 = LocalizationManager.GetInstance ().GetString (ChallengeManager.GetInstance ().tasks[20 + btnId - 1].description).Replace ("XXX", ChallengeManager.GetInstance ().tasks[20 + btnId - 1].value.ToString ());
					if (RopeSwingGame.Instance.gameId == GameType.GAME_PORTALS_FORTUNE) {
						// In this mode the popup compares money with the price, for example
						// 150/500, instead of showing challenge progress.
						UI.Instance.popUp.ShowPopUp (string.Empty, RopeSwingGame.Instance.money + "/" + ChallengeManager.GetInstance ().price[20 + btnId - 1].ToString (), -1, btnId, ChallengeManager.GetInstance ().price[20 + btnId - 1]);
					} else {
						// Progress is shown as counter/target, for example 3/10.
						UI.Instance.popUp.ShowPopUp (newGoal1, ChallengeManager.GetInstance ().challengeCounter[20 + btnId - 1].ToString () + "/" + ChallengeManager.GetInstance ().tasks[20 + btnId - 1].value.ToString (), -1, -1, -1);
					}
				}
			} else {
				if (state == ShopBtnState.ST_Active)
					SkinManager.Instance.SetSkin (btnId);
				else {
					string newGoal = LocalizationManager.GetInstance ().GetString (ChallengeManager.GetInstance ().tasks[btnId - 1].description).Replace ("XXX", ChallengeManager.GetInstance ().tasks[btnId - 1].value.ToString ());
					UI.Instance.popUp.ShowPopUp (newGoal, ChallengeManager.GetInstance ().challengeCounter[btnId - 1].ToString () + "/" + ChallengeManager.GetInstance ().tasks[btnId - 1].value.ToString (), -1, -1, -1);
				}
			}
			// Redraws all buttons forced, so the new selection and any badges appear at once.
			Skins.Instance.UpdateButtons ();
		}
		// Called even after a drag, so Skins stops following the pointer and the list coasts on
		// its last speed under friction.
		Skins.Instance.OnPointerUp ();
		pointerDown = false;
	}
}
