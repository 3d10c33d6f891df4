/*
 * Drives a gauge arrow and turns its angle into a percent from 0 to 100. Pumping and BlowAway turn
 * the arrow one step per fixed update, up or down the scale, until the percent hits 0 or 100 or
 * Stop is called. StopEvent then reports the final percent. The static WheelStateEvent reports
 * each change between four bands. SetWheelState jumps the arrow to a preset angle for a starting
 * tyre state.
 */
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL_Prototype;

namespace TireService_2
{
    public class Manometer : MonoBehaviour
    {
        private StateWheel curentWheelState;
        /// <summary>
        /// Static, so handlers receive band changes from every Manometer instance and must remove
        /// themselves.
        /// </summary>
        public static System.Action<int, StateWheel> WheelStateEvent;

        [SerializeField]
        private Transform arrow;
        [SerializeField]
        private Transform stopPoint;
        [SerializeField]
        private Transform arrowPoint;
        [SerializeField, Range(0.1f, 2.0f)]
        private float step;
        [SerializeField]
        private Panel panel;
        [SerializeField]
        private Animator arrowTremble;

        public System.Action<int> StopEvent;

        private bool on;
        private bool turnLeft;

        private int percent;

        Dictionary<string, float> arrowPosition;

        /// <summary>
        /// Preset arrow angles in degrees, keyed by state name and index: Pumped_0 is 120, Pumped_1
        /// is 95, BlowAway_0 is 230 and BlowAway_1 is 270.
        /// </summary>
        public Manometer()
        {
            arrowPosition = new Dictionary<string, float>()
            {
                {"Pumped_0",50f+70f },
                {"Pumped_1",50f+45f },
                {"BlowAway_0",180f+50f },
                {"BlowAway_1",180f+90f }
            };
        }

        private delegate void Rotate();
        private Rotate rotate;
        private Rotate rotateL;
        private Rotate rotateR;

        /// <summary>
        /// The percent comes from the angle before this step's rotation, so a stop at 0 or 100 acts
        /// on the previous step's position.
        /// </summary>
        private void FixedUpdate()
        {
            if (on)
            {
                Vector3 angle = arrow.localRotation.eulerAngles;
                int newPercent = calculationPercent(angle.z, turnLeft);
                percent = newPercent;                

                #region if-else
                // Bands: above 40 is state_1, 28 to 40 is state_2, 15 to 27 is state_3 and 0 to 14
                // is state_4. An event fires only when the band changes; for example, going from
                // 41 to 40 moves to state_2.
                if (percent > 40 && curentWheelState != StateWheel.state_1)
                {
                    curentWheelState = StateWheel.state_1;
                    if (WheelStateEvent != null)
                    {
                        WheelStateEvent(percent, StateWheel.state_1);
                    }
                }
                if (percent <= 40 && percent > 27 && curentWheelState != StateWheel.state_2)
                {
                    curentWheelState = StateWheel.state_2;
                    if (WheelStateEvent != null)
                    {
                        WheelStateEvent(percent, StateWheel.state_2);
                    }
                }
                if (percent <= 27 && percent > 14 && curentWheelState != StateWheel.state_3)
                {
                    curentWheelState = StateWheel.state_3;
                    if (WheelStateEvent != null)
                    {
                        WheelStateEvent(percent, StateWheel.state_3);
                    }
                }
                if (percent <= 14 && percent >= 0 && curentWheelState != StateWheel.state_4)
                {
                    curentWheelState = StateWheel.state_4;                    

                    if (WheelStateEvent != null)
                    {
                        WheelStateEvent(percent, StateWheel.state_4);
                    }
                }
                #endregion
                // At a limit the arrow stops and snaps to 229° (percent 1) at the bottom or 134°
                // (percent 99) at the top. Both angles lie just inside the ranges that clamp to 0
                // and 100.
                if (newPercent == 0)
                {
                    Stop();

                    arrow.localRotation = Quaternion.Euler(new Vector3(angle.x, angle.y, 229));
                    return;
                }
                if (newPercent == 100)
                {
                    Stop();

                    arrow.localRotation = Quaternion.Euler(new Vector3(angle.x, angle.y, 134));
                    return;
                }

                rotate();
            }
        }

        /// <summary>
        /// Inflating: rotateLeft adds step degrees to z, which raises the percent. The delegate is
        /// created once and reused.
        /// </summary>
        public void Pumping()
        {
            if (rotateL == null)
            {
                rotateL = rotateLeft;
            }
            rotate = rotateL;
            turnLeft = true;
            on = true;
            arrowTremble.enabled = false;
        }

        /// <summary>
        /// Deflating: rotateRight subtracts step degrees, which lowers the percent toward 0.
        /// </summary>
        public void BlowAway()
        {
            if (rotateR == null)
            {
                rotateR = rotateRight;
            }
            rotate = rotateR;
            turnLeft = false;
            arrowTremble.enabled = false;
            on = true;
        }

        /// <summary>
        /// Does nothing unless running, so StopEvent fires once per run even when Stop is called
        /// again.
        /// </summary>
        public void Stop()
        {
            if (on)
            {
                on = false;
                arrowTremble.enabled = true;

                if (StopEvent != null)
                {
                    StopEvent(percent);
                }
            }
        }

        public void ShowManometer()
        {
            panel.ShowPanel(string.Empty);
        }

        public void HideManometer()
        {
            panel.HidePanel(string.Empty);
        }

        /// <summary>
        /// Normal leaves the arrow as it is. Other states jump to the "_0" preset angle, set the
        /// band and percent directly, then report them.
        /// </summary>
        public void SetWheelState(WheelState state)
        {
            if (state == WheelState.Normal)
            {
                return;
            }
            int rnd = 0;
            
            Vector3 currentAngle = arrow.localRotation.eulerAngles;
           
            string key = state.ToString() + "_" + rnd;
            arrow.localRotation = Quaternion.Euler(new Vector3(currentAngle.x, currentAngle.y, arrowPosition[key]));
            
            // BlowAway_0 starts at state_4 and 0 percent, BlowAway_1 at state_3 and 16, and both
            // Pumped presets at state_1 and 60.
            if (key == "BlowAway_0")
            {
                curentWheelState = StateWheel.state_4;
                percent = 0;
            }
            if (key == "BlowAway_1")
            {
                curentWheelState = StateWheel.state_3;
                percent = 16;
            }
            if (key == "Pumped_0" || key == "Pumped_1")
            {
                curentWheelState = StateWheel.state_1;
                percent = 60;
            }

            if (WheelStateEvent != null)
            {
                WheelStateEvent(percent, curentWheelState);
            }
        }

        /// <summary>
        /// eulerAngles reads back in the range 0 to 360, so stepping below 0 wraps to near 360,
        /// which calculationPercent treats as the lower half of the scale.
        /// </summary>
        private void rotateRight()
        {
            Vector3 angle = arrow.localRotation.eulerAngles;
            arrow.localRotation = Quaternion.Euler(new Vector3(angle.x, angle.y, angle.z - step));
        }

        private void rotateLeft()
        {
            Vector3 angle = arrow.localRotation.eulerAngles;
            arrow.localRotation = Quaternion.Euler(new Vector3(angle.x, angle.y, angle.z + step));
        }

        /// <summary>
        /// Maps an angle to a percent at 2.7° per percent, with 50 at 0°. Angles above 180 give 50
        /// − (360 − angle)/2.7 and others give angle/2.7 + 50, truncated and clamped to 0 to 100.
        /// Example: 270° gives 16, 90° gives 83, and 135° to 180° give 100. The turn direction
        /// matters only at exactly 180°, which gives 100 when turning left and 0 otherwise.
        /// </summary>
        private int calculationPercent(float angle,bool turnLeft)
        {
            float koef = 2.7f;
            float angleInPercent = 0.0f;

            if (turnLeft)
            {
                if(angle > 180)
                {
                    angleInPercent = 50 - (360 - angle) / koef;
                }
                else
                {
                    angleInPercent = angle / koef + 50;
                }
            }
            else
            {
                if(angle < 180)
                {
                    angleInPercent = angle / koef + 50;
                }
                else
                {
                    angleInPercent = 50 - (360 - angle) / koef;
                }
            }

            return Mathf.Clamp((int)angleInPercent, 0, 100);
        }
    }
}
