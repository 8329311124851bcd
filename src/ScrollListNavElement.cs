using UnityEngine;

/// <summary>
/// The button that stands for a UIScrollList (on the list's object) in button navigation: while it
/// is focused, left and right move the list's selection one item.
/// </summary>
public class ScrollListNavElement : Button
{
	protected override void Update()
	{
		base.Update();
		if (focusedButton != this || !ConditionalCompile.UseButtonNavigation)
			return;
		UIScrollList list = GetComponent<UIScrollList>();
		int step = InputPoller.GetKeyDown(KeyCode.RightArrow) ? 1 : InputPoller.GetKeyDown(KeyCode.LeftArrow) ? -1 : 0;
		if (step != 0 && list.SelectedItem)
			list.ScrollToItemNumber(Mathf.Clamp(list.SelectedItem.Index + step, 0, list.Count - 1));
	}
}
