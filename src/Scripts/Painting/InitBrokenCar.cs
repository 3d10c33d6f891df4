/*
 * Sets up a Spine car skeleton with one or two randomly chosen body details shown broken and
 * tinted in the car colour, then steps the player through replacing them. A detail index 0 to 4
 * picks the same position in BrokenDetails, WholeDetails, DetailsIdList, the four GameObject
 * arrays and the per-detail slot lists, so all of these must keep one order. Init leaves the whole
 * indices in _TempList and hands them to GameManager.CreateList. When the Stopping animation ends,
 * ViewBrokenDetails shows the first broken detail, and NextSLot advances through the rest before
 * bringing up the grinder exit and top panel. SetPartOfDetail calls StartPainting once enough
 * parts are fitted.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using DG.Tweening;

public class InitBrokenCar : MonoBehaviour
{
    /// <summary>
    /// Attachment names of the broken versions, in the same index order as WholeDetails; each
    /// attachment is shown by setting it under its own slot name.
    /// </summary>
    private string[] BrokenDetails = new string[]
    {
        brokenBottom,
        brokenTrunk,
        brokenHood,
        brokenRoof,
        brokenDoor
    };

    private string[]WholeDetails = new string[]
    {
        bottom,
        trunk,
        hood,
        roof,
        door
    };

    /// <summary>
    /// SetPartOfDetail and ChekDetails look a name up here and use its position as the detail
    /// index.
    /// </summary>
    public string[] DetailsIdList;
    public GameObject[] DetailsGO;
    public GameObject[] BrokenDetailsGO;
    public GameObject[] DetailsContourGO;
    public GameObject[] DetailsExampleGO;

    public string[] m_BottomSlots;
    public string[] m_TrunkSlots;
    public string[] m_HoodSlots;
    public string[] m_RoofSlots;
    public string[] m_DoorSlots;

    const string bottom = "nuz";

    const string trunk = "Krulo zadne";

    const string hood = "Krulo verx";

    const string door = "Dveri";

    const string roof = "dax";


    const string brokenBottom = "polomka nuz";


    const string brokenHood = "Krulo verx polomka";

    const string brokenTrunk = "Krulo zadne verx polomka";

    const string brokenRoof = "dax verx polomka";

    const string brokenDoor = "Dveri polomka";

    /// <summary>
    /// Init's tint loop matches this name but does nothing, so a slot with this name keeps its
    /// colour.
    /// </summary>
    const string window = "vikno bokove";

    /// <summary>
    /// Counts NextSLot steps, while m_CurrentNumberChangeDetail below counts parts fitted by
    /// SetPartOfDetail. Both are reset by Init and compared with quantityBrokenDetails.
    /// </summary>
    public int m_CurrentNumberRepairDetails;
    public int m_CurrentNumberChangeDetail;

    public GameObject m_Grinder;

    public SkeletonAnimation currentSkeletonCar;

    /// <summary>
    /// Either 1 or 2, since Random.Range with integers excludes its upper bound.
    /// </summary>
    private int quantityBrokenDetails;

    private int temp;

    /// <summary>
    /// Indices 0-4 of the details left whole; the broken ones are the indices missing from it.
    /// </summary>
    private List<int> _TempList;

    /// <summary>
    /// Broken indices still to be shown, consumed from the front.
    /// </summary>
    private List<int> ListOfBrokenDetails;

    private int type;

    /// <summary>
    /// Set by SetPartOfDetail and ChekDetails; ViewEnotherSLots reads it, so it always reflects the
    /// most recent lookup.
    /// </summary>
    private int index;

    /// <summary>
    /// The detail whose objects are currently shown; NextSLot and HideEnotherSLots act on it.
    /// </summary>
    private int currentDetail;

    /// <summary>
    /// Hooks the end of each Spine animation so that the Stopping animation can reveal the first
    /// broken detail.
    /// </summary>
    void Start()
    {
        currentSkeletonCar.state.End += OnEnd;
    }

    /// <summary>
    /// _type is shifted down by 3 to give the icon group for CreateList; for example, _type 4 gives
    /// group 1 and icons 5 to 9. All whole attachments are shown and all broken ones hidden first,
    /// so state left by an earlier call is cleared.
    /// </summary>
    public void Init(Color _color, int _type)
    {
        type = _type - 3;
        quantityBrokenDetails = UnityEngine.Random.Range(1, 3);

        currentSkeletonCar.skeleton.SetAttachment(bottom, bottom);
        currentSkeletonCar.skeleton.SetAttachment(trunk, trunk);
        currentSkeletonCar.skeleton.SetAttachment(hood, hood);
        currentSkeletonCar.skeleton.SetAttachment(roof, roof);
        currentSkeletonCar.skeleton.SetAttachment(door, door);

        Debug.Log("polomka");

        currentSkeletonCar.skeleton.SetAttachment(brokenBottom, null);
        currentSkeletonCar.skeleton.SetAttachment(brokenTrunk, null);
        currentSkeletonCar.skeleton.SetAttachment(brokenHood, null);
        currentSkeletonCar.skeleton.SetAttachment(brokenRoof, null);
        currentSkeletonCar.skeleton.SetAttachment(brokenDoor, null);


        m_CurrentNumberRepairDetails = 0;
        m_CurrentNumberChangeDetail = 0;
        _TempList = new List<int>();

        Debug.Log("broken");
        for (int i = 0; i < 5; i++)
        {
            _TempList.Add(i);
        }

        for (int i = 0; i < quantityBrokenDetails; i++)
        {
            // The drawn entry is removed, so the same detail is never broken twice. For that
            // detail the broken attachment is shown and the whole one hidden. Example: random
            // positions 3 then 0 break details 3 and 0, leaving 1, 2 and 4 in _TempList.
            temp = UnityEngine.Random.Range(0, _TempList.Count);
            currentSkeletonCar.skeleton.SetAttachment(BrokenDetails[_TempList[temp]], BrokenDetails[_TempList[temp]]);
            currentSkeletonCar.skeleton.SetAttachment(WholeDetails[_TempList[temp]], null);
            _TempList.RemoveAt(temp);
        }

        Debug.Log("complite");

        Color color = _color;

        // Both the whole and the broken slot of every detail get the car colour, whichever of them
        // is currently shown.
        foreach (var slot in currentSkeletonCar.skeleton.Slots)
        {
            for (int i = 0; i < BrokenDetails.Length; i++)
            {

                if (slot.Data.name == BrokenDetails[i])
                {
                    slot.SetColor(color);
                }
                else if (slot.Data.name == WholeDetails[i])
                {
                    slot.SetColor(color);
                }
                else if (slot.Data.name == window)
                {

                }

            }
        }


        for (int i = 0; i < BrokenDetailsGO.Length; i++)
        {
            // The separate broken-detail sprites used during repair get the same colour.
            BrokenDetailsGO[i].GetComponent<SpriteRenderer>().color = _color;
        }

        Painting.GameManager.Instance.CreateList(_TempList,type);
    }



    /// <summary>
    /// True when the index is not among the whole details, which also holds for any index outside 0
    /// to 4.
    /// </summary>
    public bool IsDetailsInBrokenArray(int index)
    {
        if (!_TempList.Contains(index))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Restores every whole attachment, hides the broken ones and tints only the whole slots; the
    /// repair counters are left unchanged.
    /// </summary>
    public void SetColor(Color _color)
    {
        currentSkeletonCar.skeleton.SetAttachment(bottom, bottom);
        currentSkeletonCar.skeleton.SetAttachment(trunk, trunk);
        currentSkeletonCar.skeleton.SetAttachment(hood, hood);
        currentSkeletonCar.skeleton.SetAttachment(roof, roof);
        currentSkeletonCar.skeleton.SetAttachment(door, door);

        currentSkeletonCar.skeleton.SetAttachment(brokenBottom, null);
        currentSkeletonCar.skeleton.SetAttachment(brokenTrunk, null);
        currentSkeletonCar.skeleton.SetAttachment(brokenHood, null);
        currentSkeletonCar.skeleton.SetAttachment(brokenRoof, null);
        currentSkeletonCar.skeleton.SetAttachment(brokenDoor, null);

        Color color = _color;


        foreach (var slot in currentSkeletonCar.skeleton.Slots)
        {
            for (int i = 0; i < BrokenDetails.Length; i++)
            {
                if (slot.Data.name == WholeDetails[i])
                {
                    slot.SetColor(color);
                }
            }
        }
    }




    /// <summary>
    /// Looks the name up in DetailsIdList. On a match, if the skeleton has that detail's whole
    /// slot, the whole attachment is shown in grey along with that detail's extra slots, and the
    /// fitted count rises. The completion check runs after every call, matched or not.
    /// </summary>
    public void SetPartOfDetail(string value)
    {
        index = -1;
        for (int i = 0; i < DetailsIdList.Length; i++)
        {
            if (DetailsIdList[i] == value)
            {
                index = i;
                break;
            }
        }


        if (index >= 0)
        {
            // A mid grey at 89 of 255 on each colour channel, fully opaque.
            var colorSlot = new Color(89f / 255f, 89f / 255f, 89f / 255f, 1f);
            foreach (var slot in currentSkeletonCar.skeleton.Slots)
            {
                if(slot.Data.name==WholeDetails[index])
                {
                    currentSkeletonCar.skeleton.SetAttachment(WholeDetails[index], WholeDetails[index]);
                    slot.SetColor(colorSlot);
                    // ViewEnotherSLots uses the index just set, so it must follow the lookup.
                    ViewEnotherSLots();
                    m_CurrentNumberChangeDetail++;
                    break;
                }
            }
           
        }
        else
        {
            Debug.Log("Missing part of detail " + value);
        }

        if (m_CurrentNumberChangeDetail >= quantityBrokenDetails)
        {
            Debug.Log("Up TopPanel");
            Painting.GameManager.Instance.StartPainting();

        }
    }

    /// <summary>
    /// True only for a name that is in DetailsIdList and belongs to a broken detail, with the
    /// pointer within 0.5 world units of that detail's example object. Vector2.Distance drops z, so
    /// the camera depth returned by ScreenToWorldPoint does not matter.
    /// </summary>
    public bool ChekDetails(string value)
    {

        index = -1;
        for (int i = 0; i < DetailsIdList.Length; i++)
        {
            if (DetailsIdList[i] == value)
            {
                index = i;
                break;
            }
        }

        if (index >= 0 && (!_TempList.Contains(index)))
        {
            var gameObjectPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            var distance = Vector2.Distance(gameObjectPosition, DetailsExampleGO[index].transform.position);

            Debug.Log(distance);
            if (Vector2.Distance(gameObjectPosition, DetailsExampleGO[index].transform.position) < 0.5f)
                return true;
        }

        return false;
    }


    /// <summary>
    /// Removes both attachments of the current detail and its extra slots. It then either shows the
    /// next broken detail's four objects or, after the last one, starts the grinder moving off and
    /// shows the top panel at once; the bin is hidden only when the two-second grinder move ends.
    /// Example with two broken details: ViewBrokenDetails leaves one queued, the first call shows
    /// it, and the second ends the repair.
    /// </summary>
    public void NextSLot()
    {

        m_CurrentNumberRepairDetails++;
        currentSkeletonCar.skeleton.SetAttachment(BrokenDetails[currentDetail], null);
        currentSkeletonCar.skeleton.SetAttachment(WholeDetails[currentDetail], null);
        HideEnotherSLots();
        // The queue holds one fewer entry than quantityBrokenDetails after ViewBrokenDetails, so
        // this check keeps index 0 valid.
        if (m_CurrentNumberRepairDetails < quantityBrokenDetails)
        {
            DetailsGO[ListOfBrokenDetails[0]].SetActive(true);
            BrokenDetailsGO[ListOfBrokenDetails[0]].SetActive(true);
            DetailsContourGO[ListOfBrokenDetails[0]].SetActive(true);
            DetailsExampleGO[ListOfBrokenDetails[0]].SetActive(true);
            currentDetail = ListOfBrokenDetails[0];
            ListOfBrokenDetails.RemoveAt(0);
            Debug.Log("Details  ");
        }
        else
        {
            Debug.Log("Step");
            m_Grinder.transform.DOMove(new Vector3(-10, -1, 0), 2).OnComplete(() =>
            {
                Painting.GameManager.Instance.HideBin();
            });
            Painting.GameManager.Instance.ViewTopPanel();


        }
    }


    /// <summary>
    /// Queues every broken index in ascending order and shows the first one; Init always breaks at
    /// least one detail, so index 0 exists.
    /// </summary>
    private void ViewBrokenDetails()
    {
        ListOfBrokenDetails = new List<int>();
        for (int i = 0; i < BrokenDetailsGO.Length; i++)
        {
            if (!_TempList.Contains(i))
            {
                ListOfBrokenDetails.Add(i);
            }
        }
        DetailsGO[ListOfBrokenDetails[0]].SetActive(true);
        BrokenDetailsGO[ListOfBrokenDetails[0]].SetActive(true);
        DetailsContourGO[ListOfBrokenDetails[0]].SetActive(true);
        DetailsExampleGO[ListOfBrokenDetails[0]].SetActive(true);
        currentDetail = ListOfBrokenDetails[0];
        ListOfBrokenDetails.RemoveAt(0);
    }

    /// <summary>
    /// Case numbers follow the WholeDetails order; any other currentDetail clears nothing.
    /// </summary>
    private void HideEnotherSLots()
    {
        switch (currentDetail)
        {
            case 0:
                for (int i = 0; i < m_BottomSlots.Length; i++)
                {
                    currentSkeletonCar.skeleton.SetAttachment(m_BottomSlots[i], null);
                }
                break;
            case 1:
                for (int i = 0; i < m_TrunkSlots.Length; i++)
                {
                    currentSkeletonCar.skeleton.SetAttachment(m_TrunkSlots[i], null);
                }
                break;
            case 2:
                for (int i = 0; i < m_HoodSlots.Length; i++)
                {
                    currentSkeletonCar.skeleton.SetAttachment(m_HoodSlots[i], null);
                }
                break;
            case 3:
                for (int i = 0; i < m_RoofSlots.Length; i++)
                {
                    currentSkeletonCar.skeleton.SetAttachment(m_RoofSlots[i], null);
                }
                break;
            case 4:
                for (int i = 0; i < m_DoorSlots.Length; i++)
                {
                    currentSkeletonCar.skeleton.SetAttachment(m_DoorSlots[i], null);
                }
                break;
        }
    }

    /// <summary>
    /// Keyed on index from the last lookup rather than on currentDetail, so it shows the slots of
    /// the part just fitted.
    /// </summary>
    private void ViewEnotherSLots()
    {
        switch (index)
        {
            case 0:
                for (int i = 0; i < m_BottomSlots.Length; i++)
                {
                    currentSkeletonCar.skeleton.SetAttachment(m_BottomSlots[i], m_BottomSlots[i]);
                }
                break;
            case 1:

                for (int i = 0; i < m_TrunkSlots.Length; i++)
                {
                    currentSkeletonCar.skeleton.SetAttachment(m_TrunkSlots[i], m_TrunkSlots[i]);
                }
                break;
            case 2:
                for (int i = 0; i < m_HoodSlots.Length; i++)
                {
                    currentSkeletonCar.skeleton.SetAttachment(m_HoodSlots[i], m_HoodSlots[i]);
                }
                break;
            case 3:
                for (int i = 0; i < m_RoofSlots.Length; i++)
                {
                    currentSkeletonCar.skeleton.SetAttachment(m_RoofSlots[i], m_RoofSlots[i]);
                }
                break;
            case 4:
                for (int i = 0; i < m_DoorSlots.Length; i++)
                {
                    currentSkeletonCar.skeleton.SetAttachment(m_DoorSlots[i], m_DoorSlots[i]);
                }
                break;

        }
    }

    /// <summary>
    /// Only the end of the Stopping animation reveals the first broken detail.
    /// </summary>
    private void OnEnd(Spine.TrackEntry entry)
    {
        if (entry.animation.name == "Stopping")
        {
            ViewBrokenDetails();
        }
    }
}
