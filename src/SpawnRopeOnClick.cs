/*
 * Lets the player lay rope between attach points with the mouse, charging each segment's length
 * against GameManager's harvested kids. Each frame the cursor is raycast onto placeable ground,
 * snapped to the first port attach point within connectRadius, and raised by ropeOffset. A left
 * click on a port starts a chain whose last segment's end follows the cursor. Later left clicks
 * either join the chain to another attach point and finish, or pay for the segment and start a new
 * one linked end to start. A right click cancels placement, or, when idle, deletes the clicked
 * rope.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnRopeOnClick : MonoBehaviour
{
    public GameObject ropePrefab;
    public Vector3 ropeOffset = new Vector3(0f, 2f, 0f);

    public GameObject placerGizmo;
    public LayerMask placableGround;

    /// <summary>
    /// True from the first click on a port until the chain is finished or cancelled; it selects
    /// which branch of Update runs.
    /// </summary>
    bool placing = false;
    RopeSim currentRope;
    /// <summary>
    /// Root objects of every segment made since placement began, so a cancel can destroy the whole
    /// chain.
    /// </summary>
    List<GameObject> fullRope;
    GameObject gizmo;
    RopeAttachPoint currentConnection;
    /// <summary>
    /// The port the chain began from; the snapping loop skips it, and clicking it again while
    /// placing does nothing.
    /// </summary>
    RopeAttachPoint start = null;
    public float connectRadius = 5f;
    // Use this for initialization
    void Start()
    {
        fullRope = new List<GameObject>();
        gizmo = Instantiate(placerGizmo);
        gizmo.active = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!placing && Input.GetMouseButtonDown(1))
        {
            //Delete 
            RaycastHit hit;
            // Triggers are included here, unlike the ground ray below, so rope colliders can be
            // hit; a hit whose parent holds a RopeSim among its children has that parent
            // destroyed.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000f, 
                Physics.DefaultRaycastLayers, 
                QueryTriggerInteraction.Collide))
            {
                if (hit.collider.gameObject.transform.parent != null && hit.collider.gameObject.transform.parent.GetComponentInChildren<RopeSim>() != null)
                {
                    Destroy(hit.collider.gameObject.transform.parent.gameObject);
                }
            }
            // An idle right click ends the frame here, so no snapping or gizmo update happens on
            // that frame.
            return;
        }


        RopeAttachPoint connection = null;
        RaycastHit hitInfo;
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo, 1000f, placableGround, QueryTriggerInteraction.Ignore))
        {
            return;
        }
        else
        {
            //Snap my position to where we found the nearest rope!
            connection = null;
            var cols = Physics.OverlapSphere(hitInfo.point, connectRadius, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore);
            foreach (var col in cols)
            {
                RopeAttachPoint potential = col.gameObject.GetComponent<RopeAttachPoint>();
                if (potential != null && potential.port)
                {
                    if (potential == start) continue;
                    // Subtracting ropeOffset cancels the addition below, so a snapped point lands
                    // exactly on the port, e.g. a port at (0,2,0) gives (0,0,0), then (0,2,0)
                    // again.
                    hitInfo.point = potential.transform.position - ropeOffset;
                    connection = potential;
                    break;
                }
            }
        }
        hitInfo.point += ropeOffset;

        if (!placing && Input.GetMouseButtonDown(0))
        {
            //Start placing
            if (!connection) return;
            // Only a click that snapped to a port can start a chain.
            start = connection;
            fullRope.Clear();
            placing = true;
            fullRope.Add(Instantiate(ropePrefab, Vector3.zero, Quaternion.identity));
            currentRope = fullRope[fullRope.Count - 1].GetComponentInChildren<RopeSim>();
            currentRope.start.position = hitInfo.point;
            // The end starts 1.5 units above the start until the cursor moves it on a later frame.
            currentRope.end.position = hitInfo.point + new Vector3(0, 1.5f, 0);
            // Links are made in both directions between the port and the new segment's start.
            connection.next.Add(currentRope.start.GetComponent<RopeAttachPoint>());
            currentRope.start.GetComponent<RopeAttachPoint>().prev.Add(connection);
            currentRope.Regenerate();
            return;
        }
        else if (placing)
        {
            //Show Gizmo
            gizmo.active = true;
            gizmo.transform.position = hitInfo.point;
        }
        else
        {
            //Hide Gizmo
            gizmo.active = false;
        }

        if (placing)
        {
            currentRope.UpdateLength();
            //Handle stopping or canceling 
            if (Input.GetMouseButtonDown(1))
            {
                foreach(GameObject r in fullRope)
                {
                    Destroy(r);
                }
                Destroy(currentRope);
                placing = false;
                fullRope.Clear();
                GameManager.instance.HarvestedKidsOverride = null;
                start = null;
            }
            else
            {
                float dis = Vector3.Distance(currentRope.start.position, (hitInfo.point));
                // Shows the cost as a rounded distance, e.g. a 7.6-unit segment reads "(-8) Kids".
                GameManager.instance.HarvestedKidsOverride = "(-" + Mathf.RoundToInt(dis) + ") Kids";
                // The end follows the cursor only while the distance is below HarvestedKids;
                // otherwise the frame ends here, so a finishing click is ignored too.
                if (dis < (GameManager.instance.HarvestedKids))
                {
                    currentRope.end.position = hitInfo.point;
                } else
                {
                    return; //CANT INVEST, NOT ENOUGH MONEY
                }

                //Stop
                if (Input.GetMouseButtonDown(0))
                {
                    if (connection == null || start.gameObject != connection.gameObject)
                    {
                        // The charge is the unrounded distance, e.g. 7.6 kids for a 7.6-unit
                        // segment.
                        GameManager.instance.HarvestedKids -= dis;
                        if (connection != null && start.gameObject != connection.gameObject)
                        {
                            connection.prev.Add(currentRope.end.GetComponent<RopeAttachPoint>());
                            currentRope.end.GetComponent<RopeAttachPoint>().next.Add(connection);
                            currentRope.gameObject.AddComponent<Destructible>();
                            placing = false;
                            fullRope.Clear();
                            GameManager.instance.HarvestedKidsOverride = null;
                            start = null;
                        }
                        else
                        {
                            // On open ground the paid segment is kept and a new one starts at the
                            // click point, linked end to start with the previous one; fullRope
                            // keeps growing, so a later cancel removes every segment of the chain.
                            currentRope.gameObject.AddComponent<Destructible>();
                            RopeSim lastRope = currentRope;
                            //Make new rope to continue on
                            fullRope.Add(Instantiate(ropePrefab, Vector3.zero, Quaternion.identity));
                            currentRope = fullRope[fullRope.Count - 1].GetComponentInChildren<RopeSim>();
                            currentRope.start.position = hitInfo.point;
                            currentRope.end.position = hitInfo.point + new Vector3(0, 1.5f, 0);
                            currentRope.start.GetComponent<RopeAttachPoint>().prev.Add(lastRope.end.GetComponent<RopeAttachPoint>());
                            currentRope.Regenerate();

                            lastRope.end.GetComponent<RopeAttachPoint>().next.Add(currentRope.start.GetComponent<RopeAttachPoint>());
                        }
                    }
                }
            }
        }
    }
}
