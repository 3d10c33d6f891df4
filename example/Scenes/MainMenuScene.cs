// The main menu (MainMenuManager): the start button (a skeleton looping "Idle", pressed: "Indentation") and the
// test buttons at the top: TestNewGame, CleanAll, Vibration1, Vibration2.
using UnityEngine;

public static class MainMenuScene
{
    public static void Build()
    {
        Kit.MainCamera();
        GameObject start = Kit.Obj("StartButton", null, 0, -1);
        var skeleton = Kit.Skeleton(start, "Idle", true, "Idle", 2, "Indentation", 0.5f);
        var handler = start.AddComponent<SpriteTouchHandler>();
        start.GetComponent<BoxCollider2D>().size = new Vector2(4, 2);
        var menu = Kit.Add<MainMenuManager>(Kit.Obj("MainMenuManager"), "startButton", skeleton, "handler", handler);

        HangarScene.UiButton("TestNewGame", null, -6, 4.4f, menu.TestButtonNewGame);
        HangarScene.UiButton("CleanAll", null, -3, 4.4f, menu.TestButtonCleanAll);
        HangarScene.UiButton("Vibration1", null, 3, 4.4f, menu.Vibration_1);
        HangarScene.UiButton("Vibration2", null, 6, 4.4f, menu.Vibration_2);
    }
}
