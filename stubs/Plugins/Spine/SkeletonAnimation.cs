// Stand-in for spine-unity's SkeletonAnimation (Esoteric Software), namespace Spine.Unity: the component that holds
// a skeleton and its animation state and advances the state with the frames (times state.TimeScale) while it is
// active and enabled. Set skeletonDataAsset, AnimationName and loop before the component wakes (as the inspector
// would): Awake (or an earlier Initialize) starts that animation on track 0.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string AnimationName;
        public bool loop;

        [NonSerialized]
        public Skeleton skeleton;
        [NonSerialized]
        public Spine.AnimationState state;
        private bool initialized;

        // Both exist from the start, so scripts may subscribe before this component wakes.
        public SkeletonAnimation()
        {
            skeleton = new Skeleton();
            state = new Spine.AnimationState(FindAnimation);
        }

        private void Awake()
        {
            Initialize(false);
        }

        // Starts the starting animation (once, unless overwrite).
        public void Initialize(bool overwrite)
        {
            if (initialized && !overwrite)
            {
                return;
            }
            initialized = true;
            if (!string.IsNullOrEmpty(AnimationName))
            {
                state.SetAnimation(0, AnimationName, loop);
            }
        }

        private Spine.Animation FindAnimation(string animationName)
        {
            if (skeletonDataAsset != null)
            {
                return skeletonDataAsset.FindAnimation(animationName);
            }
            return new Spine.Animation(animationName, SkeletonDataAsset.DefaultDuration);
        }

        private void Update()
        {
            state.Update(Time.deltaTime);
        }
    }

    public static class SkeletonExtensions
    {
        public static void SetColor(this Slot slot, Color color)
        {
            slot.Color = color;
        }
    }
}
