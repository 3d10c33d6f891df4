/*
 * Passes painting start and stop to whichever MaskCarWash was last assigned, turning its washing
 * flag on or off; with no mask assigned, it only prints a message.
 */
using UnityEngine;

namespace CarWash
{
    public class Water : MonoBehaviour
    {
        private MaskCarWash mask;

        public MaskCarWash Mask
        {
            set { mask = value; }
        }

        public void StartPainting()
        {
            if (mask != null)
                mask.Switch(true);
            else
                print("mask null");
        }

        public void StopPainting()
        {
            if (mask != null)
                mask.Switch(false);
            else
                print("mask null");
        }
    }
}
