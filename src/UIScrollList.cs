using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIScrollList : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public int Count { get; set; }
	public float ScrollPosition { get; set; }
	public ScrollListItem SelectedItem { get; set; }
	public bool touchScroll;
	public event EventHandler selectedItemChanged;
	public ScrollListItem GetItem(int index) { SKELETON(); return default(ScrollListItem); }
	public void CreateItem(GameObject prefab, int index, string text, Material thumb) { SKELETON(); }
	public void ResetFocusedItem() { SKELETON(); }
	public void ScrollToItemNumber(int index) { SKELETON(); }
}
