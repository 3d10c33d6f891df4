using Spine;
using UnityEngine;

// The scene's one animation manager; it is told when the animations it follows end.
public abstract class AnimationManagerBase<T> : MonoBehaviour
{
    protected static T instance;

    public static T Instance
    {
        get { return instance; }
    }

    public abstract void OnEndAnim(TrackEntry trackEntry);
}
