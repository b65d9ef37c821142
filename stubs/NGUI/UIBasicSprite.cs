// Stand-in for the NGUI toolkit (UIBasicSprite): only the members the game's scripts call.
public class UIBasicSprite : UIWidget
{
}
