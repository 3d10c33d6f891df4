/*
 * Opens the scene named by a Scenes value through one loader that Instance creates on first read,
 * on its own GameObject marked DontDestroyOnLoad so that it survives the loads it starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace OBTAVEL_Prototype
{
    public class SceneLoader : MonoBehaviour
    {
        public enum TransitionMethod
        {
            Default
        }

        private static SceneLoader instance;

        public static SceneLoader Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("SceneLoader").AddComponent<SceneLoader>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }

        public void SwitchToScene(Scenes scene, TransitionMethod method = TransitionMethod.Default)
        {
            SceneManager.LoadScene(scene.ToString());
        }
    }
}
