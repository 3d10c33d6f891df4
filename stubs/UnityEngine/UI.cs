// Stand-in for the Unity engine: UnityEngine.UI (Text, Image, Button, Slider, ScrollRect), UnityEngine.Events,
// UnityEngine.SceneManagement and UnityEngine.EventSystems. A UI object's transform is a RectTransform.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }

        internal UnityEvent Copy() { return new UnityEvent { listeners = new List<UnityAction>(listeners) }; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    // onClick is wired by the scene as the inspector would; a click calls it when the button is interactable.
    public class Button : Selectable
    {
        public Events.UnityEvent onClick { get; private set; } = new Events.UnityEvent();

        internal override Component CloneComponent()
        {
            var b = (Button)base.CloneComponent();
            b.onClick = onClick.Copy();
            return b;
        }
    }

    public class Slider : Selectable
    {
        public float value { get; set; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : Behaviour
    {
        public float horizontalNormalizedPosition { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // At the end of the current frame (see Engine.LoadScene).
        public static void LoadScene(string sceneName) { Engine.LoadSceneAtEndOfFrame(sceneName); }

        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}
