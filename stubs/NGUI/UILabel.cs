// Stand-in for NGUI's UILabel: a text widget that keeps its text and colour (there is no renderer).
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
}
