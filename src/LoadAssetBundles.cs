using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LoadAssetBundles : MonoBehaviour
{
	static void SKELETON() { throw new System.NotImplementedException("SKELETON"); }
	public static WWW Download;
}
