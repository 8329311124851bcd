using UnityEngine;

/// <summary>
/// An item of a UIScrollList: the list gives it its Index (its place in the list) and lights its
/// highlight for button navigation.
/// </summary>
public class ScrollListItem : MonoBehaviour
{
	public int Index { get; set; }
	public Renderer thumbImage;
	public GameObject highlight;

	public void SetHighlightEnabled(bool enabled)
	{
		if (highlight)
			highlight.SetActive(enabled);
	}
}
