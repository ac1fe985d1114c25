/*
 * Owns the GUI, location and zoom cameras and their post effects, and keeps the location camera in
 * one of three states, checked in this order each Update: a timed zoom tween, following an
 * attached CameraAni, or resting at the screen-centred original view. Screen/world conversions go
 * through the GUI camera and serve callers such as the mouse cursor. Instance is set by OnEnable
 * and cleared by OnDisable. SceneLoaded resets the per-scene state: background clear mode, zoom,
 * camera position and effects.
 */
using UnityEngine;

public class SceneCamera : MonoBehaviour
{
    public Camera GUICamera;
	public Camera LocationCamera;
    public Camera ZoomCamera;
    public Sprite ZoomBackground;
    public SepiaToneEffect sepiaEffect;
    public NoiseAndGrain noiseEffect;
    public Blur blurEffect;
    protected AlphaFader ZoomBackgroundFader;

    private bool _sepia = false;
    public bool SepiaGrainsEnabled
    {
        get { return _sepia; }
        set
        {
            _sepia = value;
            sepiaEffect.enabled = value;
            // DEADLY SLOW ON MOBILE!
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Noise stays off on Android and iOS whatever the value, while sepia always
                // follows it.
                noiseEffect.enabled = false;
            }
            else
            {
                noiseEffect.enabled = value;
            }
        }
    }

    private bool _blur = false;
    public bool BlurEnabled
    {
        get { return _blur; }
        set
        {
            _blur = value;
            blurEffect.enabled = value;
        }
    }
    /// <summary>
    /// Converts screen point to world one
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void FromScreenSpace(ref float x, ref float y)
    {
        Vector3 pos = GUICamera.ScreenToWorldPoint(new Vector3(x, y, 0f));
        x = pos.x;
        y = pos.y;

    }
    /// <summary>
    /// Converts world point to screen point
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void ToScreenSpace(ref float x, ref float y)
    {
        Vector3 pos = GUICamera.WorldToScreenPoint(new Vector3(x, y, 0f));
        x = pos.x;
        y = pos.y;

    }

    public Vector3 ToScreenSpace(Vector3 vec)
    {
        return GUICamera.WorldToScreenPoint(vec);

    }
    /// <summary>
    /// Access to self
    /// </summary>
    public static SceneCamera Instance { get; private set; }

    /// <summary>
    /// Static so the setting can change while no instance exists; SceneLoaded applies it to
    /// ZoomCamera.
    /// </summary>
    protected static bool _zoomCam = false; // scene zoom not in zoomed state

    public static bool ZoomCameraEnabled
    {
        get { return _zoomCam; }
        set
        {
            // Assigning the current value does nothing, so the fade below starts only on a real
            // change to true.
            if (_zoomCam == value)
            {
                return;
            }
            _zoomCam = value;
            // Without an instance only the flag changes; ZoomCamera picks it up on the next
            // SceneLoaded, which resets blur to off rather than applying it.
            if (Instance != null)
            {
                Instance.ZoomCamera.enabled = value;
                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
                {
                    // on mobile no blur on the scene with 3D stuff!
                    if (Instance.hasBackground3DCamera)
                    {
                        Instance.BlurEnabled = false;
                    }
                    else
                    {
                        Instance.BlurEnabled = value;
                    }
                }
                else
                {
                    Instance.BlurEnabled = value;
                }
                if (value)
                {
                    Instance.ZoomBackgroundFader.SetFade(0.001f, 0.7f, 0.3f);
                }
            }
        }
    }

    void Start()
    {
        // An orthographic size of half the screen height shows ScreenHeight world units
        // vertically, e.g. a 768-pixel-high setting gives 384, with the rest position at half
        // width and half height.
        originalSize = IcarusProjectSettings.Instance.ScreenHeight / 2;
        originalY = IcarusProjectSettings.Instance.ScreenHeight / 2;	
        originalX = IcarusProjectSettings.Instance.ScreenWidth / 2;
        SceneLoaded();

        ZoomBackground.gameObject.layer = LayerMask.NameToLayer("ZoomLayer");
        ZoomBackgroundFader = ZoomBackground.gameObject.GetComponent<AlphaFader>();
    }

    /// <summary>
    /// Zooms the scene on this sprite, which can be any child ( not needed to be literally child of the scene)
    /// </summary>
    /// <param name="target"></param>
    [System.Obsolete]
    public void SceneZoomOn(Sprite target, float inTime = 0.2f)
    {
        if (target == null)
        {
            Debug.LogError("can't zoom on null target!");
            return;
        }
        Rect rect = target.ScreenRectangle;
        Vector2 center = rect.center;
        float halfWidth = IcarusProjectSettings.Instance.ScreenWidth * 0.5f;
        float halfHeight = IcarusProjectSettings.Instance.ScreenHeight * 0.5f;


        //original vertica; size
        float zoomOut = rect.height/2;
        // Relative zoom is half the target height over the original half height, e.g. a
        // 192-pixel-high target on a 768-pixel screen gives 96 / 384 = 0.25.
        zoomOut /= originalSize;//convert height to relative size


        // Each edge ratio is the centre's distance to that edge over half the screen, e.g.
        // center.x 100 with halfWidth 512 gives leftZoom about 0.195; the zoom is capped by the
        // smallest so the framed area stays on screen.
        float leftZoom = center.x / halfWidth;
        float rightZoom = (IcarusProjectSettings.Instance.ScreenWidth - center.x) / halfWidth;
        float downZoom = center.y / halfHeight;
        float upZoom = (IcarusProjectSettings.Instance.ScreenHeight - center.y) / halfHeight;

        if (zoomOut > leftZoom)// zoom is too tight
        {
            zoomOut = leftZoom;
        }
        if (zoomOut > rightZoom)// negative
        {
            zoomOut = rightZoom;
        }
        if (zoomOut > downZoom)
        {
            zoomOut = downZoom;
        }
        if (zoomOut > upZoom)
        {
            zoomOut = upZoom;
        }
        //cant zoom too tight
        zoomOut = Mathf.Clamp(zoomOut, 0.9f, 1f);
        // After the 0.9..1 clamp the centre is limited to half size plus or minus half size times
        // (1 - zoom), e.g. zoom 0.9 and halfWidth 512 keep zoomX in 460.8..563.2, so the view
        // never leaves the screen.
        zoomX = Mathf.Clamp(center.x, halfWidth - halfWidth * (1f - zoomOut), halfWidth + halfWidth * (1f - zoomOut));
        zoomY = Mathf.Clamp(center.y, halfHeight - halfHeight * (1f - zoomOut), halfHeight + halfHeight * (1f - zoomOut));
        zoomZoom = zoomOut;
        // The tween itself runs in Update, which feeds these targets to ZoomOn with a growing
        // ratio.
        this.doZoom = true;
        zoomTimer = 0f;
        this.zoomTotalTime = inTime;
    }

    protected CameraAni targetAni;

    public void AttachToAnimation(CameraAni anim)
    {
        targetAni = anim;
    }
    public void DetachFromAni()
    {
        targetAni = null;
        // Detaching puts the camera back at the original centre and size immediately.
        ReturnSceneCamera();
    }

    [System.Obsolete]
    public bool IsZooming
    {
        get { return doZoom; }
    }

    public static float SceneZoomRatio
    {
        // A ratio of 1 is the original view; 0.5 halves the orthographic size and so shows half
        // the height.
        set { Instance.LocationCamera.orthographicSize = value * (IcarusProjectSettings.Instance.ScreenHeight / 2); }
        get { return Instance.LocationCamera.orthographicSize / (IcarusProjectSettings.Instance.ScreenHeight / 2); }
    }

	protected bool doZoom = false;
	protected float zoomX = 0f;
	protected float zoomY = 0f;
	protected float zoomZoom = 1f;
	protected float zoomTimer = 0f;
	protected float zoomTotalTime = 0f;

    private void ZoomOn(float x, float y, float zoom, float ratio)
    {
        // Ratio 0 gives the full view at screen centre and ratio 1 the target zoom and point;
        // values between interpolate both linearly.
        zoom = Mathf.Lerp(1f, zoom, ratio);
        float halfWidth = IcarusProjectSettings.Instance.ScreenWidth * 0.5f;
        float halfHeight = IcarusProjectSettings.Instance.ScreenHeight * 0.5f;
        x = Mathf.Lerp(halfWidth, x, ratio);
        y = Mathf.Lerp(halfHeight, y, ratio);

        LocationCamera.orthographicSize = zoom * IcarusProjectSettings.Instance.ScreenHeight / 2f;
        LocationCamera.transform.position = new Vector3(x, y, LocationCamera.transform.position.z);
    }
	
	public bool hasBackground3DCamera = false;// if there is 3D background, we are sending it separatly
    public void SceneLoaded()
    {
        Background3D background = FindObjectOfType(typeof(Background3D)) as Background3D;
        if (background != null)
        {
            hasBackground3DCamera = true;
            // With a 3D background the location camera clears only depth, so the background drawn
            // before it stays visible; otherwise it clears to the skybox.
            LocationCamera.clearFlags = CameraClearFlags.Depth;
        }
        else
        {
            hasBackground3DCamera = false;
            LocationCamera.clearFlags = CameraClearFlags.Skybox;
        }
        // Loading a scene cancels any running zoom tween, re-applies the static zoom flag and
        // turns sepia and blur off.
        doZoom = false;

        ReturnSceneCamera();
        ZoomCamera.enabled = _zoomCam;
        SepiaGrainsEnabled = false;
        BlurEnabled = false;
    }
    private void ReturnSceneCamera()
    {
        LocationCamera.orthographicSize = originalSize;
        LocationCamera.transform.position = new Vector3(originalX, originalY, LocationCamera.transform.position.z);
    }

    public float originalSize;

    public float originalX;
    public float originalY;
    void Update()
    {
        if (doZoom)
        {
            zoomTimer += Time.deltaTime;
            // The timer is clamped, so the last frame lands exactly at ratio 1. A zero total time
            // gives ratio 1 on the first frame.
            if (zoomTimer > zoomTotalTime)
            {
                zoomTimer = zoomTotalTime;
                doZoom = false;
            }
            ZoomOn(zoomX, zoomY, zoomZoom, zoomTotalTime > 0f ? zoomTimer / zoomTotalTime : 1f);
            return;
        }

        // The animation drives position and scale relative to originalSize only when no zoom tween
        // is running; with neither, the camera stays where it was left.
        if (targetAni != null)
        {
            Vector3 position = targetAni.Position;
            LocationCamera.transform.position = new Vector3(position.x, position.y, LocationCamera.transform.position.z);
            LocationCamera.orthographicSize = originalSize * targetAni.Scale;
            return;
        }
    }



    void OnEnable()
    {
        // The most recently enabled instance becomes Instance, and OnDisable clears it only if it
        // is still this one, so disabling an older instance doesn't drop a newer one.
        Instance = this;
    }
    void OnDisable()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
