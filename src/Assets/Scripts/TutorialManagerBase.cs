using DG.Tweening;
using UnityEngine;

// The tutorial of a game: the scene's one instance shows the hint of the state the game is in after `timeWait`
// seconds (timer), and turns it off when the player acts.
public abstract class TutorialManagerBase<T, TState> : MonoBehaviour
{
    [SerializeField]
    protected float timeWait;

    protected static T instance;
    protected Tween timer;

    public static T Instance
    {
        get { return instance; }
    }

    public abstract void SetState(TState state);

    public abstract void TurnOff();
}
