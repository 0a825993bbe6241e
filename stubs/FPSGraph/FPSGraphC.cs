// Stand-in for the FPS Graph plug-in's on-screen frame rate graph. There is no screen to draw on; the game
// only switches it on and off (enabled).
using UnityEngine;

public class FPSGraphC : MonoBehaviour
{
}
