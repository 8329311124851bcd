using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ScrollListNavElement : Button
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
}
