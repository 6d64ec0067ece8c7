/*
 * Makes a NavMeshAgent wander between randomly chosen waypoints. Start picks the first waypoint,
 * and Update picks a new one once the agent is within 5 units of its current destination. With an
 * empty waypoint list the object deactivates itself in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class RandomKidController : MonoBehaviour
{
    NavMeshAgent agent;

    public List<Transform> waypoints = new List<Transform>();

    public void Start()
    {
        if(waypoints.Count == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        agent = GetComponent<NavMeshAgent>();
        if (agent == null)
        {
            Debug.LogError("Failed to find required NavMeshAgent");
        }
        agent.destination = GetRandomWaypoint();
    }

    public void Update()
    {
        if(Vector3.Distance(agent.transform.position, agent.destination) <= 5f)
        {
            agent.destination = GetRandomWaypoint();
        }
    }

    private Vector3 GetRandomWaypoint()
    {
        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        // Count-1. The same waypoint can be picked twice in a row.
        return waypoints[Random.Range(0, waypoints.Count)].position;
    }
}
