/*
 * Runs the main menu. A tap on the start button plays its press sound and animation, and when a
 * Spine track entry named Idle ends, the game moves to the hangar one second later. Start plays
 * n-2 when the firstEntry state is set; otherwise it plays n-3, but only once per run of the app,
 * controlled by a static flag. The class also holds test and editor helpers that reset first-game
 * states or toggle vibration.
 */
using UnityEngine;
using DG.Tweening;
using OBTAVEL_Prototype;

public class MainMenuManager : MonoBehaviour
{
    [SerializeField]
    private Spine.Unity.SkeletonAnimation startButton;
    [SerializeField]
    private SpriteTouchHandler handler;

    /// <summary>
    /// Static, so it survives menu reloads within one run and n-3 plays only on the first load.
    /// </summary>
    private static bool firstStart = true;
    private bool flag;

    void Start()
    {
        startButton.state.End += endAnim;
        handler.ObjTouchUp += startAnimPressStartButton;
        if(GameSettings.FirstGameState(firstGame.firstEntry))
            AudioController.PlayStream("n-2", false, true);
        else if(firstStart) {
            AudioController.PlayStream("n-3", false, true);
            firstStart = false;
        }
    }

    public void Game()
    {
        // Both branches load the hangar scene; only the firstEntry case calls NewGame first.
        if(GameSettings.FirstGameState(firstGame.firstEntry))
        {
            GameSettings.NewGame();
            SceneLoader.Instance.SwitchToScene(Scenes.Hangar, SceneLoader.TransitionMethod.Default);
        }
        else
        {
            SceneLoader.Instance.SwitchToScene(Scenes.Hangar, SceneLoader.TransitionMethod.Default);
        }
    }

    public void TestButtonNewGame()
    {
        GameSettings.NewGame();
        SceneLoader.Instance.SwitchToScene(Scenes.Hangar, SceneLoader.TransitionMethod.Default);
    }

    [ContextMenu("CleanAll")]
    public void TestButtonCleanAll()
    {
        GameSettings.FirstGame(firstGame.firstRefill);
        GameSettings.FirstGame(firstGame.firstCarWash);
        GameSettings.FirstGame(firstGame.firstPainting);
        GameSettings.FirstGame(firstGame.firstTireService);
        GameSettings.FirstGame(firstGame.firstTuning);
        GameSettings.FirstGame(firstGame.firstWorkshop);
        GameSettings.FirstGame(firstGame.firstCogwheelGame);
        GameSettings.FirstGame(firstGame.firstPipingGame);
        GameSettings.FirstGame(firstGame.firstBrokenMotorGame);
        GameSettings.FirstGame(firstGame.firstOpenHangarScene);
        GameSettings.FirstGame(firstGame.firstEntry);
    }

    void startAnimPressStartButton(SpriteTouchHandler obj)
	{
		AudioController.PlaySound("PressStartButton");
		startButton.state.SetAnimation(0, "Indentation", false);
	}

    void endAnim (Spine.TrackEntry trackEntry)
    { 
        // Only the end of an Idle entry starts the delayed Game call, and that timer ignores time
        // scale.
        if (trackEntry.Animation.Name == "Idle")
        {
            DOVirtual.DelayedCall(1f, Game, true);
        }
    }
    
    public void Vibration_1()
    {
        Handheld.Vibrate();
    }
    public void Vibration_2()
    {
        // While flag is true, Update calls Vibrate every frame, so this method toggles continuous
        // vibration on and off.
        flag = !flag;
    }

    void Update()
    {
        if(flag)
        Handheld.Vibrate();
    }
}
