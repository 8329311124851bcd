using UnityEngine;
using System;

/// <summary>
/// A menu button that slides its elements out over slidingBackground: a tap on menuButton shows
/// them, the next tap (or HideSlidingElements) puts them away.
/// </summary>
public class SliderMenu : MonoBehaviour
{
	public Button menuButton;
	public Transform slidingBackground;
	public GameObject[] slidingElements;

	bool shown;

	void Awake()
	{
		menuButton.clicked += OnMenuButtonClicked;
		HideSlidingElements();
	}

	void OnMenuButtonClicked(object sender, EventArgs ea)
	{
		SetShown(!shown);
	}

	public void HideSlidingElements()
	{
		SetShown(false);
	}

	void SetShown(bool value)
	{
		shown = value;
		foreach (GameObject element in slidingElements)
			element.SetActive(value);
	}
}
