/*
 * Links the control panel, the manometer and the compressor's Spine animation. Pressing the panel
 * button with "up" starts the working animation, the sound and manometer pumping; pressing it with
 * "down" starts the blow-away sound and the manometer release. Releasing the button asks the
 * manometer to stop. The manometer's StopEvent then brings the compressor back to idle, stops both
 * sound streams and raises WheelNormal when the final reading is in range.
 */
using UnityEngine;
using System;
using Spine.Unity;
using DG.Tweening;

namespace TireService_2
{
    public class Compressor : MonoBehaviour
    {
        [SerializeField] private ControlPanel controlPanel;
        [SerializeField] private SkeletonAnimation compressorSkeleton;
        [SerializeField] private Manometer manometer;

        /// <summary>
        /// Raised by Stop when the pressure ends strictly between 40 and 60 percent.
        /// </summary>
        public Action WheelNormal;

        private void OnEnable()
        {
            // Both handlers share ButtonPress, and each one filters on the direction string;
            // OnDisable mirrors these subscriptions.
            controlPanel.ButtonPress += Pumping;
            controlPanel.ButtonPress += BlowAway;
            controlPanel.ButtonUp += TurnOff;
            manometer.StopEvent += Stop;
        }

        private void OnDisable()
        {
            controlPanel.ButtonPress -= Pumping;
            controlPanel.ButtonPress -= BlowAway;
            controlPanel.ButtonUp -= TurnOff;
            manometer.StopEvent -= Stop;
        }

        private void Start()
        {
            compressorSkeleton.state.SetAnimation(0, "Idle", true);            
        }

        private void Pumping(string str)
        {
            if (str == "up")
            {
                compressorSkeleton.state.SetAnimation(0, "TurnOn", true);
                AudioController.PlayStream("CompressorWorking", true);
                manometer.Pumping();
            }
        }

        private void BlowAway(string str)
        {
            if(str == "down")
            {
                AudioController.PlayStream("BlowAway", true);
                manometer.BlowAway();
            }
        }

        /// <summary>
        /// Turning on shows the panel and manometer and gives the manometer the wheel's starting
        /// state; turning off hides both.
        /// </summary>
        public void Switch(bool state, WheelState wheelState = WheelState.Normal)
        {
            if (state)
            {
                controlPanel.ActivateControlPanel();
                manometer.ShowManometer();
                manometer.SetWheelState(wheelState);
            }
            else
            {
                controlPanel.TurnOffAndHideControlPanel();
                manometer.HideManometer();
            }
        }

        private void TurnOff()
        {
            manometer.Stop();
        }

        private void Stop(int percent)
        {
            compressorSkeleton.state.SetAnimation(0, "Idle", true);
            AudioController.StopStream("BlowAway");
            AudioController.StopStream("CompressorWorking");

            // Example: 50 raises WheelNormal, while 40 or 60 does not.
            if (percent > 40 && percent < 60)
                WheelNormal?.Invoke();
        }
    }
}
