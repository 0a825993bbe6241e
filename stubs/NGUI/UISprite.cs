// Stand-in for NGUI's UISprite: an atlas sprite widget that keeps its sprite name, colour and fill amount
// (there is no renderer).
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public string spriteName = "";
	public Color color = Color.white;
	public float fillAmount = 1f;
}
