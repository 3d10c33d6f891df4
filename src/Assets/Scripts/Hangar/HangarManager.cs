/*
 * Runs a hangar selection screen. It loads saved money and unlocked hangars, marks hangars that
 * have quests, and handles a tap by entering an open hangar's scene or by opening a shop window
 * for a locked one. Start plays one of two random greeting clips, resets every hangar to locked,
 * and then unlocks those in the saved list. With random set, each open hangar gets a quest on a
 * coin flip and at least one quest is guaranteed; otherwise every open hangar gets a quest. Buying
 * a hangar deducts its price, saves it and unlocks it in place.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using OBTAVEL_Prototype;
using UnityEngine;
using UnityEngine.UI;

public class HangarManager : MonoBehaviour {

    [SerializeField]
    private HangarInfo[] hangars;
    [SerializeField]
    private Text GameMoneyText;
    [SerializeField]
    private GameObject ShopWindowHangar;

    [SerializeField]
    private Color openHangarColor;
    [SerializeField]
    private Color lockHangarColor;
    /// <summary>
    /// Prices for the four hangars that can be bought. The shop label and TryBuyNewHangar read only
    /// these four.
    /// </summary>
    [SerializeField]
    private int priceCarWash;
    [SerializeField]
    private int priceTuning;
    [SerializeField]
    private int priceWorkShop;
    [SerializeField]
    private int pricePainting;

    [SerializeField]
    private Button backMenuButton;
    
    /// <summary>
    /// When true, entering a hangar first plays a voice clip and disables input; when false, the
    /// scene loads at once.
    /// </summary>
    [SerializeField]
    private bool audioHangar;
    

    [Header("Shop")]
    [SerializeField]
    private Button cancel;
    [SerializeField]
    private Button buy;
    [SerializeField]
    private Text price;

    /// <summary>
    /// The hangar picked in the shop. It is set on each tap of a locked hangar and read by
    /// TryBuyNewHangar.
    /// </summary>
    private Scenes purchaseHangar;


    void OnEnable()
    {
        foreach (var hangar in hangars)
        {
            hangar.OnClick += hangarButtonPress;
        }
    }

    void OnDisable()
    {
        // Clears the static firstStart flag and calls FirstGameOver for firstOpenHangarScene each
        // time this object is disabled.
        firstStart = false;
        GameSettings.FirstGameOver(firstGame.firstOpenHangarScene);
        foreach (var hangar in hangars)
        {
            hangar.OnClick -= hangarButtonPress;
        }
    }
	
	void Start () {
        // Range(0,2) gives 0 or 1, which chooses between two greeting clips.
        int rnd = UnityEngine.Random.Range(0,2);
        if(rnd == 0) {
            AudioController.PlayStream(AudioController.ReaderSource, "n-20", false, true);
        } else
            AudioController.PlayStream(AudioController.ReaderSource, "n-21", false, true);

        GameMoneyText.text = GameSettings.GetGameMoney().ToString();
        // Every hangar is reset to locked first, so only the saved list below decides which ones
        // are open. Colours are assigned before ActiveHangar because its setter applies them.
        for (int i = 0; i < hangars.Length; i++) {
            hangars[i].LockHangarColor = lockHangarColor;
            hangars[i].OpenHangarColor = openHangarColor;
            hangars[i].ActiveHangar = false;
        }

        List<string> listOpenHangars = GameSettings.GetListHangars();
        // Saved names are compared with the enum member's ToString, so stored strings must match
        // the Scenes names exactly. A saved name with no matching hangar is skipped.
        foreach (var activeHangar in listOpenHangars)
        {
            foreach (var hangar in hangars)
            {
                if(activeHangar == hangar.HangarName.ToString())
                {
                    hangar.ActiveHangar = true;
                }
            }
        }

        
        // Each open hangar gets a coin flip, and activeTrue collects the open hangars for the
        // fallback below.
        if(random) {
            List<HangarInfo> activeTrue = new List<HangarInfo>();
            foreach (var hangar in hangars)
            {
                if(hangar.ActiveHangar) {
                    rnd = UnityEngine.Random.Range(0,2);
                    if(rnd == 0) {
                        hangar.SwitchStateTask(true);
                    }
                    if (rnd == 1) {
                        hangar.SwitchStateTask(false);
                    }
                    activeTrue.Add(hangar);
                }
            }

            bool itemsActiveFalse = true;
            foreach (var it in activeTrue)
            {
                if(it.ActiveQuest) {
                    itemsActiveFalse = false;
                    break;
                }
            }

            // If no coin flip produced a quest, one open hangar is picked at random. Example:
            // three open hangars all flip 1, Range(0,3) returns, say, 2, and activeTrue[2] gets
            // the quest.
            if(itemsActiveFalse && activeTrue.Count > 0) {
                rnd = UnityEngine.Random.Range(0,activeTrue.Count);
                activeTrue[rnd].SwitchStateTask(true);
            }
           
        }else {
        
            foreach (var hangar in hangars)
            {
                if(hangar.ActiveHangar)
                        hangar.SwitchStateTask(true);
            }
        }
        
        ShopWindowHangar.SetActive(false);
    }

    void openNewHangar (Scenes name) {
        if(hangars == null) return;
        foreach (var hangar in hangars)
        {
            if(hangar.HangarName == name) {
                hangar.ActiveHangar = true;
                hangar.SwitchStateTask(true);
                break;
            }
        }
    }

    void switchShopHangarWindow (bool state) {
        // Uses Unity's object truth test, so an unassigned or destroyed window is skipped.
        if(!ShopWindowHangar)
            return;

        ShopWindowHangar.SetActive(state);
    }

    void hangarButtonPress (HangarInfo hangar)
    {
        AudioController.PlaySound("Button - Click");
        // An open hangar loads only when it has a quest. A locked hangar opens the shop, plays a
        // clip and shows that hangar's price.
        if(hangar.ActiveHangar) {
            if(hangar.ActiveQuest) {
                if(audioHangar)
                    loadScene(hangar.HangarName);
                else 
                    SceneLoader.Instance.SwitchToScene(hangar.HangarName, SceneLoader.TransitionMethod.Default);
            } else
                print("hangar doesn't active");
        } else {
            switchShopHangarWindow(true);
            AudioController.PlayStream(AudioController.ReaderSource,"n-16",false,true);
            // Only the four priced hangars set the text; for any other name the label keeps its
            // previous value.
            switch (hangar.HangarName)
            {
                case Scenes.CarWash:
                    price.text = priceCarWash.ToString();
                    break;
                case Scenes.Tuning:
                    price.text = priceTuning.ToString();
                    break;
                case Scenes.Workshop:
                    price.text = priceWorkShop.ToString();
                    break;
                case Scenes.Painting:
                    price.text = pricePainting.ToString();
                    break;
            }

            // Remembered so the buy button knows which hangar to charge for.
            purchaseHangar = hangar.HangarName;
        }
        
    }

    delegate void NextStep();
    
    /// <summary>
    /// Makes the same two-clip random choice per scene as GameManagerBase.PlayAudio, but its next
    /// step loads the tapped hangar's scene. A scene without a case plays nothing and never loads.
    /// </summary>
    void loadScene (Scenes name) {
                int rnd = UnityEngine.Random.Range(0,2);
                NextStep nextStep = () => { SceneLoader.Instance.SwitchToScene(name, SceneLoader.TransitionMethod.Default); };
                switch (name)
                {
                    case Scenes.TireService:
                        if(rnd == 0)
                            playAudio("n-8",nextStep);
                        if (rnd == 1)
                            playAudio("n-9",nextStep);
                        break;
                    case Scenes.Tuning:
                        if(rnd == 0)
                            playAudio("n-1",nextStep);
                        if (rnd == 1)
                            playAudio("n-2",nextStep);
                        break;
                    case Scenes.CarWash:		
                        if(rnd == 0)
                            playAudio("n-10",nextStep);
                        if (rnd == 1)
                            playAudio("n-11",nextStep);
                        break;
                    case Scenes.Workshop:
                        if(rnd == 0)
                            playAudio("n-12",nextStep);
                        if (rnd == 1)
                        playAudio("n-13",nextStep);
                        break;
                    case Scenes.Refill:
                        if(rnd == 0)
                            playAudio("n-6",nextStep);
                        if (rnd == 1)
                            playAudio("n-7",nextStep);
                        break;
                    case Scenes.Painting:
                        if(rnd == 0)
                            playAudio("n-14",nextStep);
                        if (rnd == 1)
                            playAudio("n-15",nextStep);
                        break;
                }
    }
    
    void playAudio(string audioName,NextStep nextStep)
    {
        // The load waits for the clip length plus half a second and ignores time scale. Buttons
        // are turned off at once, so taps and the back button do nothing while the clip plays.
        DOVirtual
            .DelayedCall(LanguageAudio.GetSoundByName(audioName).length + 0.5f, () => {
                nextStep();
            }, true);

            AudioController.PlayStream(AudioController.ReaderSource, audioName);
            turnOffButtons();
    }

    void turnOffButtons () {
        foreach (var hangar in hangars)
        {
            // Removing a handler that is no longer attached is a no-op in C#, so the later removal
            // in OnDisable does no harm.
            hangar.OnClick -= hangarButtonPress;
        }

        backMenuButton.interactable = false;
    }

    public void CancelButton()
    {
        switchShopHangarWindow(false);
    }

    public void TryBuyNewHangar()
    {
        // Works on a copy of the balance. Each branch checks the stored money against that
        // hangar's price and returns with nothing changed if it falls short. Example: 500 money
        // with priceTuning 300 leaves 200 to save.
        int curSumGameMoney = GameSettings.GetGameMoney();

        if(purchaseHangar == Scenes.CarWash)
        {
            if(GameSettings.GetGameMoney() >= priceCarWash)
                curSumGameMoney -= priceCarWash;
            else
            return;
               
        }
        if(purchaseHangar == Scenes.Workshop)
        {
            if(GameSettings.GetGameMoney() >= priceWorkShop)
                curSumGameMoney -= priceWorkShop;
            else
            return;
        }
        if(purchaseHangar == Scenes.Painting)
        {
            if(GameSettings.GetGameMoney() >= pricePainting)
                curSumGameMoney -= pricePainting;
            else
            return;
        }
        if(purchaseHangar == Scenes.Tuning)
        {
            if(GameSettings.GetGameMoney() >= priceTuning)
                curSumGameMoney -= priceTuning;
            else
            return;
        }

        // Money is saved first, then the new hangar, then the hangar is unlocked on screen and the
        // label is refreshed from the saved value.
        GameSettings.SetGameMoney(curSumGameMoney);
        GameSettings.SetNewHangar(purchaseHangar.ToString());
        openNewHangar(purchaseHangar);
        GameMoneyText.text = GameSettings.GetGameMoney().ToString();
        switchShopHangarWindow(false);
    }

    /// <summary>
    /// Static, so it keeps its value across scene loads; OnDisable sets it to false.
    /// </summary>
    public static bool firstStart = true;
    /// <summary>
    /// Selects the quest mode in Start: a coin flip per hangar when true, or a quest on every open
    /// hangar when false.
    /// </summary>
    public bool random;
}
