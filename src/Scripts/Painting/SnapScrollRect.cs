using UnityEngine;
using UnityEngine.UI;

namespace Painting
{
    // Scrolls the top panel of details; let go, it comes to rest on the nearest of its items' points.
    public class SnapScrollRect : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private float snapSpeed = 10f;

        private float[] points;

        // Off while a detail is taken out of the panel.
        public void SetScrollRect(bool state)
        {
            scrollRect.enabled = state;
        }

        public void InitPoints(int count)
        {
            points = new float[count];
            for (int i = 0; i < count; i++)
            {
                points[i] = count > 1 ? (float)i / (count - 1) : 0;
            }
            scrollRect.horizontalNormalizedPosition = 0;
        }

        private void Update()
        {
            if (points == null || points.Length == 0 || !scrollRect.enabled || Input.GetMouseButton(0))
                return;

            float position = scrollRect.horizontalNormalizedPosition;
            float nearest = points[0];
            foreach (var point in points)
            {
                if (Mathf.Abs(point - position) < Mathf.Abs(nearest - position))
                    nearest = point;
            }
            scrollRect.horizontalNormalizedPosition = Mathf.Lerp(position, nearest, snapSpeed * Time.deltaTime);
        }
    }
}
