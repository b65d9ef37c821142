// Stand-in for the NGUI toolkit (UISlider): only the members the game's scripts call.
public class UISlider : UIProgressBar
{
}
