// Stand-in for the NGUI toolkit (UIDragDropItem): only the members the game's scripts call.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
}
