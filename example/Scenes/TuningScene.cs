// Tuning (Tuning.GameManager): the test panel of the unfinished tuning game, shown in touch mode at the start, and
// its four managers, which the code leaves empty; the back button loads the Hangar.
using OBTAVEL_Prototype;
using UnityEngine;

public static class TuningScene
{
    public static void Build()
    {
        Kit.MainCamera();
        GameObject panel = Kit.Obj("GamePanel");
        string[] names = { "Wheels", "Painting", "Details", "Aerography" };
        var items = new PanelItem[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            GameObject item = Kit.Obj(names[i], panel.transform, -4.5f + 3 * i, -3.5f);
            Kit.Art(item);
            items[i] = Kit.Add<PanelItem>(item, "dragOnTouch", true, "speed", 10f);
        }
        GamePanel gamePanel = Kit.Add<GamePanel>(panel, "items", items);
        panel.SetActive(false);
        Kit.Add<Tuning.GameManager>(Kit.Obj("GameManager"), "testGamePanel", gamePanel,
            "wheelsManager", Kit.Obj("WheelsManager").AddComponent<Tuning.WheelsManager>(),
            "paintingManager", Kit.Obj("PaintingManager").AddComponent<Tuning.PaintingManager>(),
            "detailsManager", Kit.Obj("DetailsManager").AddComponent<Tuning.DetailsManager>(),
            "aerographyManager", Kit.Obj("AerographyManager").AddComponent<Tuning.AerographyManager>());
        HangarScene.Back(() => { }, Scenes.Hangar);
    }
}
