/*
 * Moves and rotates a camera rig from keyboard axes, scroll-wheel zoom and the mouse resting at
 * the screen edge. The zoom level sets the main camera's local z distance and scales move and
 * rotate speeds between their min and max values. Update rebuilds the edge rectangle when the
 * screen size changes, and LateUpdate applies all input each frame.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
  [Header("General Settings")]
  public bool rotateDir;
  public bool zoomDir;
  public int edgeDist;

  [Header("Zooming Settings")]
  public float minZoom;
  public float maxZoom;

  public float minMoveSpeed;
  public float maxMoveSpeed;

  public float minRotateSpeed;
  public float maxRotateSpeed;

  public float minDist;
  public float maxDist;

  GameObject cam;
  Rect screenBounds;
  Rect curRes;

  [SerializeField]
  float curZoom;
  /// <summary>
  /// This is a fraction of maxZoom, not of the min-to-max range. For example, curZoom 5 with
  /// maxZoom 20 gives 0.25, and at minZoom the result is minZoom/maxZoom rather than 0.
  /// </summary>
  float zoomPercent { get { return Mathf.Clamp01(curZoom / maxZoom); } }

  public void Start() {
    CalculateScreenBounds();
    // Starting fully zoomed out makes zoomPercent 1, so the camera uses maxDist and the top
    // speeds.
    curZoom = maxZoom;
    cam = Camera.main.gameObject;
  }

  public void Update() {
    Rect newRes = new Rect(0, 0, Screen.width, Screen.height);
    if (curRes.width != newRes.width ||
        curRes.height != newRes.height) {
      CalculateScreenBounds();
    }
  }

  public void LateUpdate() {
    // Calculate Zoom
    float deltaZ = Input.mouseScrollDelta.y;

    if (zoomDir)
      deltaZ *= -1;

    curZoom = Mathf.Clamp(curZoom + deltaZ, minZoom, maxZoom);

    // Adjust Position
    Vector3 pos = cam.transform.localPosition;
    pos.z = Mathf.Lerp(minDist, maxDist, zoomPercent);
    cam.transform.localPosition = pos;

    // Calculate Move
    Vector2 hv = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));// Find input for natural WASD movement
    float rot = Input.GetAxis("Rotation");

    // ...rotation...
    Vector3 rotDir = Vector3.zero;
    rotDir.y = rot;
    
    if (rotateDir)
      rotDir *= -1;

    // ...and movement.
    Vector3 moveDir = Vector3.zero;
    moveDir.x = hv.x;
    moveDir.z = hv.y;

    // Adjust for Mouse
    Vector2 mousePos = Input.mousePosition;
    // While the mouse is inside the rectangle inset edgeDist pixels from each side, keyboard
    // movement is kept. Outside it, a non-zero edge direction replaces keyboard movement entirely.
    if (!screenBounds.Contains(mousePos)) {
      Vector3 mouseDir = EdgeMoveDir(mousePos);
      if (mouseDir != Vector3.zero) {
        moveDir = mouseDir;
      }
    }

    // ...Make sure we aren't just moving fast diagonally...
    if (moveDir.magnitude > 0.0f)
      moveDir.Normalize();

    // Cap Speeds
    float moveSpeed = Mathf.Lerp(minMoveSpeed, maxMoveSpeed, zoomPercent);
    float rotSpeed = Mathf.Lerp(minRotateSpeed, maxRotateSpeed, zoomPercent);

    // Translate works in the rig's own space by default, so movement follows its rotation about Y.
    transform.Translate(moveDir * Time.deltaTime * moveSpeed);
    transform.Rotate(rotDir * Time.deltaTime * rotSpeed);
  }

  void CalculateScreenBounds() {
    // curRes records the size that Update compares against, so the bounds are recomputed only when
    // width or height changes.
    curRes = new Rect(0, 0, Screen.width, Screen.height);
    screenBounds.xMin = edgeDist;
    screenBounds.yMin = edgeDist;
    screenBounds.xMax = Screen.width - edgeDist;
    screenBounds.yMax = Screen.height - edgeDist;
  }

  /// <summary>
  /// Opposite edges cancel each other, and corners add two directions. For example, top-right gives
  /// (1,0,1), which LateUpdate then normalises.
  /// </summary>
  Vector3 EdgeMoveDir(Vector2 mousePos) {
    Vector3 move = Vector3.zero;

    if (mousePos.y >= screenBounds.yMax)
      move += Vector3.forward;
    if (mousePos.y <= screenBounds.yMin)
      move += -Vector3.forward;
    if (mousePos.x <= screenBounds.xMin)
      move += -Vector3.right;
    if (mousePos.x >= screenBounds.xMax)
      move += Vector3.right;

    return move;
  }
}
