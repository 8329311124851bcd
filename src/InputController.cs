/*
 * Turns player input from touch buttons, keys, joystick helpers and a MogaController pad into one
 * set of held flags, then applies them to the assigned PlayerController. The read methods
 * (ReadTouchInput, ReadKeysInput, ReadMacKeysInput, UpdateMogaInput) write the flags. While the
 * player is alive, FixedUpdate passes this controller to ConditionalCompile.UpdateGamePlayInput
 * and then calls HandleInput. While the player is dead, Update makes that call instead, and it
 * always mirrors the flags onto the highlight renderers. Pause and perk are one-shot actions
 * raised as events with null arguments rather than stored. InitUI must run before touch input is
 * read, because touches are tested against the screen rectangles it builds.
 */
using UnityEngine;
using System;

public class InputController : MonoBehaviour
{
    /// <summary>
    /// Indexed by InitUILayout: 0 for phone, 1 for tablet, and 2 when the "rebel at device"
    /// preference is set. The array needs an entry for every index that can be chosen.
    /// </summary>
    public MainGUILayout[] mainGUILayouts;
    /// <summary>
    /// Every read path raises this with a null sender and null args, so handlers must not rely on
    /// either argument.
    /// </summary>
    public event EventHandler onPauseButtonPressed;
    public event EventHandler onPerkButtonPressed;

    public Transform buttonAttack;
    public Transform buttonJump;
    public Transform buttonLeft;
    public Transform buttonRight;
    public Transform buttonPause;
    public Transform buttonPerk;

    public MeshRenderer buttonAttackHighlight;
    public MeshRenderer buttonJumpHighlight;
    public MeshRenderer buttonRightHighlight;
    public MeshRenderer buttonLeftHighlight;

    /// <summary>
    /// Scales the change in pinch distance between frames, in screen pixels, into zoomDistance.
    /// With 0.05, a 40 pixel change gives 2, which HandleInput then clamps to 1.
    /// </summary>
    public float pinchZoomMoveFactor = 0.05f;
    public Transform rageMeter;
    public Transform topLeftUI;

    private PlayerController playerController;
    /// <summary>
    /// Screen rectangles for touch hit-tests, rebuilt only by InitUIControlsBounds. They do not
    /// follow later moves of the button transforms.
    /// </summary>
    private Rect boundsAttack;
    private Rect boundsJump;
    private Rect boundsLeft;
    private Rect boundsRight;
    private Rect boundsPause;
    private Rect boundsPerk;
    /// <summary>
    /// A two-finger pinch counts as zoom only inside this area, which lies above the tallest of the
    /// four control buttons and left of the pause button.
    /// </summary>
    private Rect boundsZoom;
    private Touch touch;
    private Touch touch1;
    private Touch touch2;
    private Vector2 touchPosition;
    /// <summary>
    /// Set by ReadTouchInput and consumed by HandleInput. Zero means no pinch this step.
    /// </summary>
    private float zoomDistance = 0f;

    /// <summary>
    /// Held flags read by HandleInput and Update. Each read method assigns them from its own source
    /// instead of combining sources.
    /// </summary>
    private bool pressingLeftButton = false;
    private bool pressingRightButton = false;
    private bool holdingJumpButton = false;
    private bool pressingAttackButton = false;
    /// <summary>
    /// Makes jumpStartButton rise only on the step a hold begins. It is cleared on release and
    /// while the player is dead.
    /// </summary>
    private bool previouslyHoldingJumpButton = false;

    private bool pressingZoomInButton = false;
    private bool pressingZoomOutButton = false;
    /// <summary>
    /// Changed through SetPerkButtonActive. It gates only the touch perk button.
    /// </summary>
    private bool perkButtonActive = false;
    private int buttonIDJump = -1;

    /// <summary>
    /// Highlights start hidden and Update then drives them from the flags. The joystick-up-jumps
    /// preference defaults to false.
    /// </summary>
    void Awake()
    {
        if (this.buttonAttackHighlight != null) buttonAttackHighlight.enabled = false;
        if (this.buttonJumpHighlight != null) buttonJumpHighlight.enabled = false;
        if (this.buttonRightHighlight != null) buttonRightHighlight.enabled = false;
        if (this.buttonLeftHighlight != null) buttonLeftHighlight.enabled = false;

        InputPoller.jumpWithJoystickUp = PrefsWriter.GetValue<bool>("JoystickUpJumps", false);
    }

    /// <summary>
    /// Projects each button collider through the main camera into a rectangle and derives the zoom
    /// area from them. Example: if the highest control top is 220 and the pause rectangle starts at
    /// x 900, boundsZoom spans x 0 to 900 and y 220 to Screen.height.
    /// </summary>
    public void InitUIControlsBounds()
    {
        Camera uiCamera = Camera.main;
        boundsAttack = uiCamera.ColliderRectangleBoundaries(buttonAttack.collider);
        boundsJump = uiCamera.ColliderRectangleBoundaries(buttonJump.collider);
        boundsLeft = uiCamera.ColliderRectangleBoundaries(buttonLeft.collider);
        boundsRight = uiCamera.ColliderRectangleBoundaries(buttonRight.collider);
        boundsPause = uiCamera.ColliderRectangleBoundaries(buttonPause.collider);
        boundsPerk = uiCamera.ColliderRectangleBoundaries(buttonPerk.collider);

        // y plus height is taken as each rectangle's top edge, matching the bottom-left origin of
        // Touch.position.
        float zoomRectY = Mathf.Max(new float[] { boundsLeft.y + boundsLeft.height, boundsRight.y + boundsRight.height, boundsAttack.y + boundsAttack.height, boundsJump.y + boundsJump.height });
        boundsZoom = new Rect(0f, zoomRectY, boundsPause.x, Screen.height - zoomRectY);
    }

    /// <summary>
    /// Copies one layout entry onto the button transforms, box colliders, top-left UI and rage
    /// meter. It then rebuilds the hit rectangles, which derive from the colliders just changed.
    /// Each button collider must be a BoxCollider or the casts throw.
    /// </summary>
    void InitUILayout(int layoutNumber)
    {
        // arrowLeft:
        buttonLeft.localPosition = mainGUILayouts[layoutNumber].ArrowLeftLocalPosition;
        buttonLeft.localScale = mainGUILayouts[layoutNumber].ArrowLeftLocalScale;
        // changing only x and y here as they are used for the button bounds (and in button bounds collider z shouldn't have any influence)
        ((BoxCollider)buttonLeft.collider).center = mainGUILayouts[layoutNumber].ArrowLeftColliderCenter;
        ((BoxCollider)buttonLeft.collider).size = mainGUILayouts[layoutNumber].ArrowLeftColliderSize;

        // arrowRight:
        buttonRight.localPosition = mainGUILayouts[layoutNumber].ArrowRightLocalPosition;
        buttonRight.localScale = mainGUILayouts[layoutNumber].ArrowRightLocalScale;
        ((BoxCollider)buttonRight.collider).center = mainGUILayouts[layoutNumber].ArrowRightColliderCenter;
        ((BoxCollider)buttonRight.collider).size = mainGUILayouts[layoutNumber].ArrowRightColliderSize;

        // attackButton:
        buttonAttack.localPosition = mainGUILayouts[layoutNumber].AttackButtonLocalPosition;
        buttonAttack.localScale = mainGUILayouts[layoutNumber].AttackButtonLocalScale;
        ((BoxCollider)buttonAttack.collider).center = mainGUILayouts[layoutNumber].AttackButtonColliderCenter;
        ((BoxCollider)buttonAttack.collider).size = mainGUILayouts[layoutNumber].AttackButtonColliderSize;

        // jumpButton:
        buttonJump.localPosition = mainGUILayouts[layoutNumber].JumpButtonLocalPosition;
        buttonJump.localScale = mainGUILayouts[layoutNumber].JumpButtonLocalScale;
        ((BoxCollider)buttonJump.collider).center = mainGUILayouts[layoutNumber].JumpButtonColliderCenter;
        ((BoxCollider)buttonJump.collider).size = mainGUILayouts[layoutNumber].JumpButtonColliderSize;

        // perkButton:
        buttonPerk.localPosition = mainGUILayouts[layoutNumber].PerkButtonLocalPosition;
        buttonPerk.localScale = mainGUILayouts[layoutNumber].PerkButtonLocalScale;
        ((BoxCollider)buttonPerk.collider).center = mainGUILayouts[layoutNumber].PerkButtonColliderCenter;
        ((BoxCollider)buttonPerk.collider).size = mainGUILayouts[layoutNumber].PerkButtonColliderSize;

        // pauseButton:
		buttonPause.transform.localPosition = mainGUILayouts[layoutNumber].PauseButtonLocalPosition;
		buttonPause.transform.localScale = mainGUILayouts[layoutNumber].PauseButtonLocalScale;
		((BoxCollider)buttonPause.collider).center = mainGUILayouts[layoutNumber].PauseButtonColliderCenter;
		((BoxCollider)buttonPause.collider).size = mainGUILayouts[layoutNumber].PauseButtonColliderSize;

        topLeftUI.localScale = mainGUILayouts[layoutNumber].TopLeftUILocalScale;

        // rage meter
		rageMeter.localPosition = mainGUILayouts[layoutNumber].RageMeterLocalPosition;
		rageMeter.localScale = mainGUILayouts[layoutNumber].RageMeterLocalScale;

        InitUIControlsBounds();
    }

    /// <summary>
    /// The preference takes priority over the tablet check, and phones use index 0. Until this
    /// runs, the hit rectangles stay zero-sized, so touches match no button.
    /// </summary>
    public void InitUI()
    {
        if(PrefsWriter.GetValue<bool>("rebel at device", false))
        {
            // Rebel UI layout
            InitUILayout(2);
        }
        else if (ConditionalCompile.IsTablet)
        {
            // tablet UI layout
            InitUILayout(1);
        }
        else
        {
            // Phone UI layout
            InitUILayout(0);
        }
    }

    /// <summary>
    /// Write-only. While this holds null or a destroyed object, FixedUpdate only advances the pad
    /// state and never calls HandleInput.
    /// </summary>
    public PlayerController PlayerControllerRef
    {
        set
        {
            playerController = value;
        }
    }

    /// <summary>
    /// While the player is dead, jump tracking resets, so a button still held when the player lives
    /// again starts a fresh jump.
    /// </summary>
    void FixedUpdate()
    {
        if (playerController)
        {
            if (playerController.Alive)
            {
                ConditionalCompile.UpdateGamePlayInput(this);
                HandleInput();
            }
            else
            {
                previouslyHoldingJumpButton = false;
            }
        }
        else
        {
            // With no player, the pad snapshot still advances so that InputPoller edge checks
            // compare against the previous step.
            InputPoller.UpdateMogaState();
        }
        
    }

    /// <summary>
    /// Fills the held flags from JoyStickInputHelper and reads the zoom keys unless one of the
    /// build checks applies. It raises the pause and perk events, and returns true when any input
    /// was active.
    /// </summary>
    public bool ReadKeysInput()
    {
        bool buttonPressed = false;
        JoyStickInputHelper.UpdateGamePlayInput();
        pressingLeftButton = JoyStickInputHelper.leftMove;
        pressingRightButton = JoyStickInputHelper.rightMove;
        pressingAttackButton = JoyStickInputHelper.shootPressed;
        holdingJumpButton = JoyStickInputHelper.jumpPressed;
        bool perkButton = JoyStickInputHelper.perkPressed;
        bool pauseButton = JoyStickInputHelper.GamePlayPausePressed();
        if (pressingLeftButton || pressingRightButton || pressingAttackButton || holdingJumpButton || perkButton || pauseButton)
            buttonPressed = true;

        if (!GConst.GameStickBuild && !GConst.OuyaBuild && !JoyStickInputHelper.IsSHIELD && !GConst.SamsungBuild)
        {
            // read the zoom buttonds (not for the Ouya/mac gamestick controllers)
            if (Input.GetKey(KeyCode.V) || Input.GetKey(KeyCode.LeftShift))
            {
                pressingZoomInButton = true;
                buttonPressed = true;
            }
            else
                pressingZoomInButton = false;
            if (Input.GetKey(KeyCode.C) || Input.GetKey(KeyCode.RightShift))
            {
                pressingZoomOutButton = true;
                buttonPressed = true;
            }
            else
                pressingZoomOutButton = false;
        }

        if (pauseButton && onPauseButtonPressed != null)
            onPauseButtonPressed(null, null);
        if (perkButton && onPerkButtonPressed != null)
            onPerkButtonPressed(null, null);

        return buttonPressed;
    }

    /// <summary>
    /// Desktop mapping through named Input axes and buttons. Only an axis value beyond 0.9 counts
    /// as a direction, and AxisY below -0.9 counts as jump only when jumpWithJoystickUp is set.
    /// Pause and perk use the Down queries, so each fires once per press.
    /// </summary>
    public void ReadMacKeysInput()
    {
        float x = Input.GetAxisRaw("AxisX");
        float y = Input.GetAxisRaw("AxisY");
        pressingLeftButton = Input.GetButton("Left") || x < -0.9f;
        pressingRightButton = Input.GetButton("Right") || x > 0.9f;
        pressingAttackButton = Input.GetButton("Attack");
        pressingZoomInButton = Input.GetKey(KeyCode.V) || Input.GetKey(KeyCode.LeftShift);
        pressingZoomOutButton = Input.GetKey(KeyCode.C) || Input.GetKey(KeyCode.RightShift);
        holdingJumpButton = Input.GetButton("Jump")
            || (y < -0.9f && InputPoller.jumpWithJoystickUp);

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (onPauseButtonPressed != null)
                onPauseButtonPressed(null, null);
        }
        if (Input.GetButtonDown("Slowdown Perk"))
        {
            if (onPerkButtonPressed != null)
                onPerkButtonPressed(null, null);
        }
    }

    /// <summary>
    /// Refreshes the pad snapshot first, so GetMogaButtonDown compares against the previous call.
    /// When no pad is connected it returns false and leaves the flags untouched. The return value
    /// ignores perk and pause.
    /// </summary>
    public bool UpdateMogaInput()
    {
        if (MogaController.connected)
        {
            InputPoller.UpdateMogaState();
            pressingAttackButton = InputPoller.GetMogaButton(InputPoller.ActionButtons.Attack);
            holdingJumpButton = InputPoller.GetMogaButton(InputPoller.ActionButtons.Jump);
            pressingLeftButton = InputPoller.GetMogaButton(InputPoller.ActionButtons.Left);
            pressingRightButton = InputPoller.GetMogaButton(InputPoller.ActionButtons.Right);
            if (InputPoller.GetMogaButtonDown(InputPoller.ActionButtons.Perk))
            {
                if (onPerkButtonPressed != null)
                    onPerkButtonPressed(null, null);
            }
            if (InputPoller.GetMogaButtonDown(InputPoller.ActionButtons.Pause))
            {
                if (onPauseButtonPressed != null)
                    onPauseButtonPressed(null, null);
            }
            return pressingAttackButton || holdingJumpButton || pressingLeftButton || pressingRightButton;
        }
        return false;
    }

    /// <summary>
    /// Rebuilds the flags from the touches present now. A touch that lands on left or right is used
    /// only for that button, while one touch can set both attack and jump where their rectangles
    /// overlap. Pause and perk react only to a touch's Began phase, so a resting finger fires them
    /// once.
    /// </summary>
    public void ReadTouchInput()
    {
        int touchCount = Input.touchCount;
        bool buttonPressed = false;

        // All held flags and the pinch are cleared each call and rebuilt from the current touches,
        // so lifting a finger releases its button and ends the zoom.
        zoomDistance = 0f;
        pressingLeftButton = false;
        pressingRightButton = false;
        pressingAttackButton = false;
        pressingZoomInButton = false;
        pressingZoomOutButton = false;
        holdingJumpButton = false;

        // The negated flag checks send a second finger on an already pressed button on to the
        // remaining checks instead of counting it twice.
        for (int i = 0; i < touchCount; i++)
        {
            touch = Input.GetTouch(i);
            touchPosition = touch.position;

            if (!pressingLeftButton && (boundsLeft.Contains(touchPosition)) && buttonLeft.gameObject.activeInHierarchy)
            {
                pressingLeftButton = true;
                buttonPressed = true;
                continue;
            }

            if (!pressingRightButton && (boundsRight.Contains(touchPosition)) && buttonRight.gameObject.activeInHierarchy)
            {
                pressingRightButton = true;
                buttonPressed = true;
                continue;
            }

            if (!pressingAttackButton && (boundsAttack.Contains(touchPosition)) && buttonAttack.gameObject.activeInHierarchy)
            {
                pressingAttackButton = true;
                buttonPressed = true;
            }

            if (!holdingJumpButton && (boundsJump.Contains(touchPosition)) && buttonJump.gameObject.activeInHierarchy)
            {
                holdingJumpButton = true;
                buttonPressed = true;
            }

            if (touch.phase == TouchPhase.Began)
            {
                if ((boundsPause.Contains(touchPosition)) && buttonPause.gameObject.activeInHierarchy)
                {
                    if (onPauseButtonPressed != null)
                        onPauseButtonPressed(null, null);

                    buttonPressed = true;
                    continue;
                }
                if (perkButtonActive && (boundsPerk.Contains(touchPosition)) && buttonPerk.gameObject.activeInHierarchy)
                {
                    if (onPerkButtonPressed != null)
                        onPerkButtonPressed(null, null);

                    buttonPressed = true;
                    continue;
                } 

            }

        }

        #region pinch to zoom
        // two fingers are touching the screen and they are not pressing any buttons -> possible pinch to zoom gesture
        if (touchCount == 2 && !buttonPressed)
        {
            zoomDistance = 0f;
            // Store both touches.
            touch1 = Input.GetTouch(0);
            touch2 = Input.GetTouch(1);

            // Both fingers must be inside boundsZoom and moving. Example: a distance of 300 last
            // frame and 260 now gives 0.05 × 40 = 2, so closing the fingers yields a positive
            // zoomDistance and spreading them a negative one.
            if (boundsZoom.Contains(touch1.position) && boundsZoom.Contains(touch2.position) &&
                touch1.phase == TouchPhase.Moved && touch2.phase == TouchPhase.Moved)
            {
                // Find the position in the previous frame of each touch. 
                Vector2 touch1PrevPos = touch1.position - touch1.deltaPosition;
                Vector2 touch2PrevPos = touch2.position - touch2.deltaPosition;

                // Find the magnitude of the vector (the distance) between the touches in each frame.
                float prevTouchDeltaMag = (touch1PrevPos - touch2PrevPos).magnitude;
                float touchDeltaMag = (touch1.position - touch2.position).magnitude;

                // Find the difference in the distances between each frame.
                zoomDistance = pinchZoomMoveFactor * (prevTouchDeltaMag - touchDeltaMag);
            }
        }
        #endregion
    }

    /// <summary>
    /// Jump sets movementVector.y and raises jumpStartButton once per hold, clearing it here only
    /// on release. Pinch zoom is negated and clamped to ±1, and key zoom steps ±0.3 only when just
    /// one of the two zoom keys is held.
    /// </summary>
    public void HandleInput()
    {
        if (holdingJumpButton)
        {
            if (!previouslyHoldingJumpButton)
            {
                previouslyHoldingJumpButton = true;
                playerController.jumpStartButton = true;
            }
            playerController.movementVector.y = 1;
        }
        else
        {
            playerController.jumpStartButton = false;
            previouslyHoldingJumpButton = false;
            playerController.movementVector.y = 0;
        }

        playerController.ShootButton = pressingAttackButton;


        if (zoomDistance != 0f)
            GamePlayController.Instance.currCamera.ZoomManually(Mathf.Clamp(-zoomDistance, -1f, 1f));

        if (pressingZoomInButton && !pressingZoomOutButton)
            GamePlayController.Instance.currCamera.ZoomManually(0.3f);
        if (pressingZoomOutButton && !pressingZoomInButton)
            GamePlayController.Instance.currCamera.ZoomManually(-0.3f);

        // While BullCharging, x keeps its value. Otherwise left alone gives -1, right alone +1,
        // and neither gives 0. With both held, the right block runs last, so x ends at +1.
        if (!playerController.BullCharging)
        {
            if (pressingLeftButton)
            {
                playerController.movementVector.x = -1;
            }
            else
            {
                if (!pressingRightButton)
                    playerController.movementVector.x = 0;
            }

            if (pressingRightButton)
            {
                playerController.movementVector.x = 1;
            }
            else
            {
                if (!pressingLeftButton)
                    playerController.movementVector.x = 0;
            }
        }
    }

    /// <summary>
    /// Runs each rendered frame. It polls here only while the player is dead, because FixedUpdate
    /// then skips polling, and the highlights follow the flags either way.
    /// </summary>
    void Update()
    {
        if (playerController && !playerController.Alive)
        {
            ConditionalCompile.UpdateGamePlayInput(this);
        }

        if (this.buttonAttackHighlight != null) buttonAttackHighlight.enabled = pressingAttackButton;
        if (this.buttonJumpHighlight != null) buttonJumpHighlight.enabled = holdingJumpButton;
        if (this.buttonRightHighlight != null) buttonRightHighlight.enabled = pressingRightButton;
        if (this.buttonLeftHighlight != null) buttonLeftHighlight.enabled = pressingLeftButton;
    }

    /// <summary>
    /// Shows or hides the perk button and gates its touch handling. Key and pad perk presses still
    /// raise the event.
    /// </summary>
    public void SetPerkButtonActive(bool aValue)
    {
        buttonPerk.gameObject.SetActive(aValue);
        perkButtonActive = aValue;
    }


}
