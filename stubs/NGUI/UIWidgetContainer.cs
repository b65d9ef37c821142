// Stand-in for the NGUI toolkit (UIWidgetContainer): only the members the game's scripts call.
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}
