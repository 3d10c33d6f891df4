/*
 * Runs one car visit in the painting game: a car is picked at random, driven to the parking spot,
 * painted through spawned ObjectToPaint objects and driven away. GameManager.GameType picks the
 * mode. When it is true, one object covers the whole car and its skin is switched to the new
 * colour. When it is false, a broken car is split into five detail objects, and only the grey ones
 * are painted in turn, with m_CountDetails stepping through greylist as each mask raises
 * CleaningEnd. GetCar or GetBrokenCar must run before PrepareCarPainting, whose objects
 * paintingEnd hides before raising PaintingEndEvent.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;

namespace Painting
{
    public class CarPainting : CarBase
    {
        /// <summary>
        /// Per-model data; each lookup below takes the first entry whose CarModel equals the wanted
        /// type.
        /// </summary>
        [SerializeField] private List<CarInfo> differentCarType = null;
        [SerializeField] private GameObject prefObjectToPaint = null;
        [SerializeField] private Cloud cloud = null;
        [SerializeField] private ColorsInfo colorsInfo = null;
        private ObjectToPaint currentObjectToPaint = null;
        private MaskCamera mask = null;

        private CarType type;
        /// <summary>
        /// Colour the car arrives with; the drawn values run from 4 to 8, so subtracting 4 gives an
        /// index into m_Colors.
        /// </summary>
        private CarColor carBeforPaintingColor;
        private CarColor paintingColor;

        public CarType CarType
        {
            get
            {
                return type;
            }
        }


        private CarInfo currentCarType;
        private Sprite carAfterPainting = null;
        private Sprite paintingColorCar = null;
        private Sprite contour = null;

        private SkeletonAnimation currentSkeletonCar;
        public SkeletonAnimation CurrentSkeletonCar
        {
            get
            {
                return currentSkeletonCar;
            }

            
        }
        public SkeletonAnimation CurrentSkeletonDriver
        {
            get
            {
                return currentSkeletonDriver;
            }

            
        }

        public  CarColor PaintingColor
        {
            get
            {
                return paintingColor;
            }
        }

        private SkeletonAnimation currentSkeletonDriver;

        /// <summary>
        /// Raised with the mask of the object the player should paint next.
        /// </summary>
        public System.Action<MaskCamera> CarCreateObjToPaint = null;
        public System.Action PaintingEndEvent = null;

        [SerializeField] private GameObject[] ListOfBrokenCar = null;
        /// <summary>
        /// Indices into ListOfBrokenCar that are still unused; GetBrokenCar removes the one it
        /// picks, so no broken car is picked twice.
        /// </summary>
        private List<int> IndexListOfBrokenCar;

        /// <summary>
        /// list holds all five detail objects of a broken car; greylist holds only the grey ones,
        /// in creation order, and sets the order in which they are painted.
        /// </summary>
        private List<ObjectToPaint> list;
        private List<ObjectToPaint> greylist;

        /// <summary>
        /// Position in greylist of the detail being painted, and also the number of finished paint
        /// jobs.
        /// </summary>
        private int m_CountDetails = 0;
        private Sequence seq;

        /// <summary>
        /// Read both as CarColor value minus 4 and by fixed positions in createObjToPaint's switch;
        /// index 5 is the tint given to grey details.
        /// </summary>
        private Color[] m_Colors = {
            new Color(255/255.0f, 65/255.0f, 38/255.0f, 255/255.0f),
            new Color(255/255.0f, 244/255.0f, 51/255.0f, 255/255.0f),
            new Color(115/255.0f, 248/255.0f, 52/255.0f, 255/255.0f),
            new Color(243/255.0f, 151/255.0f, 49/255.0f, 255/255.0f),
            new Color(167/255.0f, 38/255.0f, 255/255.0f, 255/255.0f),
            new Color(89/255.0f, 89/255.0f, 89/255.0f, 255/255.0f)
        };

        /// <summary>
        /// Fills the index list with 0 to n-1 for the n broken car objects, for example 0, 1, 2 for
        /// three.
        /// </summary>
        private void Start()
        {
            IndexListOfBrokenCar = new List<int>();
            for(int indx = 0; indx < ListOfBrokenCar.Length; indx++)
            {
                IndexListOfBrokenCar.Add(indx);
            }
        }


        #region Crate Car
        public override void MoveAway()
        {
            AudioController.PlaySound("GetCar");
           // After 1.6 seconds the leaving animation starts. The true branch relies on
           // AnimationManager having stored this car in Riding, which GetCar does; GetBrokenCar
           // never calls Riding, so the false branch sets the animation directly.
           DOVirtual.DelayedCall(1.6f, () => {
               if (GameManagerBase<GameManager>.Instance.GameType)
               {
                   AnimationManagerBase<AnimationManager>.Instance.RidingBack();
               }
               else
               {
                   currentSkeletonCar.state.SetAnimation(0, "RidingBack", true);
                   TutorialManager.Instance.TurnOff();
               }
               transform.DOLocalMoveX(finish.transform.position.x, speed).SetEase(Ease.Linear).OnComplete(() => {
                   // Once the car reaches finish it is put back at start, so the next visit drives
                   // in from there.
                   transform.position = start.position;
                   if(CarLeft != null)
                   {
                       CarLeft();
                   }
               }); 
           });
        }

        /// <summary>
        /// Picks an unused broken car at random, derives its CarType, gives it a random arrival
        /// colour and drives it to the parking spot.
        /// </summary>
        public void GetBrokenCar()
        {
            Debug.Log("BrokenCar");
            int indx = Random.Range(0, IndexListOfBrokenCar.Count);
            // Broken car types follow the three regular ones; for example, broken car index 1
            // gives CarType value 4.
            type = (CarType)(IndexListOfBrokenCar[indx] + 3);

            currentSkeletonCar = ListOfBrokenCar[IndexListOfBrokenCar[indx]].GetComponent<SkeletonAnimation>();
            currentSkeletonCar.gameObject.SetActive(true);
            currentSkeletonCar.state.SetAnimation(0, "Riding", true);
            IndexListOfBrokenCar.RemoveAt(indx);

            // Random.Range with ints excludes the upper bound, so this yields 4 to 8.
            indx = Random.Range(4, 9);
            carBeforPaintingColor = (CarColor)indx;
            Debug.Log(carBeforPaintingColor);

            // indx - 4 turns the colour value into an m_Colors index; for example, 6 gives
            // m_Colors[2].
            currentSkeletonCar.gameObject.GetComponent<InitBrokenCar>().Init(m_Colors[indx - 4], (int)type);
            foreach (var item in differentCarType)
            {
                if (item.CarModel == type)
                {
                    currentCarType = item;
                    break;
                }
            }

            AudioController.PlaySound("GetCar");
            transform.DOLocalMoveX(parking.transform.position.x, speed).SetEase(Ease.Linear).OnComplete(() => {
                MakeOrder();
                currentSkeletonCar.state.SetAnimation(0, "Stopping", false);
                // For broken cars the target colour equals the arrival colour, and the grey
                // details are painted in that colour.
                paintingColor = carBeforPaintingColor;
            });
        }

        public void NextDetails()
        {
            currentSkeletonCar.gameObject.GetComponent<InitBrokenCar>().NextSLot();
        }

        /// <summary>
        /// Picks one of the three regular models (0 to 2), an arrival colour from 4 to 8 and one of
        /// eleven driver skins, shows that model's skeleton in the arrival skin and drives it in.
        /// </summary>
        public override void GetCar()
        {
            Debug.Log("Car");
            int temp;
            temp = Random.Range(0, 3);
            
            type = (CarType)temp;
            temp = Random.Range(4, 9);
            carBeforPaintingColor = (CarColor)temp;
            
            foreach (var item in differentCarType)
            {
                if (item.CarModel == type)
                {
                    currentCarType = item;
                    break;
                }
            }


            // Hides the skeleton from the previous visit before switching to this model's.
            if (currentSkeletonCar != null)
            {
                currentSkeletonCar.gameObject.SetActive(false);
            }
            currentSkeletonCar = currentCarType.CarSkeletonAnimation;
            currentSkeletonDriver = currentCarType.Driver;

            switch (carBeforPaintingColor)
            {
                case CarColor.Green:
                    currentSkeletonCar.gameObject.SetActive(true);
                    currentSkeletonCar.skeleton.SetSkin("GreenCar");
                    break;
                case CarColor.Red:
                    currentSkeletonCar.gameObject.SetActive(true);
                    currentSkeletonCar.skeleton.SetSkin("RedCar");
                    break;
                case CarColor.Orange:
                    currentSkeletonCar.gameObject.SetActive(true);
                    currentSkeletonCar.skeleton.SetSkin("OrangeCar");
                    break;
                case CarColor.Purple:
                    currentSkeletonCar.gameObject.SetActive(true);
                    currentSkeletonCar.skeleton.SetSkin("PurpleCar");
                    break;
                case CarColor.Yellow:
                    currentSkeletonCar.gameObject.SetActive(true);
                    currentSkeletonCar.skeleton.SetSkin("YellowCar");
                    break;
                default:
                    break;
            }

            temp = Random.Range(0, 11);
            // Builds the driver skeleton before its skin is set.
            currentSkeletonDriver.Initialize(false);
            switch (temp)
            {
                case 0:
                    currentSkeletonDriver.skeleton.SetSkin("CatGirl");
                    break;
                case 1:
                    currentSkeletonDriver.skeleton.SetSkin("DogBoy");
                    break;
                case 2:
                    currentSkeletonDriver.skeleton.SetSkin("HippoBoy");
                    break;
                case 3:
                    currentSkeletonDriver.skeleton.SetSkin("PandaGirl");
                    break;
                case 4:
                    currentSkeletonDriver.skeleton.SetSkin("HippoGirl");
                    break;
                case 5:
                    currentSkeletonDriver.skeleton.SetSkin("GiraffeGirl");
                    break;
                case 6:
                    currentSkeletonDriver.skeleton.SetSkin("GiraffeBoy");
                    break;
                case 7:
                    currentSkeletonDriver.skeleton.SetSkin("PandaBoy");
                    break;
                case 8:
                    currentSkeletonDriver.skeleton.SetSkin("RaccoonBoy");
                    break;
                case 9:
                    currentSkeletonDriver.skeleton.SetSkin("RhinoBoy");
                    break;
                case 10:
                    currentSkeletonDriver.skeleton.SetSkin("RhinoGirl");
                    break;
            }
            // Stores this car in AnimationManager, where MoveAway's RidingBack finds it.
            AnimationManagerBase<AnimationManager>.Instance.Riding(currentSkeletonCar);
            AudioController.PlaySound("GetCar");
            transform.DOLocalMoveX(parking.transform.position.x, speed).SetEase(Ease.Linear).OnComplete(() => {
                MakeOrder();
                AnimationManagerBase<AnimationManager>.Instance.StopCar(currentSkeletonCar);

                // Draws again until the target differs from the arrival colour; for example,
                // arrival 6 rejects 6 and accepts 4, 5, 7 or 8.
                do
                {
                    temp = Random.Range(4, 9);
                } while ((int)carBeforPaintingColor == temp);
                var tempint = (CarColor)temp;
                paintingColor = tempint;
                // Shows the target colour's sprite in the order cloud.
                cloud.ShowCloud(colorsInfo.GetSprite(paintingColor));
            });
        }

        
        #endregion

        #region FunctionsForObjectToPaint

        /// <summary>
        /// In whole-car mode one object is spawned for the car. In broken-car mode five detail
        /// objects are spawned, those InitBrokenCar reports as broken are made grey, and painting
        /// starts with the first grey one. In both modes the car skeleton is hidden while painting.
        /// </summary>
        public void PrepareCarPainting()
        {
            if (GameManagerBase<GameManager>.Instance.GameType)
            {
                createObjToPaint(type, carBeforPaintingColor, paintingColor, 0);
                currentSkeletonCar.gameObject.SetActive(false);
            }
            else 
            {
                m_CountDetails = 0;
                list = new List<ObjectToPaint>();

                greylist = new List<ObjectToPaint>();
                for (int i = 0; i < 5; i++)
                {
                    if (currentSkeletonCar.gameObject.GetComponent<InitBrokenCar>().IsDetailsInBrokenArray(i))
                    {
                        createObjToPaint(type, CarColor.Grey, paintingColor, i);
                    }
                    else
                    {
                        createObjToPaint(type, carBeforPaintingColor, paintingColor, i);
                    }
                }
                currentSkeletonCar.gameObject.SetActive(false);
                // The first grey detail becomes the current object, and its mask goes to
                // listeners.
                currentObjectToPaint = greylist[m_CountDetails];

                CarCreateObjToPaint(greylist[m_CountDetails].Mask);

                CarInfo carDetailsInfo = null;

                foreach (var item in differentCarType)
                {
                    if (item.CarModel == type)
                    {
                        carDetailsInfo = item;
                        break;
                    }
                }

                // Only the current detail shows its contour; paintingEnd moves the contour along.
                currentObjectToPaint.Mask.ViewContur();
                carDetailsInfo.PointToBorn.gameObject.SetActive(true);
                
            }
            
        }

        /// <summary>
        /// Spawns one ObjectToPaint from the prefab and connects its mask's CleaningEnd to
        /// paintingEnd. In whole-car mode it first hides and disconnects any previous object,
        /// spawns at the model's PointToBorn and uses whole-car colour sprites. In detail mode it
        /// spawns at the detail's position and scale, adds the object to list, and also to greylist
        /// when grey, and tints detail sprites with m_Colors.
        /// </summary>
        private void createObjToPaint(CarType tempCarType, CarColor tempCarColor, CarColor tempColorPainting, int _IndexCarDetail)
        {
            if (GameManagerBase<GameManager>.Instance.GameType)
            {
                if (currentObjectToPaint != null)
                {
                    currentObjectToPaint.Mask.CleaningEnd -= paintingEnd;
                    currentObjectToPaint.gameObject.SetActive(false);
                }

                GameObject newObj = Instantiate(prefObjectToPaint, currentCarType.PointToBorn.position, Quaternion.identity) as GameObject;
                currentObjectToPaint = newObj.GetComponent<ObjectToPaint>();
                currentObjectToPaint.Mask.Camera = Camera.main;

                if (CarCreateObjToPaint != null)
                {
                    CarCreateObjToPaint(currentObjectToPaint.Mask);
                }


                CarInfo carDetailsInfo = null;

                foreach (var item in differentCarType)
                {
                    if (item.CarModel == tempCarType)
                    {
                        carDetailsInfo = item;
                        break;
                    }
                }


                // In whole-car mode this method is called with detail index 0.
                currentObjectToPaint.Mask.SetTexture(tempCarType, _IndexCarDetail);

                currentObjectToPaint.Contour.sprite = carDetailsInfo.Contour;
                // The CarColor layer gets the arrival colour's sprite and the PaintingColor layer
                // gets the target's.
                switch (tempCarColor)
                {
                    case CarColor.Green:
                        currentObjectToPaint.CarColor.sprite = carDetailsInfo.GreenColor;
                        break;
                    case CarColor.Red:
                        currentObjectToPaint.CarColor.sprite = carDetailsInfo.RedColor;
                        break;
                    case CarColor.Orange:
                        currentObjectToPaint.CarColor.sprite = carDetailsInfo.OrangeColor;
                        break;
                    case CarColor.Purple:
                        currentObjectToPaint.CarColor.sprite = carDetailsInfo.PurpleColor;
                        break;
                    case CarColor.Yellow:
                        currentObjectToPaint.CarColor.sprite = carDetailsInfo.YellowColor;
                        break;
                    default:
                        break;
                }
                switch (tempColorPainting)
                {
                    case CarColor.Green:
                        currentObjectToPaint.PaintingColor.sprite = carDetailsInfo.GreenColor;
                        break;
                    case CarColor.Red:
                        currentObjectToPaint.PaintingColor.sprite = carDetailsInfo.RedColor;
                        break;
                    case CarColor.Orange:
                        currentObjectToPaint.PaintingColor.sprite = carDetailsInfo.OrangeColor;
                        break;
                    case CarColor.Purple:
                        currentObjectToPaint.PaintingColor.sprite = carDetailsInfo.PurpleColor;
                        break;
                    case CarColor.Yellow:
                        currentObjectToPaint.PaintingColor.sprite = carDetailsInfo.YellowColor;
                        break;
                    default:
                        break;
                }
            }

            else
            {
                // PointToBornDetsils entries are Vector2, so the spawn z is 0.
                GameObject newObj = Instantiate(prefObjectToPaint, currentCarType.PointToBornDetsils[_IndexCarDetail], Quaternion.identity) as GameObject;
                currentObjectToPaint = newObj.GetComponent<ObjectToPaint>();
                currentObjectToPaint.gameObject.transform.localScale = currentCarType.ScaleDetsils[_IndexCarDetail];
                list.Add(currentObjectToPaint); 
                currentObjectToPaint.Mask.Camera = Camera.main;

                if (tempCarColor != CarColor.Grey)
                {
                    // For example, colour value 7 uses m_Colors[3].
                    currentObjectToPaint.Mask.color = m_Colors[(int)tempCarColor - 4];
                }
                else
                {
                    // Grey details get the grey tint and join greylist in the order they are
                    // created.
                    currentObjectToPaint.Mask.color = m_Colors[5];
                    greylist.Add(currentObjectToPaint);
                }
                currentObjectToPaint.Mask.index = _IndexCarDetail;
                CarInfo carDetailsInfo = null;

                foreach (var item in differentCarType)
                {
                    if (item.CarModel == tempCarType)
                    {
                        carDetailsInfo = item;
                        break;
                    }
                }

                currentObjectToPaint.Mask.SetTexture(tempCarType, _IndexCarDetail);

                // Both layers show the same detail sprite; only PaintingColor gets the target tint
                // below.
                currentObjectToPaint.CarColor.sprite = carDetailsInfo.Details[_IndexCarDetail];
                currentObjectToPaint.PaintingColor.sprite = carDetailsInfo.Details[_IndexCarDetail];
                switch (tempColorPainting)
                {
                    case CarColor.Green:
                        currentObjectToPaint.PaintingColor.color = m_Colors[2];
                        break;
                    case CarColor.Red:
                        currentObjectToPaint.PaintingColor.color = m_Colors[0];
                        break;
                    case CarColor.Orange:
                        currentObjectToPaint.PaintingColor.color = m_Colors[3];
                        break;
                    case CarColor.Purple:
                        currentObjectToPaint.PaintingColor.color = m_Colors[4];
                        break;
                    case CarColor.Yellow:
                        currentObjectToPaint.PaintingColor.color = m_Colors[1];
                        break;
                    default:
                        break;
                }
            }
            // Runs in both modes, so every spawned object reports completion to paintingEnd.
            currentObjectToPaint.Mask.CleaningEnd += paintingEnd;
        }

        /// <summary>
        /// In detail mode, while grey details remain, it moves the contour and the current object
        /// to the next grey detail and announces its mask. Otherwise it hides the paint objects,
        /// shows the car skeleton in its new colour and raises PaintingEndEvent.
        /// </summary>
        private void paintingEnd()
        {
            m_CountDetails++;
            Debug.Log(m_CountDetails);
            // For example, with three grey details the first two completions advance, and the
            // third, at count 3, finishes.
            if (!GameManagerBase<GameManager>.Instance.GameType && m_CountDetails < greylist.Count)
            {
                currentObjectToPaint.Mask.HideContur();
                currentObjectToPaint = greylist[m_CountDetails];
                currentObjectToPaint.Mask.ViewContur();

                CarCreateObjToPaint(greylist[m_CountDetails].Mask);

            }

            else
            {
                currentObjectToPaint.gameObject.SetActive(false);

                CarInfo carDetailsInfo = null;
                foreach (var item in differentCarType)
                {
                    if (item.CarModel == type)
                    {
                        carDetailsInfo = item;
                        break;
                    }
                }
                // Turns off the spawn point that PrepareCarPainting activated in detail mode.
                carDetailsInfo.PointToBorn.gameObject.SetActive(false);

                if (GameManagerBase<GameManager>.Instance.GameType)
                {
                    switch (paintingColor)
                    {
                        case CarColor.Green:
                            currentSkeletonCar.skeleton.SetSkin("GreenCar");
                            break;
                        case CarColor.Red:
                            currentSkeletonCar.skeleton.SetSkin("RedCar");
                            break;
                        case CarColor.Orange:
                            currentSkeletonCar.skeleton.SetSkin("OrangeCar");
                            break;
                        case CarColor.Purple:
                            currentSkeletonCar.skeleton.SetSkin("PurpleCar");
                            break;
                        case CarColor.Yellow:
                            currentSkeletonCar.skeleton.SetSkin("YellowCar");
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    for(int i = 0; i < list.Count; i++)
                    {
                        list[i].gameObject.SetActive(false);
                    }
                    // The broken car is recoloured as a whole with the target tint; for example,
                    // colour value 5 gives m_Colors[1].
                    currentSkeletonCar.gameObject.GetComponent<InitBrokenCar>().SetColor(m_Colors[(int)paintingColor - 4]);
                }

                currentSkeletonCar.gameObject.SetActive(true);
                cloud.HideCloud();
                if (PaintingEndEvent != null)
                {
                    PaintingEndEvent();
                }
            } 
        }

        public void HideCloud()
        {
            cloud.HideCloud();
        }

        #endregion
    }
}
