/*
 * Moves a platform and the car standing on it up or down while a control panel button is held.
 * OnEnable subscribes to the panel's press and release events. A press of "up" or "down" starts a
 * per-frame coroutine that moves the platform and the car by the same amount until the platform
 * reaches the highest or lowest marker. Releasing the button stops the movement wherever the
 * platform is. The running coroutine is kept in PlatformMovement so ButtonUp can stop it, and a
 * looping "Platform" sound plays during movement.
 */
using UnityEngine;
using System.Collections;
using Caligraphy;

namespace Painting
{
    public class PlatformManager : MonoBehaviour
    {
        [SerializeField]
        private ControlPanel controlPanel;
        [SerializeField]
        private Transform platform;
        [SerializeField]
        private Transform car;

        [SerializeField]
        private Transform lowestPoint;
        [SerializeField]
        private Transform highestPoint;

        [SerializeField]
        private float speed;

        /// <summary>
        /// Holds the most recently started coroutine, and ButtonUp stops only this one.
        /// </summary>
        private IEnumerator PlatformMovement;

        /// <summary>
        /// Raised only when raisePlatform's loop ends by reaching the marker, not when a button
        /// release stops the movement.
        /// </summary>
        public System.Action PlatformHighestPosition;
        public System.Action PlatformLowestPosition;

        public ControlPanel ControlPanel
        {
            get
            {
                return controlPanel;
            }
        }

        void OnEnable()
        {
            controlPanel.ButtonPress += ButtonPress;
            controlPanel.ButtonUp += ButtonUp;
        }

        void OnDisable()
        {
            controlPanel.ButtonPress -= ButtonPress;
            controlPanel.ButtonUp -= ButtonUp;
        }


        public void TurnOnPlatform()
        {
            controlPanel.ActivateControlPanel();
        }
        public void TurnOffPlatform()
        {
            controlPanel.TurnOffAndHideControlPanel();
        }

        void ButtonPress(string s)
        {
            if (s == "up")
            {

                // Rejects the press only when the platform is strictly above the top marker. At
                // exactly the marker the coroutine still starts, its loop runs zero times, and the
                // stop sound and PlatformHighestPosition fire at once.
                if (highestPoint.position.y < platform.position.y)
                {
                    return;
                }

                PlatformMovement = raisePlatform();
                StartCoroutine(PlatformMovement);

            }
            else if (s == "down")
            {
                if (lowestPoint.position.y >platform.position.y)
                {
                    return;
                }

                PlatformMovement = dropPlatform();
                StartCoroutine(PlatformMovement);

            }

        }

        void ButtonUp()
        {
            if (PlatformMovement != null)
            {
                AudioController.StopStream("Platform");
                StopCoroutine(PlatformMovement);
            }

        }

        IEnumerator raisePlatform()
        {
            AudioController.PlayStream("Platform",true,false);
            // Each frame moves by speed * Time.deltaTime, so the last step can carry the platform
            // past the marker by up to one frame's travel. For example, speed 2 at 0.02 s per
            // frame gives at most 0.04 units past the marker.
            while (highestPoint.position.y > platform.position.y)
            {
                platform.position = new Vector3(platform.position.x, platform.position.y + speed * Time.deltaTime, platform.position.z);
                // The car gets the same vertical offset as the platform, so it rides along without
                // being parented to it.
                car.position = new Vector3(car.position.x, car.position.y + speed * Time.deltaTime, car.position.z);

                yield return null;
            }
            AudioController.PlaySound("PlatformStop");
            AudioController.StopStream("Platform");

            if (PlatformHighestPosition != null)
            {
                PlatformHighestPosition();
            }
        }

        IEnumerator dropPlatform()
        {
            AudioController.PlayStream("Platform", true, false);
            while (lowestPoint.position.y < platform.position.y)
            {
                platform.position = new Vector3(platform.position.x, platform.position.y - speed * Time.deltaTime, platform.position.z);
                car.position = new Vector3(car.position.x, car.position.y - speed * Time.deltaTime, car.position.z);

                yield return null;
            }
            AudioController.PlaySound("PlatformStop");
            AudioController.StopStream("Platform");

            if (PlatformLowestPosition != null)
            {
                PlatformLowestPosition();
            }
        }
    }

}
