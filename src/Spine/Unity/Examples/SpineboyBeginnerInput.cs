/*
 * Reads Unity input each frame and passes it to the model's Try methods, which decide what each
 * request does.
 */
using UnityEngine;

namespace Spine.Unity.Examples {
	public class SpineboyBeginnerInput : MonoBehaviour {
		public SpineboyBeginnerModel model;
		public string horizontalAxis = "Horizontal";
		public string attackButton = "Fire1";
		public string jumpButton = "Jump";

		/// <summary>
		/// In the editor, fills an empty model field from the same GameObject.
		/// </summary>
		void OnValidate () {
			if (model == null)
				model = GetComponent<SpineboyBeginnerModel>();
		}

		void Update () {
			if (model == null) return;

			float horizontalInput = Input.GetAxisRaw(horizontalAxis);
			model.TryMove(horizontalInput);

			// Attack is requested every frame the button is held, while jump is requested only on
			// the frame the button goes down.
			bool attackInput = Input.GetButton(attackButton);
			if (attackInput) model.TryShoot();

			bool jumpInput = Input.GetButtonDown(jumpButton);
			if (jumpInput) model.TryJump();
		}
	}
}
