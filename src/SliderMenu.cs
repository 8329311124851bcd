using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SliderMenu : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public Transform slidingBackground;
	public void HideSlidingElements() { SKELETON(); }
}
