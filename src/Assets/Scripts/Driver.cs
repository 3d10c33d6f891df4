/*
 * Sets the client's skin and mood animations on its skeleton. Each call fetches the
 * SkeletonAnimation and runs Initialize(false), which sets it up only if it isn't already, so
 * calls made before the component's own start still find a skeleton.
 */
using Spine.Unity;
using UnityEngine;

// The client sitting in a car (CarBase.driver), on the object of the driver's skeleton.
[RequireComponent(typeof(SkeletonAnimation))]
public class Driver : MonoBehaviour
{
    /// <summary>
    /// Skin names on the driver skeleton; Range(0, Length) with integers picks any of the 11 with
    /// equal chance.
    /// </summary>
    private static readonly string[] skins =
    {
        "CatGirl", "DogBoy", "HippoBoy", "PandaGirl", "HippoGirl", "GiraffeGirl",
        "GiraffeBoy", "PandaBoy", "RaccoonBoy", "RhinoBoy", "RhinoGirl"
    };

    private SkeletonAnimation Skeleton
    {
        get
        {
            var skeleton = GetComponent<SkeletonAnimation>();
            skeleton.Initialize(false);
            return skeleton;
        }
    }

    public void AssignRandomDriver()
    {
        Skeleton.skeleton.SetSkin(skins[Random.Range(0, skins.Length)]);
    }

    public void TurnDriver(bool state)
    {
        gameObject.SetActive(state);
    }

    public void SadDriverInCar()
    {
        Skeleton.state.SetAnimation(0, "Sad", true);
    }

    public void HappyDriverInCar()
    {
        Skeleton.state.SetAnimation(0, "Happy", true);
    }

    /// <summary>
    /// Played once, unlike the looping Sad and Happy moods.
    /// </summary>
    public void Waving()
    {
        Skeleton.state.SetAnimation(0, "HandWaveShort", false);
    }
}
