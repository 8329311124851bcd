/*
 * Cross-fades between cameras by rendering cam1 into a render texture and drawing it full-screen
 * in OnGUI, with alpha falling from 1 to 0 over the fade time. Afterwards cam1's target texture is
 * cleared and cam1 and this component are disabled; StopFading does the same at once.
 */
using UnityEngine;
using System.Collections;

public class CameraFade : MonoBehaviour 
{
	private float fadeTime = 1f;
	private Texture tex;
	private RenderTexture renderTex;
	private Texture2D tex2D;

	void OnGUI() 
	{
		// A very low depth draws this overlay above other OnGUI content.
		GUI.depth = -9999999;
		
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
		GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height), tex);
	}
	
	private float alpha;
	
	IEnumerator AlphaTimer(float time) 
	{
		// Example: a 0.5 s fade gives a rate of 2, so alpha reaches 0 after about half a second.
		float rate = 1/time;
		alpha =1;
		while(alpha > 0f)
		{
			yield return null;
			alpha -= Time.deltaTime*rate;
		}
	}
	
	
	void CameraSetup(Camera cam1, Camera cam2, bool enableThis)
	{
		if(enableThis)
			enabled = true;
		cam1.enabled = true;
		cam2.enabled = true;
	}
	
	void CameraCleanup(Camera cam1)
	{
		cam1.enabled = false;
		enabled = false;
	}
	
	public void CrossFade(Camera cam1, Camera cam2, float time)
	{
		fadeTime = time;
		CameraSetup(cam1, cam2, true);
		StartCoroutine(CrossFadePro(cam1));
	}
	
	private bool wasInterupted;
	
	public void StopFading(Camera cam1)
	{
		wasInterupted = true;
		StopAllCoroutines();
		FinishFading(cam1);
		cam1.enabled = false;
		enabled = false;
	}
	
	internal void FinishFading(Camera cam1)
	{
		cam1.targetTexture = null;
		
		if(renderTex)
			renderTex.Release();
	}
	
	IEnumerator CrossFadePro(Camera cam1)
	{
		wasInterupted = false;
		if(!renderTex)
			renderTex = new RenderTexture(Screen.width, Screen.height, 24);
		cam1.targetTexture = renderTex;
		tex = renderTex;

		yield return StartCoroutine(AlphaTimer(fadeTime));
		
		if(!wasInterupted)
		{
			FinishFading(cam1);
			CameraCleanup(cam1);
		}
	}
}
