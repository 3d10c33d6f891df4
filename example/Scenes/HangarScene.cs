// The hangar of the task sequence (HangarManager_2): a row of hangars, one per scene, all open; the current task's
// hangar shows its quest icon. The premium window (Buy, Cancel), the waiting image, the back button (BackMainMenu
// and a SceneLoaderHandler to MainMenu) and the secret code: Secret1 twice and Secret2 three times within 2 s show
// the "Next" button (Cancel: the task is skipped). The shop hangar (HangarShopScene) uses the same row.
using OBTAVEL_Prototype;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class HangarScene
{
    public static void Build()
    {
        Kit.MainCamera();
        HangarManager_2 manager = null;
        GameObject premium = Kit.Obj("PremiumWindow");
        Kit.Add<Image>(premium);
        UiButton("Buy", premium.transform, -1.5f, -1, () => manager.BuyPremiumVersion()).gameObject.AddComponent<PurchaseButton>();
        UiButton("Cancel", premium.transform, 1.5f, -1, () => manager.Cancel());
        premium.SetActive(false);
        GameObject waiting = Kit.Obj("Waiting");
        Kit.Add<Image>(waiting);
        waiting.SetActive(false);

        manager = Kit.Add<HangarManager_2>(Kit.Obj("HangarManager"), "hangars", Hangars(true), "premiumVersionWindow", premium,
            "purchaseButton", premium.GetComponentInChildren<PurchaseButton>(), "waitingImage", waiting);
        Back(() => manager.BackMainMenu());

        Button next = UiButton("Next", null, 8.3f, -4.4f, () => manager.Cancel());
        next.gameObject.SetActive(false);
        Kit.Add<SecretButton>(Kit.Obj("SecretButton"), "handler_1", Hotspot("Secret1", -8.3f), "handler_2", Hotspot("Secret2", 8.3f),
            "nextButton", next, "Count_1", 2, "Count_2", 3);
        Ambience.Add();
    }

    // The hangars of every scene in a row (RefillHangar, RefillQuest, RefillLock, ...).
    internal static HangarInfo[] Hangars(bool open)
    {
        Scenes[] names = { Scenes.Refill, Scenes.TireService, Scenes.CarWash, Scenes.Workshop, Scenes.Painting, Scenes.Tuning };
        var hangars = new HangarInfo[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            GameObject go = Kit.Obj(names[i] + "Hangar", null, -7.5f + 3 * i, 0);
            Kit.Art(go, 200, 200);
            GameObject quest = Kit.Obj(names[i] + "Quest", go.transform, 0, 1.5f);
            Kit.Art(quest, 50, 50);
            quest.SetActive(false);
            GameObject lockIcon = Kit.Obj(names[i] + "Lock", go.transform);
            Kit.Art(lockIcon, 50, 50);
            lockIcon.SetActive(!open);
            hangars[i] = Kit.Add<HangarInfo>(go, "hangarName", names[i], "questIcon", quest, "lockIcon", lockIcon, "activeHangar", open);
        }
        return hangars;
    }

    internal static Button UiButton(string name, Transform parent, float x, float y, UnityAction onClick)
    {
        GameObject go = Kit.Obj(name, parent, x, y);
        Kit.Add<Image>(go);
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    // The back button: its tap reaches the SceneLoaderHandler beside it (OnMouseDown), its click the scene's manager.
    internal static Button Back(UnityAction onClick, Scenes scene = Scenes.MainMenu)
    {
        Button back = UiButton("Back", null, -8.3f, -4.4f, onClick);
        back.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
        Kit.Add<SceneLoaderHandler>(back.gameObject, "scene", scene);
        return back;
    }

    static SpriteTouchHandler Hotspot(string name, float x)
    {
        GameObject go = Kit.Obj(name, null, x, 4.4f);
        SpriteTouchHandler handler = go.AddComponent<SpriteTouchHandler>();
        go.GetComponent<BoxCollider2D>().size = new Vector2(1, 1);
        return handler;
    }
}
