using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Skins : BaseSceneManager<Skins> {
	[SerializeField]
	private RectTransform skinHolder;
	[SerializeField]
	private List<GameObject> skins;
	[SerializeField]
	private float minScroll;
	[SerializeField]
	private float maxScroll;
	private bool isPointerDown;
	public bool isPointerMoved;
	private Vector3 previousPointerPosition;
	private float currentSkinsSpeed;
	private Vector2 currentSkinsPosition;

	private void OnEnable () {
		// The shop's two lists are both Skins: the one shown is the one its buttons talk to.
		Instance = this;
		UpdateButtons ();
		currentSkinsPosition = Vector2.zero;
	}

	private void Update () {
		if (isPointerDown) {
			// Drag delta is divided by 7 to slow scrolling; speed is in units per second so the
			// same value can keep gliding after release.
			float delta = (Input.mousePosition.y - previousPointerPosition.y) / 7f;
			currentSkinsSpeed = delta / Time.deltaTime;
			// Movement either way marks a drag, so releasing after it is no tap on OnSkinClicked or a
			// button.
			if (delta != 0f)
				isPointerMoved = true;
			previousPointerPosition = Input.mousePosition;
		}
		currentSkinsPosition.y += currentSkinsSpeed * Time.deltaTime;
		// Hitting either limit stops momentum, so the list never bounces past minScroll or
		// maxScroll.
		if (currentSkinsPosition.y > maxScroll) {
			currentSkinsPosition.y = maxScroll;
			currentSkinsSpeed = 0f;
		} else if (currentSkinsPosition.y < minScroll) {
			currentSkinsPosition.y = minScroll;
			currentSkinsSpeed = 0f;
		}
		// Friction takes 1000 units per second off the speed; at 60 fps that is about 16.7 per
		// frame, and a smaller speed snaps to zero instead of changing sign.
		float friction = Time.deltaTime * 1000f;
		if (Mathf.Abs (currentSkinsSpeed) < friction)
			currentSkinsSpeed = 0f;
		else
			currentSkinsSpeed -= friction * Mathf.Sign (currentSkinsSpeed);
		skinHolder.anchoredPosition = currentSkinsPosition;
	}

	public void UpdateButtons () {
		// Every child must carry a ShopButton, or GetComponent returns null and this throws.
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild (i).GetComponent<ShopButton> ().ChangeColor (true);
	}

	public void OnSkinClicked (int n) {
		if (!isPointerMoved) {
		}
	}

	public void OnPointerDown () {
		isPointerDown = true;
		isPointerMoved = false;
		previousPointerPosition = Input.mousePosition;
	}

	public void OnPointerUp () {
		isPointerDown = false;
	}

	public void CloseSkins () {
		UI.Instance.shop.SetActive (false);
		// A new portal look needs the level built again.
		if (UI.Instance.needRestart)
			SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
	}
}
