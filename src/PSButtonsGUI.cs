/*
 * Shows controller hints for moving, shooting and jumping. Each hint blinks by alternating an "on"
 * and an "off" icon every 0.4 seconds in a coroutine started by name. The Hide methods stop one
 * hint and destroy the whole object once all three hint texts are inactive.
 */
using UnityEngine;
using System.Collections;

public class PSButtonsGUI : MonoBehaviour
{

	public TextMesh textJump;
	public TextMesh textShoot;
	public TextMesh textMove;
	
	public GameObject buttonX;
	public GameObject buttonSquare;
	public GameObject buttonRight;
	public GameObject buttonLeft;
	
	public GameObject buttonXOff;
	public GameObject buttonSquareOff;
	public GameObject buttonRightOff;
	public GameObject buttonLeftOff;
	
	
	public virtual void HideMove()
	{
		// Stopping by string name only affects coroutines started by name, as ShowButtonsGUI does.
		StopCoroutine("BlinkMovement");
	    textMove.gameObject.SetActive(false);
	    // Move hides its icons by disabling buttonRight's parent. The object is destroyed once the
	    // jump and shoot texts are also inactive in the hierarchy.
	    buttonRight.transform.parent.gameObject.SetActive(false);
	    if (!textJump.gameObject.activeInHierarchy && !textShoot.gameObject.activeInHierarchy)
	    {
	        Destroy(gameObject);
	    }
	}
	
	public virtual void HideShoot()
	{
		StopCoroutine("BlinkShoot");
	    textShoot.gameObject.SetActive(false);
	    buttonSquare.gameObject.SetActive(false);
	    buttonSquareOff.gameObject.SetActive(false);
	    if (!textJump.gameObject.activeInHierarchy)
	    {
	        // The square icon's parent is disabled only when the jump text is also inactive.
	        buttonSquare.transform.parent.gameObject.SetActive(false);
	        if (!textMove.gameObject.activeInHierarchy)
	        {
	            Destroy(gameObject);
	        }
	    }
	}

	
	public virtual void HideJump()
	{
	    StopCoroutine("BlinkJump");
	    textJump.gameObject.SetActive(false);
	    buttonX.gameObject.SetActive(false);
	    buttonXOff.gameObject.SetActive(false);
	    if (!textShoot.gameObject.activeInHierarchy)
	    {
	        // The X icon's parent is disabled only when the shoot text is also inactive.
	        buttonX.transform.parent.gameObject.SetActive(false);
	        if (!textMove.gameObject.activeInHierarchy)
	        {
	            Destroy(gameObject);
	        }
	    }
	}
	
	public void ShowButtonsGUI(bool showMove, bool showShoot, bool showJump)
	{
	    if (showMove)
	    {
	        // Stopping first means repeated calls leave a single blink loop per hint instead of
	        // several running in parallel.
	        StopCoroutine("BlinkMovement");
	        StartCoroutine("BlinkMovement");
	        textMove.gameObject.SetActive(true);
	    }
	    if (showShoot)
	    {
	        StopCoroutine("BlinkShoot");
	        StartCoroutine("BlinkShoot");
	        textShoot.gameObject.SetActive(true);
	    }
	    if (showJump)
	    {
	        StopCoroutine("BlinkJump");
	        StartCoroutine("BlinkJump");
	        textJump.gameObject.SetActive(true);
	    }	
	}
	
	//coroutines
	
	protected virtual IEnumerator BlinkMovement()
	{
	    // Loops until stopped by name or until the object is disabled or destroyed. One cycle is
	    // 0.8 seconds: 0.4 s off, then 0.4 s on.
	    while(true)
	    {
	        buttonRight.gameObject.SetActive(false);
	        buttonLeft.gameObject.SetActive(false);
	        buttonRightOff.gameObject.SetActive(true);
	        buttonLeftOff.gameObject.SetActive(true);
	
	        yield return new WaitForSeconds(0.4f);
	
	        buttonRight.gameObject.SetActive(true);
	        buttonLeft.gameObject.SetActive(true);
	        buttonRightOff.gameObject.SetActive(false);
	        buttonLeftOff.gameObject.SetActive(false);
	
	        yield return new WaitForSeconds(0.4f);
	    }
	}
	
	/// <summary>
	/// Jump starts in the "on" state, opposite to the move and shoot blinks, which start "off".
	/// </summary>
	protected virtual IEnumerator BlinkJump()
	{
	    while (true)
	    {
	        buttonX.gameObject.SetActive(true);
	        buttonXOff.gameObject.SetActive(false);
	
	        yield return new WaitForSeconds(0.4f);
	        buttonX.gameObject.SetActive(false);
	        buttonXOff.gameObject.SetActive(true);
	
	        yield return new WaitForSeconds(0.4f);
	    }
	}
	
	protected virtual IEnumerator BlinkShoot()
	{
	    while (true)
	    {
	        buttonSquare.gameObject.SetActive(false);
	        buttonSquareOff.gameObject.SetActive(true);
	
	        yield return new WaitForSeconds(0.4f);
	
	        buttonSquare.gameObject.SetActive(true);
	        buttonSquareOff.gameObject.SetActive(false);
	
	        yield return new WaitForSeconds(0.4f);
	    }
	}
}
