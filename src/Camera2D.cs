/*
 * Moves a camera rig toward a target in LateUpdate, clamping the aim point to X and Y limits and
 * only moving once the target is more than followHang away. Limits come from three limit
 * transforms in one of three ways: stored per screen size and level, detected when a limit point
 * enters the viewport, or computed from the depth at which the limit points fill the view. Zoom is
 * the rig's Z position between the start depth and the max zoom-out depth, kept as a fraction
 * saved per level. Manual zoom and the zoom coroutines set flags that tell LateUpdate when to
 * stand aside. The shake routines move or rotate only the child camera and then reset it.
 */
using UnityEngine;
using System.Collections;
	
/// <summary>
/// Using the idea of Dead Zones this camera will keep the target item within a central area of the screen and be fluid
/// and elegant in scrolling.
/// </summary>
public class Camera2D: MonoBehaviour
{
	/// <summary>
	/// Duration in seconds of the pause zoom-out and the zoom back, and the divisor that turns the
	/// countdown timer into an easing fraction from 0 to 1.
	/// </summary>
	private const float ZOOM_TIME = 1f;
	
	public CameraFade cameraFader;
	private float StarterX;
	private Transform xForm;
	private Transform mainCameraTransform;
	/// <summary>
	/// Last clamped aim point computed by FollowTarget.
	/// </summary>
	private Vector2 targetp;
	private Camera mainCamera;
	private float originalSpringiness;
	
	private Vector3 cameraLimitLeftPoint;
	private Vector3 cameraLimitDownPoint;
	private Vector3 cameraLimitUpPoint;
	/// <summary>
	/// The ±10000 values mean "not known yet". Each limit getter returns its cached bound only once
	/// the bound differs from its marker.
	/// </summary>
	private float minY = -10000f;
	private float maxY = 10000f;
	private float minX = -10000f;
	private float maxX = 10000f;
	
	/// <summary>
	/// -5000 marks a depth that CalculateMaxZoomoutZPositions has not computed yet.
	/// UpdateSideLimits, UpdateVerticalLimits and CanZoomOutSomeMore all test for it.
	/// </summary>
	private float maxZoomOutZPositionForXLimits = -5000;
	private float maxZoomOutZPositionForYLimits = -5000;
	
	/// <summary>
	/// Rig Z at Awake. This is the closest zoom, and zooming in stops once Z is no longer behind
	/// it.
	/// </summary>
	private float initialZoomInZPosition;
	public bool useManualZooming = true;
	/// <summary>
	/// Fraction of the way from initialZoomInZPosition to the max zoom-out depth. Start reads it
	/// from prefs, and ZoomZPosition turns it back into a depth.
	/// </summary>
	private float zoomInPercent = 1;
	private Vector3 maxZoomOutPosition = Vector3.zero;
	private Quaternion initialCameraRotation;
	public Transform zoomOutPoint;
	
	private bool lerpZooming = false;
	
	/// <summary>
	/// Keeps the transform so RecalculateLimits can re-read it later, and snapshots its position
	/// now for the limit checks.
	/// </summary>
	public Transform CameraLimitLeftPoint{
		set{
			leftLimitTransform = value;
			cameraLimitLeftPoint = value.position;
		}
	}
	
	public Transform CameraLimitDownPoint{
		set{
			downLimitTransform = value;
			cameraLimitDownPoint = value.position;
		}
	}
	
	public Transform CameraLimitUpPoint{
		set{
			upLimitTransform = value;
			cameraLimitUpPoint = value.position;
		}
	}
	
	private Transform leftLimitTransform;
	private Transform upLimitTransform;
	private Transform downLimitTransform;
	
	private Transform targetTransform;
	private float initialZoomingTimer;
	private bool inPauseMenu = false;
	private bool lerpZoomingOnCharacter;

	/// <summary>
	/// Falls back lazily to the player's transform when none is set and the player is active.
	/// Unity's bool conversion also treats a destroyed target as missing.
	/// </summary>
	public Transform TargetTransform {
		get
		{
			if(!targetTransform && GamePlayController.Instance.playerController.gameObject.activeInHierarchy)
			{
				targetTransform = GamePlayController.Instance.playerController.transform;
			}
			
			return targetTransform;
		}
		set
		{
			targetTransform = value;
		}
	}
	
	/// <summary>
	/// How fast the camera takes to move towards the target
	/// </summary>
	public float springiness;
	
	public float yOffset;
	
	/// <summary>
	/// How far ahead of the dead zone should the camera look for targets?
	/// </summary>
	public float lookAhead;
	
	public float shakeSpeed;
	/// <summary>
	/// Dead-zone radius: FollowTarget leaves the rig where it is while the clamped aim point is
	/// within this distance.
	/// </summary>
	public float followHang;

	// Use this for initialization
	void Awake (){
		xForm = transform;
		
		originalSpringiness = springiness;
		// The camera is a child of the rig. Following moves the rig (xForm), while shakes move
		// only the camera's local pose, so the two never fight.
		mainCamera = GetComponentInChildren<Camera>();
		mainCameraTransform = mainCamera.transform;
		
		initialCameraRotation = mainCameraTransform.localRotation;
		initialZoomInZPosition = xForm.position.z;
	}
	
	// Use this for initialization
	void Start() {
		// Picks the per-level default fraction by platform, used only when nothing is stored for
		// the level. For example, a non-tablet on level 4 gets 0.35.
		float defaultZoom = 1f;
		if(ConditionalCompile.IsTablet)
		{
			if(GamePlayController.Instance.LEVEL_ACTUALLY_LOADED == 8)
				defaultZoom = 0.7f;
			else
				defaultZoom = 1f;
		}
		else
		{
			if(GamePlayController.Instance.LEVEL_ACTUALLY_LOADED == 8)
				defaultZoom = 0.15f;
			else if(GamePlayController.Instance.LEVEL_ACTUALLY_LOADED == 4)
				defaultZoom = 0.35f;
			else
				defaultZoom = 0.5f;
		}
		zoomInPercent = PrefsWriter.GetValueCSPM<float>("ZoomValue_"+GamePlayController.Instance.LEVEL_ACTUALLY_LOADED, defaultZoom);
	}
	
	/// <summary>
	/// Resolution order: the cached maxY, then a value stored per screen size and level, then
	/// detection. If the up point sits below the viewport's top edge (y &lt; 1), the current rig Y
	/// becomes the limit and is stored. Otherwise it returns 10000, which leaves Y unclamped from
	/// above.
	/// </summary>
	private float CameraLimitUp(){
		if(maxY != 10000f){
			return maxY;	
		}
		float maxYFromPrefs = EPP.GetFloat("PP_CameraLimitUp_"+Screen.width+"_"+Screen.height+"_"+GamePlayController.Instance.LEVEL_ACTUALLY_LOADED, 1000f);
		if(maxYFromPrefs != 1000f){
			maxY = maxYFromPrefs;
			return maxY;	
		}
		
		if(cameraLimitUpPoint != Vector3.zero){
			if(mainCamera.WorldToViewportPoint(cameraLimitUpPoint).y < 1){
				maxY = xForm.position.y;
				EPP.SetFloat("PP_CameraLimitUp_"+Screen.width+"_"+Screen.height+"_"+GamePlayController.Instance.LEVEL_ACTUALLY_LOADED, maxY);
				return maxY;
			}
		}
		return 10000f;
	}
	
	/// <summary>
	/// Same order as CameraLimitUp, but the stored value is used, and a detected value saved, only
	/// when useManualZooming is off. With manual zooming it returns minY as UpdateVerticalLimits
	/// set it. -20000 means no lower clamp.
	/// </summary>
	private float CameraLimitDown(){
		if(minY != -10000f){
			return minY;	
		}
		float minYFromPrefs = EPP.GetFloat("PP_CameraLimitDown_"+Screen.width+"_"+Screen.height+"_"+GamePlayController.Instance.LEVEL_ACTUALLY_LOADED, -1000f);
		if(minYFromPrefs != -1000f && !useManualZooming){
			minY = minYFromPrefs;
			return minY;
		}
		if(cameraLimitDownPoint != Vector3.zero){
			if(mainCamera.WorldToViewportPoint(cameraLimitDownPoint).y > 0){
				if(!useManualZooming){
					minY = xForm.position.y;
					EPP.SetFloat("PP_CameraLimitDown_"+Screen.width+"_"+Screen.height+"_"+GamePlayController.Instance.LEVEL_ACTUALLY_LOADED, minY);
				}
				return minY;
			}
		}
		return -20000f;
	}
	
	private void UpdateSideLimits(){
		if(maxZoomOutZPositionForXLimits != -5000f){
			// Horizontal slack left before the view's edge reaches the left limit. Example:
			// tan(hFOV/2) = 1 and max depth -20 give z -10 → minX -10, maxX 10, so the view edge
			// can reach x -20. At or beyond the max depth the clamp gives 0, which pins X at 0.
			minX = Mathf.Clamp(maxZoomOutZPositionForXLimits - xForm.position.z, -100000, 0) * Mathf.Tan(HorizontalFOV()/2f);
			maxX = -minX;
		}	
	}
	
	private void UpdateVerticalLimits(){
		if(maxZoomOutZPositionForYLimits != -5000f){
			// Vertical slack, (z − maxDepth)·tan(vFOV/2), centred on the midpoint of the up and
			// down points. Example: up 10, down -10, tan 1 gives max depth -10. At z -4 the slack
			// is 6, so Y is allowed in -6..6 and the view edges stay within -10..10.
			float cameraHeight = -1f * (maxZoomOutZPositionForYLimits - xForm.position.z) * Mathf.Tan(mainCamera.fieldOfView/2f * Mathf.Deg2Rad);	
			minY = (cameraLimitUpPoint.y + cameraLimitDownPoint.y )/2f - cameraHeight;
			maxY = (cameraLimitUpPoint.y + cameraLimitDownPoint.y )/2f + cameraHeight;
		}
	}
	
	/// <summary>
	/// FOV is vertical
	/// </summary>
	/// <returns></returns>
	private float HorizontalFOV(){
		float rad = mainCamera.fieldOfView * Mathf.Deg2Rad;
		float length = Mathf.Tan(rad * 0.5f);
		return Mathf.Atan(length * mainCamera.aspect) * 2f;
	}
	
	/// <summary>
	/// Like CameraLimitDown, but every path that sets minX also sets maxX = -minX, so the
	/// horizontal limits stay symmetric about x = 0. -20000 means no left clamp.
	/// </summary>
	private float CameraLimitLeft(){
		if(minX != -10000){
			return minX;	
		}
		float minXFromPrefs = EPP.GetFloat("PP_CameraLimitLeft_"+Screen.width+"_"+Screen.height+"_"+GamePlayController.Instance.LEVEL_ACTUALLY_LOADED, -1000f);
		if(minXFromPrefs != -1000f && !useManualZooming){
			minX = minXFromPrefs;
			maxX = -minX;
			return minX;	
		}
		
		if(cameraLimitLeftPoint != Vector3.zero){
			if(mainCamera.WorldToViewportPoint(cameraLimitLeftPoint).x > 0){
				if(!useManualZooming){
					minX = xForm.position.x;
					maxX = -minX;
					EPP.SetFloat("PP_CameraLimitLeft_"+Screen.width+"_"+Screen.height+"_"+GamePlayController.Instance.LEVEL_ACTUALLY_LOADED, minX);
				}
				return minX;
			}
		}
		return -20000f;
	}
	
	/// <summary>
	/// Shares the left limit's stored key and mirrors it. Detection mirrors the left point to +x
	/// and checks that it lies left of the viewport's right edge.
	/// </summary>
	private float CameraLimitRight(){
		if(maxX != 10000){
			return maxX;	
		}
		float minXFromPrefs = EPP.GetFloat("PP_CameraLimitLeft_"+Screen.width+"_"+Screen.height+"_"+GamePlayController.Instance.LEVEL_ACTUALLY_LOADED, -1000f); 
		if(minXFromPrefs != -1000f && !useManualZooming){
			minX = minXFromPrefs;
			maxX = -minX;
			return maxX;
		}
		
		if(cameraLimitLeftPoint != Vector3.zero){
			if(mainCamera.WorldToViewportPoint(new Vector3(-cameraLimitLeftPoint.x, cameraLimitLeftPoint.y, cameraLimitLeftPoint.z)).x < 1){
				if(!useManualZooming){
					maxX = xForm.position.x;	
					minX = -maxX;
					EPP.SetFloat("PP_CameraLimitLeft_"+Screen.width+"_"+Screen.height+"_"+GamePlayController.Instance.LEVEL_ACTUALLY_LOADED, minX);
				}
				return maxX;
			}
		}
		return 20000f;
	}

	/// <summary>
	/// Needs all three limit transforms set. It re-reads their current positions, then recomputes
	/// the max depths before the Y and X ranges, because both ranges are derived from those depths.
	/// </summary>
	public void RecalculateLimits(){

		cameraLimitDownPoint = downLimitTransform.position;
		cameraLimitUpPoint = upLimitTransform.position;
		cameraLimitLeftPoint = leftLimitTransform.position;
		
		CalculateMaxZoomoutZPositions();
		UpdateVerticalLimits();
		UpdateSideLimits();
	}
	
	/// <summary>
	/// Returns the rig position to head for. With no active target it aims at the origin plus
	/// clamping. Inside the dead zone it returns the current position, so LateUpdate's lerp holds
	/// still. Example: followHang 0.5 and a target 0.3 away gives no movement.
	/// </summary>
	Vector3 FollowTarget() {
		Vector2 p = this.xForm.position;
		
		
		if(TargetTransform && TargetTransform.gameObject.activeInHierarchy){
			targetp = TargetTransform.position; 
			targetp.y += yOffset;
		}else{
			targetp = Vector2.zero;
		}
		targetp.x = Mathf.Clamp(targetp.x, CameraLimitLeft(), CameraLimitRight());
		targetp.y = Mathf.Clamp(targetp.y, CameraLimitDown(), CameraLimitUp());
		
		if(Vector2.Distance(targetp, p) > followHang){
			return new Vector3(targetp.x, targetp.y, xForm.position.z );
		} else {
			return xForm.position;
		}
	}
	
    /// <summary>
    /// Eases the child camera toward a random offset of up to amount per axis, then back to zero.
    /// Each leg ends once within 0.01. Each frame covers the fraction shakeSpeed·deltaTime of the
    /// remaining gap.
    /// </summary>
    IEnumerator ShakeCamera(float amount) {
		float xdir = UnityEngine.Random.Range(-1f, 1f);
		float ydir = UnityEngine.Random.Range(-1f, 1f);
		Vector3 targetpoz = new Vector3(xdir, ydir, 0f) * amount;
		while(Vector3.Distance(mainCameraTransform.localPosition, targetpoz)> 0.01f)
        {
            mainCameraTransform.localPosition = Vector3.Lerp(mainCameraTransform.localPosition, targetpoz, shakeSpeed * Time.deltaTime);
			yield return null;
		}
		
		targetpoz = Vector3.zero;
		while(Vector3.Distance(mainCameraTransform.localPosition, targetpoz)> 0.01f)
        {
            mainCameraTransform.localPosition = Vector3.Lerp(mainCameraTransform.localPosition, targetpoz, shakeSpeed * Time.deltaTime);
			yield return null;
            
		}
	}

    /// <summary>
    /// Like ShakeCamera with a tenth of the offset, while spinning the camera with an angle whose
    /// sign flips every frame. Afterwards it restores the rotation, eases back and snaps to zero.
    /// </summary>
    IEnumerator ShakeCameraCombined(float amount) {
		float xdir = UnityEngine.Random.Range(-1f, 1f);
		float ydir = UnityEngine.Random.Range(-1f, 1f);
		Vector3 targetpoz = new Vector3(xdir, ydir, 0f) * amount / 10;
		
		// The integer Range gives -1, 0 or 1, and Mathf.Sign(0) is 1. So the starting sign is +1
		// two times in three.
		float sign = Mathf.Sign(Random.Range(-1,2));
		
		Vector3 targetPosition = Vector3.zero;
		
		while(Vector3.Distance(mainCameraTransform.localPosition, targetpoz)> 0.01f)
		{
			float rotateAngle = UnityEngine.Random.Range(amount*10, amount*20)*sign;			
			sign *= -1;
			mainCameraTransform.RotateAround(targetPosition, Vector3.up, rotateAngle * Time.deltaTime);
			mainCameraTransform.RotateAround(targetPosition, Vector3.forward, rotateAngle * Time.deltaTime);
			mainCameraTransform.RotateAround(targetPosition, Vector3.right, rotateAngle * Time.deltaTime);
            mainCameraTransform.localPosition = Vector3.Lerp(mainCameraTransform.localPosition, targetpoz, shakeSpeed * Time.deltaTime);
			yield return null;
		}
		targetpoz = Vector3.zero;
		mainCameraTransform.localRotation = initialCameraRotation;
		while(Vector3.Distance(mainCameraTransform.localPosition, targetpoz)> 0.01f)
        {
            mainCameraTransform.localPosition = Vector3.Lerp(mainCameraTransform.localPosition, targetpoz, shakeSpeed * Time.deltaTime);
			yield return null;
            
		}
		mainCameraTransform.localPosition = Vector3.zero;
	}
	
    /// <summary>
    /// Four jolts 0.05 s apart, each 1 to amount/2 degrees about the world origin on three axes,
    /// with the sign alternating. The camera is then reset.
    /// </summary>
    IEnumerator RotateShakeCamera(float amount) {
		if(GamePlayController.Instance.playerController.transform)
		{
			float sign = -1f;
			
			Vector3 targetPosition = Vector3.zero;
			
			for(int i = 0; i < 4;)
			{
				float rotateAngle = UnityEngine.Random.Range(1f, amount/2f)*sign;
				sign *= -1;
				mainCameraTransform.RotateAround(targetPosition, Vector3.up, rotateAngle);
				mainCameraTransform.RotateAround(targetPosition, Vector3.forward, rotateAngle);
				mainCameraTransform.RotateAround(targetPosition, Vector3.right, rotateAngle);
				yield return new WaitForSeconds(0.05f);
				i++;
			}
			ResetCameraFromShaking();
		}
	}
	
	/// <summary>
	/// Stops tweens named in either spelling and restores the local pose captured in Awake.
	/// </summary>
	private void ResetCameraFromShaking()
    {
		iTween.StopByName(mainCameraTransform.gameObject, "cameraShake");
		mainCameraTransform.localRotation = initialCameraRotation;
		mainCameraTransform.localPosition = Vector3.zero;	
		iTween.StopByName(mainCameraTransform.gameObject, "CameraShake");
	}
	
	/// <summary>
	/// Send amount and time  as a vector2 to shake the camera.
	/// </summary>
	/// <param name='data'>
	/// Amount and time.
	/// </param>
	public void StartShaker(Vector2 data) {
		// data.x is the amount and data.y the duration, clamped to 0.1–1.5 s and cut by 0.01.
		// Example: (4, 3) shakes rotation by 2 per axis for 1.49 s, then calls
		// OnCameraShakeFinish.
		data.y = Mathf.Clamp(data.y, 0.1f, 1.5f);
		iTween.ShakeRotation(this.mainCameraTransform.gameObject, Vector3.one * data.x / 2, data.y - 0.01f, "CameraShake", true, "OnCameraShakeFinish", this.gameObject);
    }
	
	/// <summary>
	/// Starts the shaker.
	/// </summary>
	/// <param name='amount'>
	/// Amount.
	/// </param>
	/// <param name='time'>
	/// Time.
	/// </param>
    public void StartShaker(float amount, float time) {
            // Full amount per axis, time unclamped; the camera is reset by OnCameraShakeFinish
            // when it ends.
            iTween.ShakeRotation(this.mainCameraTransform.gameObject, Vector3.one * amount, time, "CameraShake", true, "OnCameraShakeFinish", this.gameObject);
    }
	
	/// <summary>
	/// Starts the shaker.
	/// </summary>
	/// <param name='amount'>
	/// Amount.
	/// </param>
	/// <param name='time'>
	/// Time.
	/// </param>
	/// <param name='delay'>
	/// Delay.
	/// </param>
    public void StartShaker(float amount, float time, float delay) {
            // Same as the two-argument form, starting after delay seconds.
            iTween.ShakeRotation(this.mainCameraTransform.gameObject, Vector3.one * amount, time, delay, "CameraShake", true, "OnCameraShakeFinish", this.gameObject);
    }
	
	/// <summary>
	/// Starts the vertical shaker. Vector2's x coordinate is for amount and y is for time.
	/// </summary>
	/// <param name='shakeData'>
	/// Shake data.
	/// </param>
    public void StartVerticalShaker(Vector2 shakeData){
		// Shakes position on Y only, by amount/3. The duration is clamped to 0.1–0.4 s and cut by
		// 0.01.
		shakeData.y = Mathf.Clamp(shakeData.y, 0.1f, 0.4f);
        iTween.ShakePosition(this.mainCameraTransform.gameObject, new Vector3(0,1,0) * shakeData.x / 3, shakeData.y - 0.01f, "CameraShake", true, "OnCameraShakeFinish", this.gameObject);
    }
	
	/// <summary>
	/// Called after the target object, i.e mainCameraTransform, is done shaking
	/// </summary>
	private void OnCameraShakeFinish(){
		// Resets to identity, not to initialCameraRotation as ResetCameraFromShaking does.
		mainCameraTransform.localRotation = Quaternion.identity;
		mainCameraTransform.localPosition = Vector3.zero;
	}
	
	//Behaviour just follows the character
	void LateUpdate (){
		// Stands aside while paused or while ZoomToZPositionCR moves the rig. During the pause
		// zoom-out it eases from zoomOutPoint toward the followed XY at the max zoom-out depth,
		// driven by the timer ZoomOutToLandscapeCR counts down.
		if(!inPauseMenu && !lerpZoomingOnCharacter){
			Vector3 pos = FollowTarget();
			if(lerpZooming)
			{
				Vector3 newPos = Mathfx.EaseOutExpo(zoomOutPoint.position, new Vector3(pos.x, pos.y, maxZoomOutPosition.z), 1f-initialZoomingTimer / ZOOM_TIME);
				if(newPos.z < maxZoomOutPosition.z)
				{
					xForm.position = new Vector3(Mathf.Clamp(newPos.x, CameraLimitLeft(), CameraLimitRight()), Mathf.Clamp(newPos.y, CameraLimitDown(), CameraLimitUp()), newPos.z);
					UpdateSideLimits();
					UpdateVerticalLimits();
				}
				else
					xForm.position = newPos;
			}
			else
			{
				// springiness is a per-frame lerp fraction, so it depends on frame rate. Example:
				// 0.1 closes 10% of the remaining gap each frame.
				xForm.position = Vector3.Lerp(xForm.position, pos, springiness);
			}
		}
	}
	
	/// <summary>
	/// Once the max depths are known, zooming out is allowed while the rig is closer than both of
	/// them. Before that, it falls back to checking that the left point and its mirror are both
	/// still off-screen.
	/// </summary>
	private bool CanZoomOutSomeMore()
	{
		if(maxZoomOutZPositionForXLimits != -5000)
		{
			if(xForm.position.z > maxZoomOutZPositionForXLimits)
			{
				if(xForm.position.z > maxZoomOutZPositionForYLimits)
				{
					return true;
				}
			}
			return false;
		}
		if(mainCamera.WorldToViewportPoint(cameraLimitLeftPoint).x < 0)
		{
			if(mainCamera.WorldToViewportPoint(new Vector3(-cameraLimitLeftPoint.x, cameraLimitLeftPoint.y, cameraLimitLeftPoint.z)).x > 1){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// A negative increment moves the rig back (out) and a positive one forward (in). It returns
	/// whether the rig moved. XY is clamped with the limits as they stand before the Z change, and
	/// the limits are refreshed after it when manual zooming is on.
	/// </summary>
	public bool ZoomManually(float zoomIncrement)
	{
		if(!lerpZooming && !inPauseMenu)
		{
			if(zoomIncrement < 0f)
			{
				if(CanZoomOutSomeMore())
				{
					xForm.position = new Vector3(Mathf.Clamp(xForm.position.x, CameraLimitLeft(), CameraLimitRight()), Mathf.Clamp(xForm.position.y, CameraLimitDown(), CameraLimitUp()), xForm.position.z + zoomIncrement);
					if(useManualZooming)
					{
						UpdateSideLimits();
						UpdateVerticalLimits();
					}
					// Zoom fraction, 0 at the start depth and 1 at max zoom-out (the larger of the
					// two max depths, as zooming in measures). Example: start -10, max -30, z -20 gives 0.5.
					ZoomInPercent = (xForm.position.z - initialZoomInZPosition) / (Mathf.Max(maxZoomOutZPositionForYLimits, maxZoomOutZPositionForXLimits) - initialZoomInZPosition);
					return true;
				}
				return false;
			}
			else
			{
				// Zooming in continues only while the rig is behind the start depth; the increment
				// itself is not clamped.
				if(xForm.position.z < initialZoomInZPosition)
				{
					xForm.position = new Vector3(Mathf.Clamp(xForm.position.x, CameraLimitLeft(), CameraLimitRight()), Mathf.Clamp(xForm.position.y, CameraLimitDown(), CameraLimitUp()), xForm.position.z + zoomIncrement);
					if(useManualZooming)
					{
						UpdateSideLimits();
						UpdateVerticalLimits();
					}
					// Uses the larger, closer max depth, matching ZoomZPosition.
					if(maxZoomOutZPositionForYLimits > maxZoomOutZPositionForXLimits)
						ZoomInPercent = (xForm.position.z - initialZoomInZPosition) / (maxZoomOutZPositionForYLimits - initialZoomInZPosition);
					else
						ZoomInPercent = (xForm.position.z - initialZoomInZPosition) / (maxZoomOutZPositionForXLimits - initialZoomInZPosition);
					return true;
				}
				return false;
			}
		}
		return false;
	}
	
	public float MaxZoomInZPosition{
		get{
			return initialZoomInZPosition;
		}
	}
	
	/// <summary>
	/// Converts the saved fraction to a depth. Example: start -10, max -40, fraction 0.25 gives
	/// -17.5.
	/// </summary>
	private float ZoomZPosition {
		get
		{
			if(maxZoomOutZPositionForYLimits > maxZoomOutZPositionForXLimits)
			{
				return Mathf.Lerp(initialZoomInZPosition, maxZoomOutZPositionForYLimits, zoomInPercent);
			}
			else
			{
				return Mathf.Lerp(initialZoomInZPosition, maxZoomOutZPositionForXLimits, zoomInPercent);
			}
			
		}
	}
	
	public float ZoomInPercent{
		get{
			return zoomInPercent;
		}
		set{
			zoomInPercent = value;
			// Saved per level, where Start reads it back.
			PrefsWriter.SetValueCSPM<float>(Prefs.ZOOM_VALUE + GamePlayController.Instance.LEVEL_ACTUALLY_LOADED, value);
		}
	}
	
	/// <summary>
	/// Jumps the rig to x 0 and the saved-zoom depth, refreshes the limits, then starts an ease to
	/// that same depth so following resumes through ZoomToZPositionCR.
	/// </summary>
	public void ZoomOutToScreenExtents()
	{
		CalculateMaxZoomoutZPositions();
		xForm.position = maxZoomOutPosition;
		UpdateSideLimits();
		UpdateVerticalLimits();
		
		ZoomToZPosition(maxZoomOutPosition.z, ZOOM_TIME);
	}
	
	/// <summary>
	/// Finds the depth at which the view's half-width equals |left.x|, z = -|x| / tan(hFOV/2), and
	/// likewise for half the up–down span with the vertical FOV. Example: left x -20 with a 90°
	/// horizontal FOV gives -20. The depths are computed before ZoomZPosition reads them.
	/// </summary>
	private void CalculateMaxZoomoutZPositions()
	{
		if(cameraLimitLeftPoint != Vector3.zero){
			maxZoomOutZPositionForXLimits = -1f * Mathf.Abs(cameraLimitLeftPoint.x) / Mathf.Tan(HorizontalFOV()/2f);
		}
		if(cameraLimitDownPoint != Vector3.zero && cameraLimitUpPoint != Vector3.zero){
			maxZoomOutZPositionForYLimits = -1f * Mathf.Abs((cameraLimitDownPoint.y - cameraLimitUpPoint.y)/2) / Mathf.Tan(mainCamera.fieldOfView/2f * Mathf.Deg2Rad);
		}
		
		maxZoomOutPosition = new Vector3(0f, Mathf.Clamp(xForm.position.y, CameraLimitDown(), CameraLimitUp()), ZoomZPosition);
	}
	
    // Steps on real time: the pause stops game time (timeScale 0) while the camera zooms out.
    IEnumerator ZoomOutToLandscapeCR()
	{
		// Counts down in real seconds.
		initialZoomingTimer = ZOOM_TIME; //use this as zoom time
		Vector3 initialPositionBeforeZooming = xForm.position;
		
		lerpZooming = true;
        // Seeded far in front so the first loop test passes.
        Vector3 newPos = Vector3.one * 10000f;
        // First phase: eases from the start toward zoomOutPoint with clamping and limit updates
        // while Z is still in front of maxZoomOutPosition. The second phase spends the remaining
        // time easing from wherever it stopped without clamping.
        while(initialZoomingTimer > 0f && lerpZooming && newPos.z > maxZoomOutPosition.z)
		{
			newPos = Mathfx.EaseOutExpo(initialPositionBeforeZooming, zoomOutPoint.position, 1f-initialZoomingTimer / ZOOM_TIME);
			xForm.position = new Vector3(Mathf.Clamp(newPos.x, CameraLimitLeft(), CameraLimitRight()), Mathf.Clamp(newPos.y, CameraLimitDown(), CameraLimitUp()), newPos.z);
			
			UpdateSideLimits();
			UpdateVerticalLimits();
			
			initialZoomingTimer -= Time.unscaledDeltaTime;
			yield return null;
		}
		
		initialPositionBeforeZooming = xForm.position;
		
		while(initialZoomingTimer > 0f && lerpZooming)
		{
			//continue to zoom to max position
			xForm.position = Mathfx.EaseOutExpo(initialPositionBeforeZooming, zoomOutPoint.position, 1f - initialZoomingTimer / ZOOM_TIME);
			initialZoomingTimer -= Time.unscaledDeltaTime;
			yield return null;
		}
		
		// Returns LateUpdate to normal following. ExitPauseMenu also clears this flag to end both
		// loops early.
		lerpZooming = false;
	}
	
	public void ZoomToZPosition(float zPosition, float zoomOutTime)
	{
		StartCoroutine(ZoomToZPositionCR(zPosition, zoomOutTime));
	}
	
	/// <summary>
	/// True while newPosZ has not yet passed targetZPosition in the direction of travel.
	/// </summary>
	private bool NewPosIsInCameraMovementLimits(float newPosZ, float targetZPosition, bool zoomingIn)
	{
		if(zoomingIn)
        {
            return newPosZ > targetZPosition;
        }
        else
        {
            return newPosZ < targetZPosition;
        }
	}
	
    /// <summary>
    /// Sets lerpZoomingOnCharacter so LateUpdate stands aside. Each frame it follows the target's
    /// XY with springiness while Z eases exactly along EaseOutExpo. It runs on scaled time, so it
    /// does not advance while timeScale is 0.
    /// </summary>
    IEnumerator ZoomToZPositionCR(float zPosition, float zoomOutTime)
	{
		initialZoomingTimer = zoomOutTime; //use this as zoom time
		Vector3 initialPositionBeforeZooming = xForm.position;
		
		lerpZoomingOnCharacter = true;
		
		bool zoomingIn = xForm.position.z > zPosition;
        float newPosZ;
        if(zoomingIn)
            newPosZ = 10000f;//hardcoded, camera wont go over
        else
            newPosZ = -10000f; //hardcoded, camera wont go over
        while(initialZoomingTimer > 0f && lerpZoomingOnCharacter)
		{
			Vector3 newPos = FollowTarget();
			
			newPosZ = Mathfx.EaseOutExpo(initialPositionBeforeZooming.z, zPosition, 1f - initialZoomingTimer / zoomOutTime);
			newPos = new Vector3(Mathf.Clamp(newPos.x, CameraLimitLeft(), CameraLimitRight()), Mathf.Clamp(newPos.y, CameraLimitDown(), CameraLimitUp()), newPosZ);
			
			Vector3 lerpedPostitionWithSpringiness = Vector3.Lerp(xForm.position, newPos, springiness);
			xForm.position = new Vector3(lerpedPostitionWithSpringiness.x, lerpedPostitionWithSpringiness.y, newPosZ);
			
			UpdateSideLimits();
			UpdateVerticalLimits();
			
			initialZoomingTimer -= Time.deltaTime;
			yield return null;
		}
		
		lerpZoomingOnCharacter = false;
	}
	
	/// <summary>
	/// Uses the string form because StopCoroutine(string) only stops coroutines started by name.
	/// This restarts the zoom-out from scratch.
	/// </summary>
	public void EnterPauseMenu(bool zoomOutToLandscape)
	{
		inPauseMenu = true;
		if(zoomOutToLandscape)
		{
			StopCoroutine("ZoomOutToLandscapeCR");
			StartCoroutine("ZoomOutToLandscapeCR");
		}
	}
	
	/// <summary>
	/// Cancels the pause zoom-out and eases back to the depth stored as the saved fraction.
	/// </summary>
	public void ExitPauseMenu(bool zoomInToMaxZ)
	{
		inPauseMenu = false;
		if(zoomInToMaxZ)
		{
			lerpZooming = false;
			StopCoroutine("ZoomOutToLandscapeCR");
			maxZoomOutPosition = new Vector3(0f, Mathf.Clamp(xForm.position.y, CameraLimitDown(), CameraLimitUp()), ZoomZPosition);
			ZoomToZPosition(maxZoomOutPosition.z, ZOOM_TIME);
		}
	}
    
    /// <summary>
    /// Multiplies springiness by 1.9 for frameCount frames, for example 0.1 → 0.19. It restores the
    /// original value first, so overlapping runs do not compound.
    /// </summary>
    IEnumerator MoveFastForNow(int frameCount)
    {
        int currentFrameCount = 0;
        springiness = originalSpringiness;
        
        springiness = springiness * 1.9f;
        
        while(currentFrameCount < frameCount)
        {
            currentFrameCount++;
            yield return null;
        }
        
        springiness = originalSpringiness;
    }
}
