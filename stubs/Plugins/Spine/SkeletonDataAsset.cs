// Stand-in for spine-unity's SkeletonDataAsset (Esoteric Software), namespace Spine.Unity. The skeleton data is
// art, which is missing: a scene setup fills this placeholder with the animations the scripts play (name,
// duration, keyframed events at a time). An animation it does not list plays for
// DefaultDuration seconds with no events. An asset (UnityEngine.Object): Instantiate shares it, as Unity does.
using System.Collections.Generic;

namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object
    {
        public const float DefaultDuration = 1f;

        private readonly Dictionary<string, Spine.Animation> animations = new Dictionary<string, Spine.Animation>();

        public SkeletonDataAsset AddAnimation(string animationName, float duration)
        {
            animations[animationName] = new Spine.Animation(animationName, duration);
            return this;
        }

        public SkeletonDataAsset AddEvent(string animationName, string eventName, float time)
        {
            FindAnimation(animationName).events.Add(new Spine.Event(time, new EventData(eventName)));
            return this;
        }

        internal Spine.Animation FindAnimation(string animationName)
        {
            Spine.Animation animation;
            if (!animations.TryGetValue(animationName, out animation))
            {
                animation = new Spine.Animation(animationName, DefaultDuration);
                animations[animationName] = animation;
            }
            return animation;
        }
    }
}
