/*
 * Drives a sequential hangar screen where the saved current task decides which single hangar shows
 * a quest, and a tap on that hangar loads its scene. openHangar uses the part of the task name
 * before the first underscore as the hangar name, and it restarts the sequence at task 0 once it
 * reaches Finish. The car wash can depend on the ad state and a premium purchase window, and the
 * purchase result arrives through ManagerGoogle.OnAdsEnabled. Voice hints run on two chained
 * DOTween timers that pause while an interstitial shows and resume when it closes.
 */
using DG.Tweening;
using OBTAVEL_Prototype;
using UnityEngine;

public class HangarManager_2 : MonoBehaviour {

    [SerializeField]
    private HangarInfo[] hangars;
    [SerializeField]
    private GameObject premiumVersionWindow;
    [SerializeField]
    private PurchaseButton purchaseButton;
    [SerializeField]
    private GameObject waitingImage;

    private string hangarName;
    /// <summary>
    /// True from the start of a purchase until its result arrives. It blocks both Cancel and a
    /// second purchase.
    /// </summary>
    private bool waitingState;
    /// <summary>
    /// tween and dialog hold the two chained hint timers so that other methods can kill, pause or
    /// resume them.
    /// </summary>
    private Tween tween;
    private Tween dialog;

    void Start()
    {
        openHangar();
    }

    void OnEnable()
    {
        ManagerGoogle.OnInterstitialClosed += OnInterstitialClosed;
        ManagerGoogle.OnAdsEnabled += purchaseState;
        foreach (var hangar in hangars)
        {
            hangar.OnClick += hangarButtonPress;
        }
    }

    void OnDisable()
    {
        ManagerGoogle.OnInterstitialClosed -= OnInterstitialClosed;
        ManagerGoogle.OnAdsEnabled -= purchaseState;
        foreach (var hangar in hangars)
        {
            hangar.OnClick -= hangarButtonPress;
        }
    }

    void hangarButtonPress (HangarInfo hangar)
    {
        // Only a hangar with a quest responds. Streams and pending hint timers are stopped first
        // so no hint plays over the loading scene.
        if(hangar.ActiveQuest) {
            AudioController.ReleaseStreams();
            if(dialog != null && dialog.IsPlaying()) dialog.Kill();
            if(tween != null && tween.IsPlaying()) tween.Kill();
            AudioController.PlaySound("Button - Click");
            SceneLoader.Instance.SwitchToScene(hangar.HangarName, SceneLoader.TransitionMethod.Default);
        }
    }
    
    void purchaseState(bool state) {
            // Either result closes the waiting image and the premium window. True skips ahead
            // through Cancel; false gives the car wash hangar its quest.
            waitingImage.SetActive(false);
            premiumVersionWindow.SetActive(false);
            waitingState = false;
            if(state) {
                Cancel();
            } else {
                foreach (var hangar in hangars)
                {
                    if(hangar.HangarName.ToString() == "CarWash") {    
                        hangar.SwitchStateTask(true);
                        break;
                    }
                }
                print("seccess purchase");
            }
    }

    void openHangar() {
        bool start = true;
        // For a task name such as CarWash_1, split[0] is CarWash. A name without an underscore is
        // used whole.
        string currentTask = GameSettings.GetCurrentTask().ToString();
        // When Finish is reached, the sequence restarts at task 0 and the task is read again.
        if(currentTask == TaskSequence.Finish.ToString()) {
            print("Sequence is ended, starting again");
            GameSettings.TaskIsComplete(0);
            currentTask = GameSettings.GetCurrentTask().ToString();
        } 
        string[] split = currentTask.Split('_');
        currentTask = split[0];

        HangarInfo hangarInfo = null;
        foreach (var hangar in hangars)
        {
            if(hangar.HangarName.ToString() == currentTask) {
                hangarInfo = hangar;
                break;
            }
        }

        hangarName = hangarInfo.HangarName.ToString();

        if(hangarName == "CarWash") {
            // When the firstCarWash state is false, the quest shows only if ads are enabled;
            // otherwise the premium window opens and the hint audio is skipped.
            if(!GameSettings.FirstGameState(firstGame.firstCarWash)) {
                if(ManagerGoogle.Instance.IsAdmobEnabled()) { 
                    hangarInfo.SwitchStateTask(true);
                } else {
                    premiumVersionWindow.SetActive(true);
                    start = false;
                    AudioController.PlayStream("n-56");
                }
            } else {
                    hangarInfo.SwitchStateTask(true);
            }
        }
        else
            hangarInfo.SwitchStateTask(true);

        // A pending rate prompt is shown once and cleared, and it also suppresses the hint audio.
        bool rate = GameSettings.GetRateModuleState();
        if(rate) {
            GameSettings.SetRateModuleState(false);
            start = false;
            RateMePlugin.RateMeModule.Instance.ShowDialogue();
            print("RateMeDialog");
        }
        
        if(start)
            PlayAudio(hangarName);


        // If an interstitial is already showing, any running hint timers are paused until
        // OnInterstitialClosed resumes them.
        bool IsShowed = ManagerGoogle.Instance.GetInterstitialState();
        if(IsShowed) OnInterstitialShown();
    }


    void PlayAudio(string hangarName) {
        string hintName = string.Empty;
        // A name without a case, such as Tuning, leaves hintName empty.
        switch (hangarName)
        {
            case "CarWash":
                hintName = "n-54";
                break;
            case "TireService":
                hintName = "n-53";
                break;
            case "Workshop":
                hintName = "n-51";
                break;
            case "Refill":
                hintName = "n-52";
                break;
            case "Painting":
                hintName = "n-55";
                break;

        }

        // Any earlier hint chain is killed and the streams released, so two hints never overlap.
        if(dialog != null && dialog.IsPlaying()) dialog.Kill();
        if(tween != null && tween.IsPlaying()) tween.Kill();
        AudioController.ReleaseStreams();
        dialog = null;
        // The intro clip n-50 plays after one second, and the hangar hint follows after the
        // intro's length plus 0.2 s. Example: a 2.5 s intro puts the hint 3.7 s after this call.
        // Both timers ignore time scale.
        dialog = DOVirtual.DelayedCall(1f, () => {
            float timeAudio = AudioController.GetClipLenght("n-50");
            AudioController.PlaySound("n-50");
            tween = null;
            tween = DOVirtual.DelayedCall(timeAudio + 0.2f, () => {
                AudioController.PlaySound(hintName);
                dialog = null;
                tween = null;
            }, true);
        }, true);
    }

    public void BackMainMenu() {
        if(dialog != null && dialog.IsPlaying()) dialog.Kill();
        if(tween != null && tween.IsPlaying()) tween.Kill();
        dialog = null;
        tween = null;
    }

    void OnInterstitialShown() {
        // The IsPlaying checks mean only running timers get paused, and only paused ones get
        // resumed.
        if(dialog != null && dialog.IsPlaying()) dialog.Pause();
        if(tween != null && tween.IsPlaying()) tween.Pause();
    }

    void OnInterstitialClosed() {
        if(dialog != null && !dialog.IsPlaying()) dialog.Play();
        if(tween != null && !tween.IsPlaying()) tween.Play();
    }

    [ContextMenu("Next")]
    public void Cancel()
    {
        // Ignored while a purchase is pending. Otherwise it clears every quest, completes the
        // current task and runs openHangar for the next one.
        if(!waitingState) {
            foreach (var hangar in hangars)
            {
                hangar.SwitchStateTask(false);
            }
            premiumVersionWindow.SetActive(false);

            GameSettings.TaskIsComplete();
            openHangar();
        }
    }

    public void BuyPremiumVersion()
    {
        if(!waitingState) {
            waitingImage.SetActive(true);
            // waitingState is set after the purchase starts and is cleared in purchaseState.
            BillingManager.Instance.Purchase("admob");
            waitingState = true;
        }
    }
}
