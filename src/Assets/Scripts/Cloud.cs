/*
 * Shows the wanted colour in a speech cloud. ShowCloud stores the sprite and plays Idle, and the
 * stored sprite appears in the order image only when Idle ends. HideCloud clears both and plays
 * Idle3; the End handler is connected in OnEnable and disconnected in OnDisable.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Painting
{
    public class Cloud : MonoBehaviour
    {
        [SerializeField] private SkeletonAnimation cloud = null;
        [SerializeField] private SpriteRenderer spriteRendererOrderImage = null;
        private Sprite carColor = null;

        private void OnEnable()
        {
            // Builds the skeleton state first so the End handler can be attached to it.
            cloud.Initialize(false);
            if (cloud.state != null)
            {
                cloud.state.End += onEndAnim;
            }
        }

        private void OnDisable()
        {
            cloud.state.End -= onEndAnim;
        }

        public void ShowCloud(Sprite color)
        {
            carColor = color;
            cloud.state.SetAnimation(0, "Idle",false);

        }

        public void HideCloud()
        {
            spriteRendererOrderImage.sprite = null;
            carColor = null;
            cloud.gameObject.SetActive(true);
            if (cloud.state != null)
            {
                cloud.state.SetAnimation(0, "Idle3", false);
            }
        }

        private void onEndAnim(TrackEntry trackEntry)
        {
            if (trackEntry.Animation.Name == "Idle")
            {
                spriteRendererOrderImage.sprite = carColor;
            }
        }
    }
}
