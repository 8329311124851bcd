using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ScrollListItem : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public int Index { get; set; }
	public Renderer thumbImage;
	public void SetHighlightEnabled(bool enabled) { SKELETON(); }
}
