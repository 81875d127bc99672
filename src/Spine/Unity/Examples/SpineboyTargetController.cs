/*
 * Makes a named Spine bone follow the mouse: the screen point is turned into world space, then
 * into the skeleton's local space, and written to the bone each frame.
 */
using UnityEngine;

namespace Spine.Unity.Examples {
	public class SpineboyTargetController : MonoBehaviour {
		public SkeletonAnimation skeletonAnimation;
		[SpineBone(dataField: "skeletonAnimation")]
		public string boneName;
		public Camera camera;

		Bone bone;

		void OnValidate () {
			if (skeletonAnimation == null)
				skeletonAnimation = GetComponent<SkeletonAnimation>();
		}

		/// <summary>
		/// The bone is looked up by name only once, so Update relies on Start having found it.
		/// </summary>
		void Start () {
			bone = skeletonAnimation.Skeleton.FindBone(boneName);
		}

		void Update () {
			var mousePosition = Input.mousePosition;
			// mouse/touch position in world space
			Vector3 worldPoint = camera.ScreenToWorldPoint(mousePosition);
			Vector3 localPosition = skeletonAnimation.transform.InverseTransformPoint(worldPoint);
			// Mirrors x when the skeleton is flipped so the bone still lands under the cursor.
			if (skeletonAnimation.Skeleton.FlipX)
				localPosition.x *= -1;
			bone.SetPosition(localPosition);
		}
	}
}
