/*
 * An order bubble showing a fuel-type icon and an amount. ShowCloudType plays the bubble's Idle
 * animation and remembers the type. Only when Idle ends does the end handler pick the sprite for
 * that colour, so the icon appears after the bubble animation. HideCloud clears the sprite and
 * plays Idle3, and the amount text is set separately through ShowFuelCount.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

namespace Refill
{
    public class Cloud: MonoBehaviour
    {
        [SerializeField] SkeletonAnimation cloud = null;                    //Обдло
        [SerializeField] SpriteRenderer spriteRendererTypeFuelType = null;  //Спрайт типа топлива
        [SerializeField] Text textFuelCountUI = null;                       //Текст количества топлива

        [Header("Colors")]
        [SerializeField] Sprite red;                        //Облако красного цвета
        [SerializeField] Sprite blue;                       //Облако синего цвета
        [SerializeField] Sprite yellow;                     //Облако желтого цвета
        [SerializeField] Sprite green;                      //Облако зеленого цвета

        /// <summary>
        /// Stored by ShowCloudType and read when Idle ends, then passed to typeSelect as a
        /// parameter.
        /// </summary>
        FuelType type;

        void Start()
        {
            // The icon stays hidden until the first ShowCloudType turns it on; HideCloud clears
            // the sprite but leaves the object active.
            spriteRendererTypeFuelType.gameObject.SetActive(false);
        }

        void OnEnable()
        {
            // Initialised on each enable before subscribing, and unsubscribed in OnDisable, so a
            // disabled cloud reacts to no end events.
            cloud.Initialize(false);
            cloud.state.End += onEndAnim;
        }


        void OnDisable()
        {
            cloud.state.End -= onEndAnim;
        }

        /// <summary>
        /// Показать тип облако
        /// </summary>
        /// <param name="type">тип облака</param>
        public void ShowCloudType(FuelType type)
        {
            spriteRendererTypeFuelType.gameObject.SetActive(true);

            this.type = type;

            cloud.state.SetAnimation(0, "Idle", false);
        }

        /// <summary>
        /// Показать количество топлива
        /// </summary>
        /// <param name="fuelCount">количество топлива</param>
        public void ShowFuelCount(int fuelCount)
        {
            textFuelCountUI.text = fuelCount.ToString();
        }


        public void HideCloud()
        {
            spriteRendererTypeFuelType.sprite = null;
            cloud.state.SetAnimation(0, "Idle3", false);
        }

        void onEndAnim(TrackEntry trackEntry)
        {
            // Only the end of Idle sets the icon; Idle3 from HideCloud ends without effect here.
            if (trackEntry.animation.name.Equals("Idle"))
            {
                typeSelect(type);
            }
        }

        /// <summary>
        /// A type with no case leaves the current sprite unchanged.
        /// </summary>
        void typeSelect(FuelType type)
        {
            switch (type)
            {
                case FuelType.red:
                    spriteRendererTypeFuelType.sprite = red;
                    break;
                case FuelType.blue:
                    spriteRendererTypeFuelType.sprite = blue;
                    break;
                case FuelType.yellow:
                    spriteRendererTypeFuelType.sprite = yellow;
                    break;
                case FuelType.green:
                    spriteRendererTypeFuelType.sprite = green;
                    break;
            }
        }
    }
}
