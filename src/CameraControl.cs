/*
 * Drives a battlefield camera rig. This object is a pivot that pans on the ground, and mainCam
 * turns to face it on every physics step while its height is held between minPosY and maxPosY.
 * FixedUpdate reads touch, mouse-edge and keyboard input only while controllable and
 * fixCameraPositon are set, no auto move runs and the main camera is active. It routes that input
 * to panning, two-finger rotation and pinch zoom, then clamps the pivot to the X/Z bounds.
 * AutoMoveCam tweens the pivot to a point and blocks input and target following until a coroutine
 * clears autoMoveCam.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraControl : MonoBehaviour
{

    private const float canWorkDistance = 0.1f;
    private GameObject CameraBox;
    private GameObject Target;

    public Camera mainCam;
    public Camera actionCam;
    [HideInInspector]
    public bool enableKeyRotate = false;

    /// <summary>
    /// Set in Awake by the last CameraControl to wake. The static helpers return null or do nothing
    /// before any instance has woken.
    /// </summary>
    public static CameraControl instance;

    private Transform camT;
    private Transform actionCamT;

    private bool autoMoveCam = false;
    private float saveMousePosX;
    private float saveMousePosY;

    [HideInInspector]
    public bool controllable = false;
    public GameObject ImageEffect;

    private float angleRotated;
    private bool bMoveY;
    private bool bMoveX;
    private float sumX;
    private float sumY;
    private Vector2 startFingerPos;
    private Vector2 startPos;
    private Vector3 EndPos;

    [HideInInspector]
    public FightCameraSetting Tripod;


    /// <summary>
    /// 0 means forward zoom; 1 means sliding between OriginPos and A (see
    /// UseMouseWheelAdjustCamera).
    /// </summary>
    private int ZoomStep = 0;
    private Transform OriginPos;
    private float radius;


    void Awake()
    {
        CameraControl.instance = this;
        CameraControl.instance.camT = mainCam.transform;
        CameraControl.instance.actionCamT = actionCam.transform;
        CreateCameraBox(mainCam.gameObject);

        LoadCameraControlPrefab();
        
        // The ImageEffect prefab is instantiated only as a template. Every component except
        // Transform and Camera is copied onto both cameras, then the temporary copy is destroyed.
        if (null != ImageEffect)
        {
            GameObject imageEffect = GameObject.Instantiate(ImageEffect) as GameObject;
            Component[] comps = imageEffect.GetComponentsInChildren<Component>();
            foreach (Component comp in comps)
            {
                if (typeof(Transform) != comp.GetType() && typeof(Camera)!=comp.GetType())
                {
                    Utility.CopyComponent(comp, mainCam.gameObject);
                    Utility.CopyComponent(comp, actionCam.gameObject);
                }
            }
            GameObject.Destroy(imageEffect);
        }

        GameObject fightCamObj = ResourceManager.Instance.GetFightObject("FightCamera", true);
        Tripod = fightCamObj.GetComponent<FightCameraSetting>();

        // Both cameras render a depth texture so that effects and shaders can sample scene depth.
        mainCam.depthTextureMode = DepthTextureMode.Depth;
        actionCam.depthTextureMode = DepthTextureMode.Depth;

        ZoomStep = 0;
    }

    /// <summary>
    /// Copies target's parent and local pose, so the tripod lands where target is even under
    /// another hierarchy. Scale is reset to one rather than copied.
    /// </summary>
    public void SetFightCameraTripod(Transform target)
    {
        Tripod.transform.parent = target.parent;
        Tripod.transform.localPosition = target.localPosition;
        Tripod.transform.localRotation = target.localRotation;
        Tripod.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Sets only the world position and keeps the tripod's current parent and rotation.
    /// </summary>
    public void SetFightCameraTripod(Vector3 pos)
    {
        Tripod.transform.position = pos;
    }

    /// <summary>
    /// Overrides the field defaults with the settings of the CameraControlPrefab resource. If the
    /// resource or its component is missing, the initialisers stay in force. The prefab's
    /// autoMoveTime feeds defaultautoMoveTime, the time factor AutoMoveCam passes on, not
    /// autoMoveTime itself.
    /// </summary>
    void LoadCameraControlPrefab()
    {
        GameObject resourcePrefab = Resources.Load("CameraControlPrefab") as GameObject;
        if (null != resourcePrefab)
        {
            CameraControlPrefab cameraControlPrefab = resourcePrefab.GetComponent<CameraControlPrefab>();
            if (null != cameraControlPrefab)
            {
                this.enableKeyPanning = cameraControlPrefab.enableKeyPanning;
                this.enableKeyRotate = cameraControlPrefab.enableKeyRotate;
                this.enableMousePanning = cameraControlPrefab.enableMousePanning;
                this.enableMouseLeftRotateVertical = cameraControlPrefab.enableMouseLeftRotateVertical;
                this.enableMouseRightRotateHorizontal = cameraControlPrefab.enableMouseRightRotateHorizontal;
                this.enableMouseWheelZoom = cameraControlPrefab.enableMouseWheelZoom;
                this.panSpeed = cameraControlPrefab.panSpeed;
                this.mousePanningZoneWidth = cameraControlPrefab.mousePanningZoneWidth;
                this.zoomSpeed = cameraControlPrefab.zoomSpeed;
                this.rotateSpeed = cameraControlPrefab.rotateSpeed;
                this.defaultautoMoveTime = cameraControlPrefab.autoMoveTime;
                this.cameraMinTime = cameraControlPrefab.cameraMinTime;
            }
        }
    }
    
    /// <summary>
    /// Returns to the main camera and hides five layers from both cameras.
    /// </summary>
    public void Initialize()
    {

        autoMoveCam = false;
        actionCam.enabled = false;

        int layerUI = LayerManager.GetLayerUI();
        int layerAIInvisible = LayerManager.GetLayerUnitAIInvisible();
        int layerDie = LayerManager.GetLayerUnitDie();
        int layerSuperSkill = LayerManager.GetLayerSuperSkill();
        int layerTouchEffect = LayerManager.GetLayerTouchEffect();


        // Each layer index becomes one bit and the complement keeps every other layer visible. For
        // example, layers 5 and 8 give 0x120, so ~0x120 renders all but those two.
        LayerMask layerMask = (1 << layerUI) | (1 << layerAIInvisible) | (1 << layerDie) | (1 << layerSuperSkill) | (1 << layerTouchEffect);
        mainCam.cullingMask = ~layerMask.value;
        actionCam.cullingMask = ~layerMask.value;
    }

    /// <summary>
    /// Follows Target after the frame's Update calls, but yields to an AutoMoveCam tween so the two
    /// don't fight over the position.
    /// </summary>
    void LateUpdate()
    {
        if (null != Target && false == autoMoveCam)
        {
            this.transform.position = Target.transform.position;
        }
    }

    private Vector3 debugFocusPos = Vector2.zero;
	/// <summary>
	/// Last target given to AutoMoveCam; GetHoverTile casts down through it.
	/// </summary>
	private Vector3 saveAutoMoveTargetPos = Vector3.zero;

    /// <summary>
    /// Ground point under the centre of a two-finger gesture, recorded by MoveCameraAroundTarget.
    /// </summary>
    private Vector3 curReferencePoint = Vector3.zero;
    //摄像机每秒旋转速度
    private float rotateSpeedFactor = 300;
    //前后左右移动的速度
    private float forwardMoveSpeedFactor = 32;
    private float rightMoveSpeedFactor = 32;

    [HideInInspector]
    public float rotateSpeed = 1f;
    [HideInInspector]
    public bool enableKeyPanning = true;
    [HideInInspector]
    public bool enableMousePanning = true;
    [HideInInspector]
    public bool enableMouseLeftRotateVertical = true;
    [HideInInspector]
    public bool enableMouseRightRotateHorizontal = true;
    [HideInInspector]
    public bool enableMouseWheelZoom = true;
    public float panSpeed = 10f;
    [HideInInspector]
    public int mousePanningZoneWidth = 10;
    [HideInInspector]
    public float zoomSpeed = 5f;
    [HideInInspector]
    public float autoMoveTime = 1.0f;
    private float defaultautoMoveTime = 1.0f;
    public float CameraSpeed = 10f;
    public float cameraMinTime = 0.5f;
    public float cameraMaxTime = 1.5f;
    /// <summary>
    /// Ground bounds for the pivot. minPosY and maxPosY bound the main camera's height instead.
    /// </summary>
    public float minPosX = -4f;
    public float maxPosX = 4f;
    public float minPosY = 5f;
    public float maxPosY = 10f;
    public float minPosZ = -4f;
    public float maxPosZ = 4f;
    public bool showGizmo = true;

    /// <summary>
    /// Frame time cached at the start of FixedUpdate for the pan helpers.
    /// </summary>
    private float deltaT = 1.0f;

    /// <summary>
    /// Pixels a single finger must travel before MovebyGoogleMode starts panning on an axis.
    /// </summary>
    private float bound = 8;
    private float speed = 50;
    private bool startPosFlag = true;
    [HideInInspector]
    public bool fixCameraPositon = true;
    /// <summary>
    /// Last tile point hit by UseTouchMoveCamera; a repeated hit is ignored.
    /// </summary>
    private Vector3 hitpoints = Vector3.zero;
    void FixedUpdate()
    {
        deltaT = Time.deltaTime;
        UpdateCameraBox();
        if (true == controllable)
        {
            Vector3 mousePos = Input.mousePosition;
            // While the action camera is active this returns from the whole method. The clamp and
            // LookAt below are skipped as well.
            if (GetActiveCamera() != mainCam)
            {
                return;
            }

            if (false == autoMoveCam && fixCameraPositon)
            {
                // Two fingers always rotate the rig. Whenever two fingers aren't down, the saved
                // mouse values are reset to a sentinel.
                if (Input.touchCount == 2)
                {
                    MoveCameraAroundTarget(mousePos);
                }
                else
                {
                    saveMousePosX = -2.1474836e+09f;
                    saveMousePosY = -2.1474836e+09f;
                }

                // Pinch zoom needs both fingers moving; in every other case edge panning by
                // mousePosition runs instead.
                if (Input.touchCount == 2)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Moved)
                    {
                        if (Input.GetTouch(1).phase == TouchPhase.Moved)
                        {
                            UseMouseWheelAdjustCamera();//两个手指hi运动
                        }
                        else
                        {
                            UseMouseMoveCamera(mousePos);
                        }
                    }
                    else
                    {
                        UseMouseMoveCamera(mousePos);
                    }
                }
                else
                {
                    UseMouseMoveCamera(mousePos);
                }

                // Keyboard control is suppressed while a UI input field is selected and active, so
                // typing doesn't move the camera.
                if (null == UIInput.selection || false == UIInput.selection.gameObject.activeInHierarchy)
                {
                    UseKeyboardMoveCamera();
                    UseKeyboardRotateCamera();
                }

                // One finger drags the rig. Any other touch count clears the drag latches, so the
                // next drag starts below the threshold again.
                if (Input.touchCount == 1)
                {
                    MovebyGoogleMode();
                }
                else
                {
                    bMoveX = false;
                    bMoveY = false;
                    sumX = 0;
                    sumY = 0;
                }
            }
        }

        // Only X and Z of the pivot are clamped; its height is left unchanged.
        if (fixCameraPositon)
        {
            float fx = Mathf.Clamp(this.transform.position.x, minPosX, maxPosX);
            float fz = Mathf.Clamp(this.transform.position.z, minPosZ, maxPosZ);
            float fy = Mathf.Clamp(camT.position.y, minPosY, maxPosY);

            this.transform.position = new Vector3(fx, this.transform.position.y, fz);
        }

        // Runs after this step's pans and rotations so the camera faces the pivot's final
        // position.
        camT.LookAt(this.transform);
    }

    /// <summary>
    /// Returns +1 when the finger is right of startFingerPos, or above it when bHorizontal is
    /// false. Returns -1 otherwise, including when there is no movement.
    /// </summary>
    private float judgeFinger(Vector2 nowFingerPos, bool bHorizontal)
    {
        float flip;
        if (bHorizontal)
        {
            //judeg the direction
            if (nowFingerPos.x - startFingerPos.x > 0)
            {
                flip = 1; //right
            }
            else
            {
                flip = -1;
            }
        }
        else
        {
            if (nowFingerPos.y - startFingerPos.y > 0)
            {
                flip = 1;
            }
            else
            {
                flip = -1;
            }
        }
        return flip;
    }

    /// <summary>
    /// Each axis stays idle until one frame's movement, or the sum of small movements, exceeds
    /// bound. Once latched, the axis pans every frame at a speed proportional to that frame's
    /// movement. Example: a deltaPos.y of 14 px exceeds 8, so sumY becomes 14 and the pivot moves
    /// 32 * 14 / 7 = 64 units per second along -forward.
    /// </summary>
    private void MovebyGoogleMode()
    {

        if (Input.GetTouch(0).phase == TouchPhase.Moved)
        {
            Vector2 deltaPos = Input.GetTouch(0).deltaPosition;

            Vector3 delta = Vector3.zero;
            float divY = 7;
            float divX = 10;
            if (bMoveY || Mathf.Abs(deltaPos.y) > bound)
            {
                bMoveY = true;
                // After latching, sumY holds only this frame's distance, so speed follows the
                // finger rather than the total drag.
                sumY = Mathf.Abs(deltaPos.y);
            }
            else
            {
                sumY += Mathf.Abs(deltaPos.y);
                if (sumY > bound)
                {
                    bMoveY = true;
                }
            }

            if (Mathf.Abs(deltaPos.x) > bound || bMoveX)
            {
                bMoveX = true;
                sumX = Mathf.Abs(deltaPos.x);
            }
            else
            {
                sumX += Mathf.Abs(deltaPos.x);
                if (sumX > bound)
                {
                    bMoveX = true;
                }
            }

            if (bMoveY)
            {
                // The minus sign makes positive finger movement push the pivot the opposite way
                // along its axis.
                delta += this.transform.forward * -Mathf.Sign(deltaPos.y) * forwardMoveSpeedFactor * Time.deltaTime * (sumY / divY);
            }
            if (bMoveX)
            {
                delta += this.transform.right * -Mathf.Sign(deltaPos.x) * rightMoveSpeedFactor * Time.deltaTime * (sumX / divX);
            }

            this.transform.position += delta;

        }

        // Lifting the finger clears both latches and sums.
        if (Input.GetTouch(0).phase == TouchPhase.Ended)
        {
            bMoveX = false;
            bMoveY = false;
            sumX = 0;
            sumY = 0;
        }
    }

    /// <summary>
    /// Static switch for input handling; it does nothing before an instance exists.
    /// </summary>
    public static void controled(bool value)
    {
        if (CameraControl.instance)
            CameraControl.instance.controllable = value;
    }

    /// <summary>
    /// The timed moveCameraControl always returns true, so the flag is always set. That call also
    /// computes autoMoveTime, which is why the coroutine reads it only afterwards.
    /// </summary>
    public void AutoMoveCam(Vector3 Target)
    {
        saveAutoMoveTargetPos = Target;
        if (moveCameraControl(saveAutoMoveTargetPos, defaultautoMoveTime))
        {
            autoMoveCam = true;
            StartCoroutine(WaitAutoMove(autoMoveTime));
        }
    }

    /// <summary>
    /// Clears autoMoveCam once the tween time has passed, letting input and following resume.
    /// </summary>
    IEnumerator WaitAutoMove(float secondTime)
    {
        yield return new WaitForSeconds(secondTime);
        autoMoveCam = false;
    }

    /// <summary>
    /// Shifts the camera vertically by the mouse's Y movement since the last call and stores the
    /// new Y as the next reference. moveMainCamera keeps the height in range.
    /// </summary>
    private bool UseMouseLeftAdjustCamera(Vector3 mousePos)
    {
        bool bResult = false;
        if (true == enableMouseLeftRotateVertical)
        {
            //控制摄像机发生角度变化,就是轻微的变化视角
            moveMainCamera(Vector3.up * Time.deltaTime * rotateSpeed * (mousePos.y - saveMousePosY), Space.World);
            saveMousePosY = mousePos.y;
            bResult = true;
        }

        return bResult;
    }

    /// <summary>
    /// Rotates the pivot about world up by the angle between the previous and current
    /// finger-to-finger vectors. Example: if that line turns 2 degrees in a frame, the pivot turns
    /// 2 * 300 = 600 degrees per second times the frame time.
    /// </summary>
    private void MoveCameraAroundTarget(Vector3 mousePos)
    {
        if (true == enableMouseRightRotateHorizontal)
        {
            // Subtracting deltaPosition rebuilds each finger's position in the previous frame.
            Vector2 StartFirst = Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition;     //获取第一个手指的起始点    
            Vector2 StartSecond = Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition;             // 获取第二个手指的起始点  

            Vector2 DesFirst = Input.GetTouch(0).position;      //获取第一个手指的终点    
            Vector2 DesSecond = Input.GetTouch(1).position;             // 获取第二个手指的终点  

            Vector2 screenCenter = (DesFirst + DesSecond) / 2;//获取两个手指的中点
            //从摄像机发出到点击坐标的射线
            Ray ray = GetActiveCamera().ScreenPointToRay(screenCenter);
            RaycastHit hitInfo;


            // The hit point is only stored; the rotation below turns around the pivot's own
            // position.
            if (Physics.Raycast(ray, out hitInfo, 1000f))
            {
                curReferencePoint = hitInfo.point;
            }

            angleRotated = Vector2.Angle(StartSecond - StartFirst, DesSecond - DesFirst);
            // Both vectors have z = 0, so the sign of the cross product's z separates clockwise
            // from anticlockwise. Vector2.Angle alone is unsigned.
            Vector3 cross = Vector3.Cross(StartSecond - StartFirst, DesSecond - DesFirst);
            if (cross.z > 0)
                angleRotated = -angleRotated;

            //沿着Y轴旋转
            this.transform.RotateAround(this.transform.position, Vector3.up, -angleRotated * rotateSpeedFactor * Time.deltaTime);
        }
    }

    /// <summary>
    /// Pinch zoom in two modes. In step 0 the camera moves along its own forward axis, held to the
    /// height limits by moveMainCamera. When a trial move would lift it above maxPosY, step 1
    /// begins: the camera slides on the straight line between OriginPos and a high point A. It
    /// returns to step 0 once it reaches OriginPos again.
    /// </summary>
    private void UseMouseWheelAdjustCamera()
    {
        if (true == enableMouseWheelZoom)
        {
            Vector3 vector;
            Touch touch = Input.GetTouch(0);
            Touch touch1 = Input.GetTouch(1);

            Vector2 touchb0 = touch.position - touch.deltaPosition;
            Vector2 touchb1 = touch1.position - touch1.deltaPosition;

            float prevDis = (touchb0 - touchb1).magnitude;
            float currDis = (touch.position - touch1.position).magnitude;
            float deltaDis = currDis - prevDis;//举例这两个FI之hi的距x

            // Example: with zoomSpeed 5, fingers spreading 40 px further apart give 5 * 40 * 0.005
            // = 1 unit forward. Pinching gives a negative z.
            vector = Vector3.forward * zoomSpeed * deltaDis * 0.005f;



            bool bPlane = false;

            if (ZoomStep == 0)
            {

                // A trial move, undone two lines later, only to test whether this zoom would pass
                // maxPosY.
                camT.Translate(vector, Space.Self);//以Self模式移动摄像头
                if (camT.position.y > maxPosY)//推进后如果高Y大于最大值，移动到一个圆弧上
                {
                    ZoomStep = 1;
                    bPlane = true;
                }
                camT.Translate(-vector, Space.Self);//悔回原来的位置

                // The real move. moveMainCamera rescales the offset so the height ends inside the
                // limits.
                moveMainCamera(vector, Space.Self);
                // OriginPos is created only once and kept afterwards, so radius comes from the
                // first crossing.
                if (bPlane && OriginPos == null)
                {
                    OriginPos = new GameObject("OrigionPos").transform;
                    OriginPos.parent = camT.parent;
                    OriginPos.position = camT.position;
                    OriginPos.localScale = camT.localScale;
                    OriginPos.rotation = camT.rotation;
                    //力Y圆弧Rg
                    radius = OriginPos.localPosition.magnitude;
                }
            }
            else
            {
                //浗ZOOM后的位置距x
                float distance = vector.magnitude;
                float XA = 0;

                // XA and ZA are -1, 0 or 1 depending on whether the origin's local x and z lie
                // beyond ±1. A therefore sits at height radius, within one unit of the parent's
                // vertical axis on the origin's side.
                if (OriginPos.localPosition.x > 1)
                    XA = 1;
                else if (OriginPos.localPosition.x < -1)
                    XA = -1;
                else
                    XA = 0;

                float ZA = 0;
                ZA = 0;
                if (OriginPos.localPosition.z > 1)
                    ZA = 1;
                else if (OriginPos.localPosition.z < -1)
                    ZA = -1;
                else
                    ZA = 0;

                Vector3 A = new Vector3(XA, radius, ZA);//求出高Y轴为最大时的摄像头中位置A

                //求前方和后方移动方向的向量
                Vector3 frontVector = (A - OriginPos.localPosition).normalized;
                Vector3 afterVector = (OriginPos.localPosition - A).normalized;

                // The remaining distance to each end caps the step length.
                float leftMaxLength = (A - camT.localPosition).magnitude;
                float rightMaxLength = (OriginPos.localPosition - camT.localPosition).magnitude;

                bool temp = false;
                // Negative z heads toward A, positive z heads back toward OriginPos, and zero
                // leaves the camera in place.
                if (vector.z < 0)//拉近
                {
                    vector = frontVector;
                    if (leftMaxLength < distance)
                    {
                        vector = vector * leftMaxLength;
                    }
                    else
                    {
                        vector = vector * distance;
                    }
                    temp = true;
                }
                else if (vector.z > 0)//拉远
                {
                    vector = afterVector;
                    if (rightMaxLength < distance)
                    {
                        vector = vector * rightMaxLength;
                    }
                    else
                    {
                        vector = vector * distance;
                    }
                }
                else
                    vector = Vector3.zero;

                camT.localPosition = camT.localPosition + vector;//已Local模式移动相hCx

                // Snaps to an end if the step still went past it. Arriving at OriginPos also
                // returns the zoom to step 0.
                if (temp)
                {
                    float curDVA = (camT.localPosition - OriginPos.localPosition).magnitude;
                    float MaxDVA = (A - OriginPos.localPosition).magnitude;
                    if (curDVA > MaxDVA)
                    {
                        camT.localPosition = A;
                    }
                }
                else
                {
                    float curDVA = (camT.localPosition - A).magnitude;
                    float MaxDVA = (OriginPos.localPosition - A).magnitude;
                    if (curDVA > MaxDVA)
                    {
                        camT.localPosition = OriginPos.localPosition;
                        ZoomStep = 0;
                    }
                }

                Debug.Log("vector:" + vector.ToString());
            }
        }
    }

    /// <summary>
    /// Pans when the pointer is within mousePanningZoneWidth pixels of an edge but still inside the
    /// window; at or beyond an edge nothing pans. The edges add the flags left 1, right 2, up 4 and
    /// down 8, so corners combine them; left plus top gives 5 and the LeftUp cursor.
    /// </summary>
    private bool UseMouseMoveCamera(Vector3 mousePos)
    {
        bool bResult = false;
        //计算出摄像机x、z轴对应世界坐标系的方向向量
        Vector3 dirRightLocalCoord = this.transform.InverseTransformDirection(camT.right);
        Vector3 dirForwardLocalCoord = this.transform.InverseTransformDirection(camT.forward);
        CursorType cursorType = CursorType.Normal;
        int iTypeFlag = 0;
        if (true == enableMousePanning)
        {
            //mouse cannot on the game window
            if (mousePos.x <= 0)
            {
                bResult = false;
            }
            else if (mousePos.x <= mousePanningZoneWidth)//on the left side
            {
                bResult = moveCameraControl(dirRightLocalCoord * panSpeed * deltaT * -1, Space.World);
                iTypeFlag += 1;
            }
            else if (mousePos.x >= Screen.width)
            {
                bResult = false;
            }
            else if (mousePos.x > Screen.width - mousePanningZoneWidth)//on the right side
            {
                bResult = moveCameraControl(dirRightLocalCoord * panSpeed * deltaT * 1, Space.World);
                iTypeFlag += 2;
            }

            // bResult keeps the last assignment, so a vertical branch that sets it decides the
            // result. The cursor changes only when that result is true.
            if (mousePos.y <= 0)
            {
                bResult = false;
            }
            else if (mousePos.y <= mousePanningZoneWidth)//on the bottom side
            {
                bResult = moveCameraControl(dirForwardLocalCoord * panSpeed * deltaT * -1, Space.World);
                iTypeFlag += 8;
            }
            else if (mousePos.y >= Screen.height)
            {
                bResult = false;
            }
            else if (mousePos.y > Screen.height - mousePanningZoneWidth)//on the top side
            {
                bResult = moveCameraControl(dirForwardLocalCoord * panSpeed * deltaT * 1, Space.World);
                iTypeFlag += 4;
            }

        }


        if (true == bResult)
        {
            switch (iTypeFlag)
            {
                case 0: cursorType = CursorType.Normal; break;
                case 1: cursorType = CursorType.Left; break;
                case 2: cursorType = CursorType.Right; break;
                case 4: cursorType = CursorType.Up; break;
                case 5: cursorType = CursorType.LeftUp; break;
                case 6: cursorType = CursorType.RightUp; break;
                case 8: cursorType = CursorType.Down; break;
                case 9: cursorType = CursorType.LeftDown; break;
                case 10: cursorType = CursorType.RightDown; break;
            }

            GameMouseCursor.instance.current = cursorType;
        }

        return bResult;
    }

    /// <summary>
    /// Q turns the pivot about world up by rotateSpeed degrees per second; E turns it the same
    /// amount the other way.
    /// </summary>
    private bool UseKeyboardRotateCamera()
    {
        bool bResult = false;
        //旋转摄像机
        if (true == enableKeyRotate)
        {
            //Q Left & E Right Rotation
            Quaternion rotationSpeed = Quaternion.Euler(new Vector3(0, rotateSpeed, 0));
            if (Input.GetKey(KeyCode.Q))
            {
                transform.Rotate(rotationSpeed.eulerAngles * Time.deltaTime, Space.World);
            }
            if (Input.GetKey(KeyCode.E))
            {
                transform.Rotate(-rotationSpeed.eulerAngles * Time.deltaTime, Space.World);
            }
        }

        return bResult;
    }

    /// <summary>
    /// The Horizontal and Vertical axes pan along the camera's right and forward. For keys,
    /// GetAxisRaw gives -1, 0 or 1, so the speed is always panSpeed.
    /// </summary>
    private bool UseKeyboardMoveCamera()
    {
        bool bResult = false;
        if (true == enableKeyPanning)
        {
            //键盘上下左右b移动方向键
            if (Input.GetButton("Horizontal"))
            {
                Vector3 localRight = this.transform.InverseTransformDirection(camT.right);
                bResult = moveCameraControl(localRight * panSpeed * deltaT * Input.GetAxisRaw("Horizontal"), Space.World);
            }
            if (Input.GetButton("Vertical"))
            {
                Vector3 localForward = this.transform.InverseTransformDirection(camT.forward);
                bResult = moveCameraControl(localForward * panSpeed * deltaT * Input.GetAxisRaw("Vertical"), Space.World);
            }
        }
        return bResult;
    }

    /// <summary>
    /// Casts from the screen centre, offset by the finger's frame movement, onto the tile layer and
    /// jumps the pivot to a newly hit point. Zeroing defaultautoMoveTime around AutoMoveCam makes
    /// the move instant; the old value is restored afterwards. A temporary cube marks the hit tile
    /// for three seconds.
    /// </summary>
    private void UseTouchMoveCamera()
    {
        if (Input.GetTouch(0).phase == TouchPhase.Moved)
        {
            Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);
            Vector2 delta = Input.GetTouch(0).deltaPosition;
            Vector2 vfinalPos = center + delta;
            Ray ray = mainCam.ScreenPointToRay(vfinalPos);
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo, 1000f, 1 << LayerManager.GetLayerTile()))
            {
                if (hitpoints != hitInfo.point)
                {
                    hitpoints = hitInfo.point;
                    float oldTime = defaultautoMoveTime;
                    defaultautoMoveTime = 0;
                    GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
                    GameObject.Destroy(cube, 3);
                    cube.transform.parent = hitInfo.transform;
                    cube.transform.localPosition = Vector3.zero;
                    AutoMoveCam(hitInfo.point);
                    // Clears the flag AutoMoveCam just set, so input isn't blocked after the
                    // instant move.
                    autoMoveCam = false;
                    Debug.Log("Tile:" + hitInfo.collider.name);
                    defaultautoMoveTime = oldTime;
                }
            }
        }
        else if (Input.GetTouch(0).phase == TouchPhase.Stationary)
        {
            // A resting finger sets the reference point that judgeFinger compares against.
            startFingerPos = Input.GetTouch(0).position;
        }

    }

    /// <summary>
    /// Pans the pivot by the offset's X and Z only, and refuses any space other than World by
    /// returning false. Translate with no space argument moves along the pivot's local axes.
    /// </summary>
    private bool moveCameraControl(Vector3 wPos, Space space)
    {
        if (space != Space.World)
        {
            return false;
        }

        this.transform.Translate(new Vector3(wPos.x, 0, wPos.z));
        return true;
    }

    /// <summary>
    /// Tween length is the distance divided by CameraSpeed, scaled by time and clamped to
    /// [cameraMinTime, cameraMaxTime]. Example: 5 units away with CameraSpeed 10 and time 1 gives
    /// 0.5 s. The distance uses the unclamped target, while the destination is clamped to the X/Z
    /// bounds with height 0. A time of zero or less places the pivot at once.
    /// </summary>
    private bool moveCameraControl(Vector3 wPos, float time)
    {
        float fx = Mathf.Clamp(wPos.x, minPosX, maxPosX);
        float fz = Mathf.Clamp(wPos.z, minPosZ, maxPosZ);

        float distance = (wPos - this.transform.position).magnitude;
        this.autoMoveTime = distance / CameraSpeed * time;
        this.autoMoveTime = Mathf.Clamp(autoMoveTime, cameraMinTime, cameraMaxTime);
        if (time > 0)
            iTween.MoveTo(this.gameObject, new Vector3(fx, 0, fz), autoMoveTime);
        else
            this.transform.position = new Vector3(fx, 0, fz);

        return true;
    }

    /// <summary>
    /// Moves the camera, then scales its local offset by (local y − excess) / local y to bring the
    /// height back within [minPosY, maxPosY]. Example: with local and world y both 12 and maxPosY
    /// 10, the excess is 2 and the offset shrinks by 10/12, bringing y to 10 along the same
    /// direction. In range, the factor is 1.
    /// </summary>
    private bool moveMainCamera(Vector3 wPos, Space space)
    {
        Vector3 saveCamPos = camT.position;

        camT.Translate(wPos, space);

        float DValue = 0f;
        if (camT.position.y < minPosY)
        {
            DValue = camT.position.y - minPosY;
        }
        else if (camT.position.y > maxPosY)
        {
            DValue = camT.position.y - maxPosY;
        }
        else
        {
            DValue = 0f;
        }

        Vector3 localCamPos = camT.localPosition;
        DValue = (localCamPos.y - DValue) / localCamPos.y;
        localCamPos = localCamPos * DValue;
        camT.localPosition = localCamPos;

        return true;
    }

    /// <summary>
    /// Returns the main camera while it is enabled; otherwise the action camera, enabled or not.
    /// Returns null before any instance exists.
    /// </summary>
    public static Camera GetActiveCamera()
    {

        if (null == instance)
        {
            return null;
        }
        if (true == instance.mainCam.enabled)
        {
            return instance.mainCam;
        }
        else
        {
            return instance.actionCam;
        }
    }

    /// <summary>
    /// Draws the X/Z clamp rectangle at the pivot's height. It adds a red cross at debugFocusPos
    /// only when an instance exists.
    /// </summary>
    void OnDrawGizmos()
    {
        if (true == showGizmo)
        {
            Vector3 pos0 = new Vector3(minPosX, this.transform.position.y, maxPosZ);
            Vector3 pos1 = new Vector3(maxPosX, this.transform.position.y, maxPosZ);
            Vector3 pos2 = new Vector3(maxPosX, this.transform.position.y, minPosZ);
            Vector3 pos3 = new Vector3(minPosX, this.transform.position.y, minPosZ);
            Gizmos.color = Color.green;
            Gizmos.DrawLine(pos0, pos1);
            Gizmos.DrawLine(pos1, pos2);
            Gizmos.DrawLine(pos2, pos3);
            Gizmos.DrawLine(pos3, pos0);

            if (CameraControl.instance)
            {
                DebugDraw.Cross(debugFocusPos, Color.red, 5f);
            }
        }
    }

    /// <summary>
    /// Keeps the trigger box on whichever camera is enabled, main first. It re-places the box 2
    /// units ahead at 4 x 4 x 8 only when the parent changes; with neither camera enabled the box
    /// stays put.
    /// </summary>
    void UpdateCameraBox()
    {
        if (mainCam.enabled)
        {
            if (CameraBox.transform.parent != mainCam.transform)
            {
                CameraBox.transform.parent = mainCam.transform;
                CameraBox.transform.localRotation = Quaternion.identity;
                CameraBox.transform.localPosition = Vector3.zero + new Vector3(0, 0, 2);
                CameraBox.transform.localScale = new Vector3(4, 4, 8);
            }
        }
        else if (actionCam.enabled)
        {
            if (CameraBox.transform.parent != actionCam.transform)
            {
                CameraBox.transform.parent = actionCam.transform;
                CameraBox.transform.localRotation = Quaternion.identity;
                CameraBox.transform.localPosition = Vector3.zero + new Vector3(0, 0, 2);
                CameraBox.transform.localScale = new Vector3(4, 4, 8);
            }
        }
    }

    /// <summary>
    /// Builds an invisible trigger box in front of the camera with an AutoTransparent component.
    /// Unity reports trigger contacts only when one side has a Rigidbody; gravity is off so the box
    /// doesn't fall.
    /// </summary>
    void CreateCameraBox(GameObject mainCam)
    {
        CameraBox = GameObject.CreatePrimitive(PrimitiveType.Cube);
        CameraBox.transform.parent = mainCam.transform;
        CameraBox.transform.localRotation = Quaternion.identity;
        CameraBox.transform.localPosition = Vector3.zero + new Vector3(0, 0, 2);
        CameraBox.transform.localScale = new Vector3(4, 4, 8);

        CameraBox.AddComponent<Rigidbody>();
        CameraBox.rigidbody.useGravity = false;
        CameraBox.AddComponent<AutoTransparent>();
        CameraBox.collider.isTrigger = true;
        CameraBox.renderer.enabled = false;
    }

    /// <summary>
    /// Casts straight down from one unit above the last AutoMoveCam target. It returns the first
    /// Tile in the hit array, or null.
    /// </summary>
    public Tile GetHoverTile()
    {
        RaycastHit[] results = Physics.RaycastAll(saveAutoMoveTargetPos + Vector3.up, Vector3.down);
        if (null != results)
        {
            foreach (RaycastHit hit in results)
            {
                Tile tile = hit.collider.GetComponent<Tile>();
                if (null != tile)
                {
                    return tile;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Target is followed in LateUpdate; passing null stops the following.
    /// </summary>
    public void FollowTarget(GameObject target)
    {
        Target = target;
    }

    /// <summary>
    /// Shakes the enabled camera, mostly vertically, for 0.2 s. While a shake already runs on that
    /// camera, no new one starts, so shakes don't stack.
    /// </summary>
    public void shakeCamera()
    {
        Transform camera = null;
        if (mainCam.enabled)
            camera = mainCam.transform;
        else
            camera = actionCamT;

        if (iTween.Count(camera.gameObject, "shake") == 0)
        {
            Vector3 vec = new Vector3(0.1f, 1, 0.1f);

            iTween.ShakePosition(camera.gameObject, vec, 0.2f);
        }
    }
}
