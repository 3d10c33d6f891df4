using System;
using DG.Tweening;
using UnityEngine;

namespace OBTAVEL_Prototype
{
    // A black sprite over the scene: fades in, tells who asked that the screen is black (the scene is changed
    // behind it), fades out and tells that the fade is over.
    [RequireComponent(typeof(SpriteRenderer))]
    public class FadeScreen : MonoBehaviour
    {
        [SerializeField]
        private float fadeTime = 0.5f;

        private SpriteRenderer screen;

        public Action<string> ScreenIsBlack;
        public Action<string> FadeComplite;

        private void Awake()
        {
            screen = GetComponent<SpriteRenderer>();
            screen.color = new Color(screen.color.r, screen.color.g, screen.color.b, 0);
        }

        public void Fade_Screen(string supplicant)
        {
            screen.DOFade(1, fadeTime).OnComplete(() =>
            {
                if (ScreenIsBlack != null)
                    ScreenIsBlack(supplicant);

                screen.DOFade(0, fadeTime).OnComplete(() =>
                {
                    if (FadeComplite != null)
                        FadeComplite(supplicant);
                });
            });
        }

        public void Fade_Screen_2(string supplicant)
        {
            Fade_Screen(supplicant);
        }
    }
}
