/*
 * Small extension helpers that share no state except the Language singleton: a real-time wait
 * coroutine, registration of a GameObject's top-level TextMeshes for language updates, a
 * collider's screen rectangle, a string's longest line, local transform copying and per-axis
 * Vector3 arithmetic.
 */
using System;
using System.Collections;
using UnityEngine;

public static class MonoBehaviourExtensions
{	
	/// <summary>
	/// Measures against Time.realtimeSinceStartup, so the wait ignores Time.timeScale and yields
	/// one frame at a time; an aTime of zero or less ends without yielding.
	/// </summary>
	public static IEnumerator RealWaitForSeconds(float aTime)
	{
		float timer = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - timer < aTime)
		{
			yield return null;
		}
	}
	
	
	public static void AddNewTextMeshesToLanguageUpdates(this GameObject aMono)
	{
		TextMesh[] tms = aMono.GetComponentsInChildren<TextMesh>(true);
		int indexLanguage = Language.Instance.GetIndex(Language.Instance.CurrentLanguage);
			
		foreach (TextMesh tm in tms)
		{
			// Skips a TextMesh whose parent also has one; inactive children are included because
			// of the true argument above.
			if (tm != null && (tm.transform.parent == null || tm.transform.parent.GetComponent<TextMesh>() == null))
			{
				Language.Instance.UpdateTextMesh(tm, indexLanguage, true);
				var tmName = tm.CleanName();
				// The Contains check stops repeated calls from registering the same TextMesh
				// twice.
				if (Language.Instance.textTable.ContainsKey(tmName) && 
					!Language.Instance.allTextMeshesInThaHouse.Contains(tm))
				{
					Language.Instance.allTextMeshesInThaHouse.Add(tm);
					//update the text
					tm.SetText(tmName, true);
				}

			}
		}
	}
	
	public static Rect ColliderRectangleBoundaries(this Camera aCamera, Collider aCollider)
	{
		Vector3 min = aCollider.bounds.min;
		Vector3 max = aCollider.bounds.max;
		Vector3 sMax = aCamera.WorldToScreenPoint(new Vector3(max.x, max.y, aCollider.bounds.center.z));
		Vector3 sMin = aCamera.WorldToScreenPoint(new Vector3(min.x, min.y, aCollider.bounds.center.z));
		// Both corners are projected at the bounds' center depth, and the rectangle starts at the
		// projected min corner, in screen pixels measured from the bottom-left.
		return new Rect(sMin.x, sMin.y, sMax.x - sMin.x, sMax.y - sMin.y);
	}
}

public static class StringExtensions
{
	public static int MaxCharsPerLine(this string aString)
	{
		// Empty lines are dropped, so an empty string gives 0, while "ab\ncde" gives 3.
		var stringArr = aString.Split(new char[] {'\n'}, StringSplitOptions.RemoveEmptyEntries);
		int maxLength = 0;
		foreach (var str in stringArr) 
		{
			if (str.Length > maxLength) 
			{
				maxLength = str.Length;
			}
		}

		return maxLength;
	}
}

public static class TransformExtensions
{
	public static void CopyTransform(this Transform theTransform, Transform anotherTransform)
	{
		theTransform.localPosition = anotherTransform.localPosition;
		theTransform.localScale = anotherTransform.localScale;
		theTransform.localEulerAngles = anotherTransform.localEulerAngles;
	}
}

public static class Vector3Extensions
{
	public static Vector3 MaskMultiply(this Vector3 aVector, float x, float y, float z)
	{
		aVector.x *= x;
		aVector.y *= y;
		aVector.z *= z;
		return aVector;
	}

	public static Vector3 MaskAdd(this Vector3 aVector, float x, float y, float z)
	{
		aVector.x += x;
		aVector.y += y;
		aVector.z += z;
		return aVector;
	}
}
