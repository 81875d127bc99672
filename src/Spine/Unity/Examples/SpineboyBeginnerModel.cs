using System.Collections;
using UnityEngine;

namespace Spine.Unity.Examples {
	/// <summary>
	/// Spineboy's state as its input drives it: where it stands, which way it faces, whether it is in the air, and
	/// the shots it has fired.
	/// </summary>
	public class SpineboyBeginnerModel : MonoBehaviour {
		public SkeletonAnimation skeletonAnimation;
		public float moveSpeed = 4f;
		public float jumpSpeed = 8f;
		public float gravity = 20f;
		public float shootInterval = 0.25f;
		public bool facingLeft;
		public bool isGrounded = true;
		public int shots;
		float lastShootTime = float.NegativeInfinity;

		/// <summary>
		/// Moves along x by speed (from -1 to 1) and faces that way; the skeleton is flipped when facing left.
		/// </summary>
		public void TryMove (float speed) {
			if (speed != 0) {
				facingLeft = speed < 0;
				skeletonAnimation.Skeleton.FlipX = facingLeft;
			}
			transform.position += new Vector3(speed * moveSpeed * Time.deltaTime, 0, 0);
		}

		/// <summary>
		/// Jumps only from the ground; a press in the air does nothing.
		/// </summary>
		public void TryJump () {
			if (!isGrounded) return;
			StartCoroutine(Jump());
		}

		IEnumerator Jump () {
			isGrounded = false;
			float ground = transform.position.y;
			float velocity = jumpSpeed;
			while (velocity > 0 || transform.position.y > ground) {
				yield return null;
				velocity -= gravity * Time.deltaTime;
				transform.position += new Vector3(0, velocity * Time.deltaTime, 0);
			}
			transform.position = new Vector3(transform.position.x, ground, transform.position.z);
			isGrounded = true;
		}

		/// <summary>
		/// Fires at most once per shootInterval, however often it is asked.
		/// </summary>
		public void TryShoot () {
			if (Time.time - lastShootTime < shootInterval) return;
			lastShootTime = Time.time;
			shots++;
		}
	}
}
