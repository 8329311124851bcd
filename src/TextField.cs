using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TextField : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public string Text { get; set; }
}
