namespace OBTAVEL_Prototype
{
    // The scenes SceneLoader can open: each value is the name of its scene.
    public enum Scenes
    {
        MainMenu,
        Hangar,
        Refill,
        CarWash,
        TireService,
        Workshop,
        Painting,
        Tuning
    }
}
