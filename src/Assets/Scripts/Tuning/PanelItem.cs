// An item of a GamePanel: touched, dragged and turned back as a SpriteTouchHandler.
public class PanelItem : SpriteTouchHandler
{
}
