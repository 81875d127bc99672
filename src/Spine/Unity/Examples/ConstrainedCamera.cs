/*
 * Moves this object after each frame's updates toward the target plus an offset, clamped to a
 * min/max box and eased in.
 */
using UnityEngine;

namespace Spine.Unity.Examples {
	public class ConstrainedCamera : MonoBehaviour {
		public Transform target;
		public Vector3 offset;
		public Vector3 min;
		public Vector3 max;
		public float smoothing = 5f;

		void LateUpdate () {
			Vector3 destination = target.position + offset;
			destination.x = Mathf.Clamp(destination.x, min.x, max.x);
			destination.y = Mathf.Clamp(destination.y, min.y, max.y);
			destination.z = Mathf.Clamp(destination.z, min.z, max.z);
			// The factor is smoothing times deltaTime, so with 5 and 0.02 s the camera closes 10%
			// of the remaining gap each frame.
			transform.position = Vector3.Lerp(transform.position, destination, smoothing * Time.deltaTime);
		}
	}
}
