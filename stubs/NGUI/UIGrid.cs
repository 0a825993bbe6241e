// Stand-in for NGUI's UIGrid: Reposition lays the active children out in cells of cellWidth by cellHeight,
// maxPerLine to a row (Horizontal) or column (Vertical), going right and down; sorted orders them by name.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = false;

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf) children.Add(child);
		}
		if (sorted) children.Sort((a, b) => string.CompareOrdinal(a.gameObject.name, b.gameObject.name));

		int x = 0;
		int y = 0;
		foreach (Transform t in children)
		{
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
