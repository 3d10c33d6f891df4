/*
 * Runs the gear puzzle: it spawns a level prefab, sizes the axis wheels and the controller wheels
 * from the size digit in their object names, and answers each SetAxis event raised by a controller
 * wheel. SetLevel instantiates a level, reads its axes, subscribes to their removal events and
 * then reruns Start so the new axes get sized. SetCogwheel shows the matching wheel on a nearby
 * free axis if it overlaps nothing. It then passes speed and direction from the main axis wheel
 * outward through the wheels that mesh. CheckGameOver fires GameOverEvent two seconds after every
 * axis holds a turning wheel, and RegulateRotationCogwheel stops wheels when one is removed.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
namespace Workshop
{
    public class CogwheelManager : MonoBehaviour
    {
        /// <summary>
        /// Join radii for size digits 0 to 4. They are used in the overlap test when a wheel is
        /// placed, and as the circle on a driving wheel where the contact point is taken; size 4
        /// has none.
        /// </summary>
        public const float radiusJoin_0 = 2.2f;
        public const float radiusJoin_1 = 1.7f;
        public const float radiusJoin_2 = 1.2f;
        public const float radiusJoin_3 = 0.9f;
        public const float radiusJoin_4 = 0f;

        /// <summary>
        /// Radius of a bare axis, so a placed wheel may not cover a neighbouring axis centre
        /// either.
        /// </summary>
        const float axisRadius = 0.45f;

        /// <summary>
        /// Outer radii for each size digit, used to decide whether two placed wheels mesh. A size 0
        /// and a size 2 wheel mesh when their centres are closer than 2.4 + 1.3 = 3.7.
        /// </summary>
        public const float cogwheelRadius_0 = 2.4f;
        public const float cogwheelRadius_1 = 1.95f;
        public const float cogwheelRadius_2 = 1.3f;
        public const float cogwheelRadius_3 = 1.05f;
        public const float cogwheelRadius_4 = 0f;

        /// <summary>
        /// Rest rotations for axis wheels of each size, handed to each axis wheel's SetRadius
        /// together with the radii.
        /// </summary>
        Quaternion cogwheelQuaternion_0 = Quaternion.Euler(new Vector3(0, 0, -8.22f));
        Quaternion cogwheelQuaternion_1 = Quaternion.Euler(new Vector3(0, 0, 7.2f));
        Quaternion cogwheelQuaternion_2 = Quaternion.Euler(new Vector3(0, 0, -3.2f));
        Quaternion cogwheelQuaternion_3 = Quaternion.Euler(new Vector3(0, 0, -20));
        Quaternion cogwheelQuaternion_4 = Quaternion.Euler(new Vector3(0, 0, 0));

        /// <summary>
        /// Multiplier on the main wheel's rotation speed, kept between 1 and 20.
        /// </summary>
        [Range(1, 20)]
        public int Speed = 10;

        [SerializeField]
        Camera cameraMain;

        [SerializeField]
        Transform levelPosition;

        [SerializeField]
        List<CogwheelController> cogwheelsControllers;

        [SerializeField]
        List<GameObject> levels;

        [SerializeField]
        ParticleSystem wellDone;

        [SerializeField]
        ParticleSystem stars;

        Sequence seq;

        /// <summary>
        /// Axes of the current level, set by SetLevel. It stays null until a level is loaded, which
        /// Start and SetCogwheel check for.
        /// </summary>
        List<AxisController> axises;

        GameObject currentLevel;

        /// <summary>
        /// Invoked by the end-of-level sequence in CheckGameOver.
        /// </summary>
        public Action GameOverEvent;

        /// <summary>
        /// Unity calls this once, and SetLevel calls it again after each load. On the first call no
        /// level exists, so only the controller wheels are sized.
        /// </summary>
        void Start()
        {
            if (axises != null)
            {
                foreach (var axis in axises)
                {
                    for (int i = 0; i < axis.Count; i++)
                    {
                        var nameObj = axis[i].gameObject.name;
                        // The part after the first underscore selects the size, so a name ending
                        // in _2 gets the size 2 radii; any other value leaves the wheel as it was.
                        var mas = nameObj.Split("_".ToCharArray());
                        switch (mas[1])
                        {
                            case "0":
                                axis[i].SetRadius(radiusJoin_0, cogwheelRadius_0, cogwheelQuaternion_0);
                                break;
                            case "1":
                                axis[i].SetRadius(radiusJoin_1, cogwheelRadius_1, cogwheelQuaternion_1);
                                break;
                            case "2":
                                axis[i].SetRadius(radiusJoin_2, cogwheelRadius_2, cogwheelQuaternion_2);
                                break;
                            case "3":
                                axis[i].SetRadius(radiusJoin_3, cogwheelRadius_3, cogwheelQuaternion_3);
                                break;
                            case "4":
                                axis[i].SetRadius(0, 0, cogwheelQuaternion_4);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            // Controller wheels get the same radii by name but no rest rotation, and they receive
            // the camera.
            foreach (var item in cogwheelsControllers)
            {
                var nameObj = item.gameObject.name;
                var mas = nameObj.Split("_".ToCharArray());
                switch (mas[1])
                {
                    case "0":
                        item.SetRadius(radiusJoin_0, cogwheelRadius_0);
                        break;
                    case "1":
                        item.SetRadius(radiusJoin_1, cogwheelRadius_1);
                        break;
                    case "2":
                        item.SetRadius(radiusJoin_2, cogwheelRadius_2);
                        break;
                    case "3":
                        item.SetRadius(radiusJoin_3, cogwheelRadius_3);
                        break;
                    case "4":
                        item.SetRadius(0, 0);
                        break;

                    default:
                        break;
                }
                item.CameraMain = cameraMain;
            }

            foreach (var item in cogwheelsControllers)
            {
                // Removing before adding keeps exactly one subscription per wheel, even though
                // Start runs again on every level load.
                item.SetAxis -= SetCogwheel;
                item.SetAxis += SetCogwheel;
            }
        }

        void OnDestroy()
        {
            foreach (var item in cogwheelsControllers)
            {
                item.SetAxis -= SetCogwheel;
            }
        }

        void OnDisable()
        {
            // Unsubscribes only when a level was loaded, since axises is null before that.
            if (currentLevel != null)
                foreach (var axis in axises)
                {
                    axis.RemovedCogwheelEvent -= RegulateRotationCogwheel;
                }
        }

        /// <summary>
        /// Places the level prefab at the camera's x and y and at levelPosition's z, hooks each
        /// axis's removal event, then reruns Start to size the new axes. With random false, an
        /// out-of-range level loads nothing and the previous currentLevel is returned. With random
        /// true the index is drawn from 0 to levels.Count - 1.
        /// </summary>
        public GameObject SetLevel(bool random, int level = 0)
        {
            if (random == false)
            {
                if (levels.Count > 0 && level >= 0 && level < levels.Count)
                {
                    currentLevel = Instantiate(levels[level], new Vector3(cameraMain.transform.position.x, cameraMain.transform.position.y, levelPosition.position.z), Quaternion.identity) as GameObject;
                    axises = currentLevel.GetComponent<LevelInfoCogwheel>().axis;

                    foreach (var axis in axises)
                    {
                        axis.RemovedCogwheelEvent += RegulateRotationCogwheel;
                    }
                }
            }
            else
            {
                var random_int = UnityEngine.Random.Range(0, levels.Count);
                currentLevel = Instantiate(levels[random_int], new Vector3(cameraMain.transform.position.x, cameraMain.transform.position.y, levelPosition.position.z), Quaternion.identity) as GameObject;
                axises = currentLevel.GetComponent<LevelInfoCogwheel>().axis;

                foreach (var axis in axises)
                {
                    axis.RemovedCogwheelEvent += RegulateRotationCogwheel;
                }

            }
            Start();

            return currentLevel;
        }

        /// <summary>
        /// The level counts as solved only if every axis has an active wheel and the wheel looked
        /// up by that name on the axis has non-zero speed. A level with no axes passes at once.
        /// </summary>
        void CheckGameOver()
        {
            bool gameEnd = true;
            foreach (var axis in axises)
            {
                if (axis.ActiveCogwheel == null || axis.GetCogwheel(axis.ActiveCogwheel.name).speed == 0)
                {
                    gameEnd = false;
                    break;
                }
            }
            if (gameEnd)
            {
                AudioController.PlaySound("StarsSound");
                TutorialManager.Instance.SwitchOff();

                wellDone.Play();
                stars.Play();

                // The two-second interval lets the particle effects play before GameOverEvent
                // runs.
                seq = DOTween.Sequence();

                seq.AppendInterval(2f);

                seq.AppendCallback(() =>
                {

                    if (GameOverEvent != null)
                    {
                        GameOverEvent();
                    }
                });
            }
        }

        /// <summary>
        /// The wheel is accepted only within 1 unit of an axis whose wheel of the same name is
        /// still hidden. If several axes are that close, the last one in the list wins. Finding
        /// that wheel already shown on any of them calls TurnBackCogwheel and stops.
        /// </summary>
        void SetCogwheel(CogwheelController cogwheel)
        {
            TorqueScript activeCogwheel = null;
            AxisController currentAXis = null;

            if (axises == null)
                return;

            foreach (var axis in axises)
            {
                var distAxis = Vector2.Distance(cogwheel.transform.position, axis.transform.position);
                if (distAxis < 1)
                {
                    activeCogwheel = axis.GetCogwheel(cogwheel.gameObject.name);
                    if (!activeCogwheel.gameObject.activeSelf)
                    {
                        currentAXis = axis;
                    }
                    else
                    {
                        cogwheel.TurnBackCogwheel();
                        return;
                    }
                }
            }

            // No axis was close enough, so the controller wheel is turned back.
            if (activeCogwheel == null)
            {
                cogwheel.TurnBackCogwheel();
                return;
            }

            var cogwheelPosition = activeCogwheel.transform.position;

            //Check for overlapping axles centers with gear center
            foreach (var axis in axises)
            {
                TorqueScript cogwheelOfAxis = axis.GetComponent<AxisController>().ActiveCogwheel;

                // The axis at the new wheel's own centre gives distance 0 and is skipped.
                var dist = Vector3.Distance(cogwheelPosition, axis.transform.position);

                if (dist == 0)
                    continue;

                var rad = cogwheel.RadiusJoin;

                var rad2 = 0f;
                if (cogwheelOfAxis != null)
                {
                    rad2 = cogwheelOfAxis.GetComponent<TorqueScript>().RadiusJoin;
                }

                // A join radius of 1.7 beside a neighbour wheel of 1.2 at distance 2.5 gives 2.5 -
                // 2.9 < 0, so the wheel is rejected. An empty neighbour axis counts 0 here but is
                // still caught by the axis test below.
                if (dist - rad - rad2 < 0)
                {
                    AudioController.PlaySound("wrong_2");
                    cogwheel.TurnBackCogwheel();
                    return;
                }

                //здесь разница в том что проверка идет на ось
                if (dist - rad - axisRadius < 0)
                {
                    AudioController.PlaySound("wrong_2");
                    cogwheel.TurnBackCogwheel();
                    return;
                }
            }
            // currentAXis is set whenever activeCogwheel is, so here it names the axis the wheel
            // goes onto.
            var currentAxisController = currentAXis.GetComponent<AxisController>();


            // Hides the first wheel shown on that axis, so the new wheel replaces the one shown
            // before.
            for (int i = 0; i < currentAxisController.Count; i++)
            {
                if (currentAxisController[i].gameObject.activeSelf)
                {
                    currentAxisController[i].gameObject.SetActive(false);
                    break;
                }
            }

            activeCogwheel.gameObject.SetActive(true);
            currentAxisController.ActiveCogwheel = activeCogwheel;

            // Only the main axis wheel gets its speed directly: 18 / CogQuantity * Speed degrees
            // per second. For example, 12 teeth at Speed 10 gives 15, so wheels with more teeth
            // turn slower.
            if (currentAxisController.mainAxis)
            {
                var dist = 18f / activeCogwheel.CogQuantity * Speed;
                activeCogwheel.SetSpeed(dist);

            }

            // Collects the active wheel of every axis in axis order, noting the main axis wheel as
            // the first driver.
            List<GameObject> cogwheels = new List<GameObject>();
            GameObject bigCogwheel = null;

            foreach (var axis in axises)
            {
                TorqueScript cogwheelOfAxis = axis.GetComponent<AxisController>().ActiveCogwheel;
                if (cogwheelOfAxis != null)
                {
                    if (axis.GetComponent<AxisController>().mainAxis)
                    {
                        bigCogwheel = cogwheelOfAxis.gameObject;
                        cogwheels.Add(cogwheelOfAxis.gameObject);
                    }
                    else
                    {
                        cogwheels.Add(cogwheelOfAxis.gameObject);
                    }
                }
            }

            // Propagation needs the main wheel plus at least one other. Pass i compares every
            // collected wheel with the current driver, then the driver becomes the next wheel in
            // the list, so speed moves outward pass by pass in axis order. A wheel whose driver
            // still has speed 0 when its pass runs receives 0.
            if (cogwheels.Count > 1 && bigCogwheel != null)
            {
                float radius = 0;
                float otherRadius = 0;
                float dist = 0;
                for (int i = 0; i < cogwheels.Count; i++)
                {
                    //rotate
                    foreach (var item in cogwheels)
                    {
                        var bigCogwheelController = bigCogwheel.GetComponent<TorqueScript>();
                        var cogwheelController = item.GetComponent<TorqueScript>();

                        otherRadius = bigCogwheelController.RadiusCogwheel;
                        radius = cogwheelController.RadiusCogwheel;

                        dist = Vector3.Distance(bigCogwheel.transform.position, item.transform.position);

                        if (dist == 0)
                            continue;

                        //if gears have force and will intersect
                        if (dist - radius - otherRadius < 0)
                        {

                            // A wheel already turning keeps its speed and direction, which also
                            // keeps a driver from being re-driven by the wheels it meshes with.
                            if (cogwheelController.speed > 0)
                            {
                                continue;
                            }
                            //set turn
                            if (bigCogwheelController.turnLeft)
                            {
                                cogwheelController.turnLeft = false;
                            }
                            else
                            {
                                cogwheelController.turnLeft = true;
                            }

                            //set start points
                            Vector2 fromOther = cogwheelController.transform.position - bigCogwheelController.transform.position;
                            // The point on the driver's join circle that faces the driven wheel;
                            // the nearest of the driver's markers to it becomes the contact
                            // marker.
                            fromOther.Normalize();
                            fromOther = fromOther * bigCogwheelController.RadiusJoin + (Vector2)bigCogwheelController.transform.position;

                            GameObject closeObjOnBig = null;
                            for (int j = 0; j < bigCogwheelController.points_1.Count; j++)
                            {
                                if (closeObjOnBig == null)
                                {
                                    closeObjOnBig = bigCogwheelController.points_1[j];
                                }
                                else
                                {
                                    if (Vector2.Distance(fromOther, bigCogwheelController.points_1[j].transform.position) <
                                        Vector2.Distance(fromOther, closeObjOnBig.transform.position))
                                    {
                                        closeObjOnBig = bigCogwheelController.points_1[j];

                                    }
                                }
                            }
                            closeObjOnBig.name = "obj";


                            //set end points
                            var dist2 = Vector2.Distance(cogwheelController.transform.position, cogwheelController.point_2.transform.position);
                            // fromOther becomes the spot at point_2's distance from the driven
                            // centre, on the line towards the contact marker.
                            fromOther = closeObjOnBig.transform.position - cogwheelController.transform.position;
                            fromOther.Normalize();
                            fromOther *= dist2;
                            fromOther = (Vector2)cogwheelController.transform.position + fromOther;


                            // Vector2.Angle is unsigned, from 0 to 180 degrees, so the turn
                            // direction is found by trying both ways below.
                            float angle = Vector2.Angle(cogwheelController.point_2.transform.position - cogwheelController.transform.position,
                                                        closeObjOnBig.transform.position - cogwheelController.transform.position);

                            cogwheelController.transform.RotateAround(cogwheelController.transform.position, Vector3.forward, angle);

                            var d = Vector2.Distance(fromOther, cogwheelController.point_2.transform.position);

                            // Turning back by twice the angle leaves the wheel at minus the angle;
                            // the wheel ends on whichever side put point_2 closer to the target.
                            // With an angle of 40 it ends at +40 or -40. Since point_2 sits half a
                            // step from the template point, the driven wheel's markers end half a
                            // step off the line to the driver's marker.
                            cogwheelController.transform.RotateAround(cogwheelController.transform.position, Vector3.back, angle * 2);

                            var d2 = Vector2.Distance(fromOther, cogwheelController.point_2.transform.position);

                            if (d < d2)
                            {
                                cogwheelController.transform.RotateAround(cogwheelController.transform.position, Vector3.forward, angle * 2);
                            }

                            // Speed follows the tooth ratio: a 20-tooth driver at 15 drives a
                            // 10-tooth wheel at 20 / 10 * 15 = 30.
                            var rotationSpeed = (float)bigCogwheelController.CogQuantity / cogwheelController.CogQuantity;

                            cogwheelController.SetSpeed(rotationSpeed * bigCogwheelController.speed);

                            // Checked after each newly driven wheel, so the level can end as soon
                            // as the last axis starts turning.
                            CheckGameOver();
                        }
                    }

                    if (i + 1 < cogwheels.Count)
                    {
                        bigCogwheel = cogwheels[i + 1];
                    }

                }
            }
            // Reached only when the wheel was accepted; the controller wheel is reset after its
            // twin on the axis is shown.
            AudioController.PlaySound("cogwheel");
            cogwheel.Reset();
        }


        /// <summary>
        /// Raised by an axis when its wheel is removed. It stops the wheels on every axis whose
        /// AxisNumber is at least the given number, so number 2 stops axes 2, 3 and on but not 1.
        /// Directions and rotations stay as they were.
        /// </summary>
        void RegulateRotationCogwheel(int number)
        {
            List<TorqueScript> res = new List<TorqueScript>();

            foreach (var axis in axises)
            {
                if (axis.ActiveCogwheel == null)
                    continue;

                if (axis.AxisNumber >= number)
                {
                    res.Add(axis.ActiveCogwheel);
                }
            }

            foreach (var cog in res)
            {
                cog.speed = 0;
            }
        }

        /// <summary>
        /// Deactivates rather than destroys the level, so ShowCurrentLevel can bring it back with
        /// its wheels as they were.
        /// </summary>
        public void HideCurrentLevel()
        {
            if (currentLevel != null)
            {
                currentLevel.SetActive(false);
            }
        }

        public void ShowCurrentLevel()
        {
            currentLevel.SetActive(true);
        }
    }
}
