using UnityEngine;

[AddComponentMenu("Rendering/AspectRatioEnforcer")]
public class AspectRatioEnforcer : MonoBehaviour
{
  public float _WantedAspectRatio = 16f / 9f;
  public bool LandscapeModeOnly = true;
  public static bool _LandscapeModeOnly = true;

  static float WantedAspectRatio;

  static Camera InfoCam, BackgroundCam;
  Vector2 SavedScreenSize = new Vector2(-1, -1);

  /// <summary>
  /// On Ouya this component removes itself; OUYA.SetResolution fixes the output at 1920x1080
  /// instead.
  /// </summary>
  void Awake()
  {
    if (Platforms.Current == Platforms.Ouya)
    {
      Destroy(this);
      return;
    }

    _LandscapeModeOnly = LandscapeModeOnly;    // Wanted this property to be non-static so it could be visible in the inspector, but a lot of code in this class would have to be changed to use "this.", which would make it harder to merge changes in the future :(

    // Static, so the static getters below read the camera of the last enforcer that woke up.
    InfoCam = camera;
    WantedAspectRatio = _WantedAspectRatio;
    Update();
  }

  public void Update()
  {
    if (Screen.width == SavedScreenSize.x && Screen.height == SavedScreenSize.y) return;     // Only munge stuff if there are changes
    SavedScreenSize = new Vector2(Screen.width, Screen.height);

    // determine the game window's current aspect ratio
    float windowaspect = 0;

    // Portrait with LandscapeModeOnly uses the inverted ratio: 1080x1920 gives 1.78, not 0.56.
    if (Screen.orientation == ScreenOrientation.LandscapeRight || Screen.orientation == ScreenOrientation.LandscapeLeft)
      windowaspect = (float)Screen.width / (float)Screen.height;
    else if (Screen.height > Screen.width && _LandscapeModeOnly)
      windowaspect = (float)Screen.height / (float)Screen.width;
    else
      windowaspect = (float)Screen.width / (float)Screen.height;

    // Two decimals are kept: 16/9 = 1.777 becomes 1.77, while 16:10 gives 1.60 and is boxed.
    if ((int)(windowaspect*100)/100.0f == (int)(WantedAspectRatio*100)/100.0f)    // Using int cast to deal with round-off issues with exact float compare (sloppy overrun issue on 16:10, e.g.)
    {
      camera.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
      // The black bars are not needed when the ratio matches.
      if (BackgroundCam)
        Destroy(BackgroundCam.gameObject);
    }
    else
    {
      // Pillarbox example: a 2.0 window with a wanted 1.778 gives inset 0.111, so x = 0.056 and
      // width = 0.889. Letterbox at 1.6 gives inset 0.1, so y = 0.05 and height = 0.9.
      if (windowaspect > WantedAspectRatio)
      {
        // Screen is too wide
        // pillarbox
        float inset = 1.0f - WantedAspectRatio / windowaspect;
        camera.rect = new Rect(inset / 2.0f, 0.0f, 1.0f - inset, 1.0f);
      }
      else
      {
        // Screen is too tall
        // letterbox
        float inset = 1.0f - windowaspect / WantedAspectRatio;
        camera.rect = new Rect(0.0f, inset / 2.0f, 1.0f, 1.0f - inset);
      }

      if (!BackgroundCam)
      {
        // Depth int.MinValue draws first, and culling mask 0 renders no objects, so it only clears
        // to black behind the bars.
        BackgroundCam = new GameObject("BackgroundCam", typeof(Camera)).camera;
        BackgroundCam.depth = int.MinValue;
        BackgroundCam.clearFlags = CameraClearFlags.SolidColor;
        BackgroundCam.backgroundColor = Color.black;
        BackgroundCam.cullingMask = 0;
      }
    }
  }


  // ### POSITIONS AND MOUSE POSITIONS BETWEEN SCREEN SPACE AND GUI COORDINATES ###

  // Return actual screen height, accounting for our FOV adjustments
  static public int screenHeight { get { return (int)(Screen.height * InfoCam.rect.height); } }
  static public int screenWidth { get { return (int)(Screen.width * InfoCam.rect.width); } }
  static public int xOffset { get { return (int)(Screen.width * InfoCam.rect.x); } }
  static public int yOffset { get { return (int)(Screen.height * InfoCam.rect.y); } }
  static public Rect screenRect { get { return new Rect(InfoCam.rect.x * Screen.width, InfoCam.rect.y * Screen.height, InfoCam.rect.width * Screen.width, InfoCam.rect.height * Screen.height); } }

  // Return the mouse coordinates, taking our FOV adjustments into account
  // (useful when determining if a click event came from inside the 3D scene or totally outside of it)
  // Should deliver the same exact results at the regular Unity Input.mousePosition
  static public Vector3 mousePosition
  {
    get
    {
      var mousePos = Input.mousePosition;
      // Shifted by the viewport origin, so (0,0) is the bottom-left corner of the camera rect.
      mousePos.y -= (int)(InfoCam.rect.y * Screen.height);
      mousePos.x -= (int)(InfoCam.rect.x * Screen.width);
      return mousePos;
    }
  }

  // Return the Event.current.mousePosition, taking our FOV adjustments into account.
  // Necessary to fix the "off by X" (usually X=4) problem experienced in GUI calls
  static public Vector2 guiMousePosition
  {
    get
        {
            var mousePos = Event.current.mousePosition;
      // Clamped into the camera rect but not offset, unlike mousePosition.
      mousePos.y = Mathf.Clamp(mousePos.y, InfoCam.rect.y * Screen.height, InfoCam.rect.y * Screen.height + InfoCam.rect.height * Screen.height);
      mousePos.x = Mathf.Clamp(mousePos.x, InfoCam.rect.x * Screen.width, InfoCam.rect.x * Screen.width + InfoCam.rect.width * Screen.width);
      return mousePos;
    }
  }
}
