using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A list of ScrollListItems (the items under the list's object, in the order of their names, and
/// those CreateItem adds), laid out itemSpacing apart. ScrollPosition runs from 0 (the first item)
/// to 1 (the last); the item nearest to it sits at the list's origin and is the selected one. A tap
/// on an item scrolls to it; with touchScroll a drag scrolls the list and lets go on the nearest
/// item. selectedItemChanged is raised with the newly selected item as sender, while SelectedItem
/// still holds the one before.
/// </summary>
public class UIScrollList : MonoBehaviour
{
	public bool touchScroll = true;
	public Vector3 itemSpacing = new Vector3(1f, 0f, 0f);
	// A touch that moves less than this (pixels) is a tap.
	public float tapDistance = 10f;

	public event EventHandler selectedItemChanged;

	List<ScrollListItem> items;
	float scrollPosition;
	ScrollListItem selectedItem;
	ScrollListItem pressedItem;
	int finger = -1;
	Vector2 pressPosition;
	Vector2 lastPosition;

	List<ScrollListItem> Items
	{
		get
		{
			Awake();
			return items;
		}
	}

	// Collects the items once, whichever comes first: Awake or a call on an inactive list.
	void Awake()
	{
		if (items != null)
			return;
		items = new List<ScrollListItem>(GetComponentsInChildren<ScrollListItem>(true));
		items.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		Arrange();
	}

	public int Count
	{
		get { return Items.Count; }
	}

	public ScrollListItem SelectedItem
	{
		get { return selectedItem; }
	}

	public float ScrollPosition
	{
		get { return scrollPosition; }
		set
		{
			scrollPosition = Mathf.Clamp01(value);
			Arrange();
			Focus(false);
		}
	}

	int FocusedIndex
	{
		get { return Mathf.RoundToInt(scrollPosition * Mathf.Max(Count - 1, 0)); }
	}

	public ScrollListItem GetItem(int index)
	{
		return Items[index];
	}

	// The new item (its thumbnail and its text set) goes in at index; the items from there on move
	// one place up.
	public void CreateItem(GameObject prefab, int index, string text, Material thumb)
	{
		List<ScrollListItem> list = Items;
		GameObject go = (GameObject)Instantiate(prefab);
		go.transform.parent = transform;
		ScrollListItem item = go.GetComponent<ScrollListItem>();
		TextMesh label = go.GetComponentInChildren<TextMesh>();
		if (label)
			label.text = text;
		if (item.thumbImage)
			item.thumbImage.material = thumb;
		list.Insert(Mathf.Clamp(index, 0, list.Count), item);
		Arrange();
	}

	// Selects the item at the scroll position again, so that whoever shows it refreshes.
	public void ResetFocusedItem()
	{
		Focus(true);
	}

	public void ScrollToItemNumber(int index)
	{
		ScrollPosition = Count > 1 ? (float)index / (Count - 1) : 0f;
	}

	void Focus(bool always)
	{
		if (FocusedIndex >= Count)
			return;
		ScrollListItem item = items[FocusedIndex];
		if (item == selectedItem && !always)
			return;
		if (selectedItemChanged != null)
			selectedItemChanged(item, EventArgs.Empty);
		selectedItem = item;
	}

	void Arrange()
	{
		for (int i = 0; i < items.Count; i++)
		{
			items[i].Index = i;
			items[i].transform.localPosition = itemSpacing * (i - scrollPosition * (items.Count - 1));
		}
	}

	ScrollListItem ItemAt(Vector2 position)
	{
		Camera cam = Camera.main;
		if (cam)
			foreach (ScrollListItem item in Items)
				if (item.gameObject.activeInHierarchy && item.collider && cam.ColliderRectangleBoundaries(item.collider).Contains(position))
					return item;
		return null;
	}

	void Update()
	{
		int touches = ConditionalCompile.InputTouchCount();
		for (int i = 0; i < touches; i++)
		{
			TouchGUI touch = ConditionalCompile.GetTouch(i);
			if (touch.phase == TouchPhase.Began && finger < 0)
			{
				pressedItem = ItemAt(touch.position);
				if (pressedItem)
				{
					finger = touch.fingerId;
					pressPosition = lastPosition = touch.position;
				}
			}
			else if (touch.fingerId == finger)
			{
				if (touchScroll && touch.phase == TouchPhase.Moved)
					Drag(touch.position - lastPosition);
				lastPosition = touch.position;
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					finger = -1;
					bool tap = (touch.position - pressPosition).magnitude < tapDistance;
					if (!tap || touch.phase == TouchPhase.Ended)
						ScrollToItemNumber(tap ? pressedItem.Index : FocusedIndex);
				}
			}
		}
	}

	// Moves the items along with the finger: the on-screen step between two items gives how many
	// items the move is.
	void Drag(Vector2 delta)
	{
		Camera cam = Camera.main;
		if (Count < 2 || !cam || delta == Vector2.zero)
			return;
		Vector2 step = cam.WorldToScreenPoint(transform.TransformPoint(itemSpacing)) - cam.WorldToScreenPoint(transform.position);
		if (step.sqrMagnitude > 0f)
			ScrollPosition -= Vector2.Dot(delta, step) / step.sqrMagnitude / (Count - 1);
	}
}
