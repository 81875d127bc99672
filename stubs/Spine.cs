// Stand-in for Spine's runtime (Spine, Spine.Unity): it keeps the skeleton's bones, flip and animation state, and draws nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        public string animationName;
        public bool loop;
        public float trackTime, timeScale = 1;
    }

    public class AnimationState
    {
        public readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
        /// <summary>
        /// This stub accepts any animation name, unlike Spine's SetAnimation, which throws for a
        /// name missing from the skeleton data.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
            tracks[trackIndex] = new TrackEntry { animationName = animationName, loop = loop };
    }

    public class Bone
    {
        public readonly string name;
        public float x, y;
        public Bone(string name) { this.name = name; }
        public void SetPosition(Vector3 position) { x = position.x; y = position.y; }
    }

    public class Skeleton
    {
        public readonly List<Bone> bones = new List<Bone>();
        public bool FlipX;
        public Bone FindBone(string boneName) => bones.Find(b => b.name == boneName);
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        public Color color = Color.white;
        public AnimationState AnimationState;
        public void Initialize(bool overwrite) { if (overwrite || AnimationState == null) AnimationState = new AnimationState(); }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public Skeleton Skeleton = new Skeleton();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineBoneAttribute : Attribute
    {
        public readonly string dataField;
        public SpineBoneAttribute(string dataField = "") { this.dataField = dataField; }
    }
}
