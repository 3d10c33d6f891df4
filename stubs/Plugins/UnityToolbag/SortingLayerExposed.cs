// Stand-in for UnityToolbag's SortingLayerExposed as the studio changed it (namespace UnityToolbag): a component
// beside a renderer whose SetSortingOrder sets that renderer's sortingOrder.
using UnityEngine;

namespace UnityToolbag
{
    public class SortingLayerExposed : MonoBehaviour
    {
        public void SetSortingOrder(int order)
        {
            GetComponent<Renderer>().sortingOrder = order;
        }
    }
}
