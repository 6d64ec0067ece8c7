/*
 * Lets the player lay rope between attach points with the mouse at no cost. Each frame the cursor
 * is raycast onto placeable ground, snapped to the first port attach point within connectRadius,
 * and raised by ropeOffset. A left click on a port starts a chain whose last segment's end follows
 * the cursor. Later left clicks either join it to a different attach point and finish, or start a
 * new segment linked to the previous one. A right click cancels the chain, or, when idle, deletes
 * the clicked rope.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnRopeOnClickNoResources : MonoBehaviour
{
    public GameObject ropePrefab;
    public Vector3 ropeOffset = new Vector3(0f, 2f, 0f);

    public GameObject placerGizmo;
    public LayerMask placableGround;

    bool placing = false;
    RopeSim currentRope;
    /// <summary>
    /// Every segment made since the chain began, so a cancel can destroy the whole chain.
    /// </summary>
    List<GameObject> fullRope;
    GameObject gizmo;
    RopeAttachPoint currentConnection;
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
            // Includes triggers so rope colliders can be hit; the hit's parent is destroyed when a
            // RopeSim is among its children.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000f, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Collide))
            {
                if (hit.collider.gameObject.transform.parent != null && hit.collider.gameObject.transform.parent.GetComponentInChildren<RopeSim>() != null)
                {
                    Destroy(hit.collider.gameObject.transform.parent.gameObject);
                }
            }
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
                // This loop does not skip the starting port, so the first port the overlap returns
                // wins, whichever it is.
                if (potential != null && potential.port)
                {
                    // Subtracting ropeOffset cancels the addition below, so a port at (0,2,0)
                    // gives (0,0,0), then (0,2,0) again.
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
            start = connection;
            fullRope.Clear();
            placing = true;
            fullRope.Add(Instantiate(ropePrefab, Vector3.zero, Quaternion.identity));
            currentRope = fullRope[fullRope.Count - 1].GetComponentInChildren<RopeSim>();
            currentRope.start.position = hitInfo.point;
            // The end begins 1.5 units above the start and follows the cursor from the next frame
            // on.
            currentRope.end.position = hitInfo.point + new Vector3(0, 1.5f, 0);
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
                foreach (GameObject r in fullRope)
                {
                    Destroy(r);
                }
                Destroy(currentRope);
                placing = false;
                fullRope.Clear();
            }
            else
            {
                currentRope.end.position = hitInfo.point;
                
                //Stop
                if (Input.GetMouseButtonDown(0))
                {
                    // Clicking the starting port itself does nothing and leaves the chain open.
                    if (connection == null || start.gameObject != connection.gameObject)
                    {
                        // Joining a different attach point links both directions and ends
                        // placement.
                        if (connection != null && start.gameObject != connection.gameObject)
                        {
                            connection.prev.Add(currentRope.end.GetComponent<RopeAttachPoint>());
                            currentRope.end.GetComponent<RopeAttachPoint>().next.Add(connection);
                            placing = false;
                            fullRope.Clear();
                        }
                        else
                        {
                            // On open ground the current segment stays, and a new one starts at
                            // the click point, linked end to start with the last.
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
