using UnityEngine;
using UnityEngine.AI;

public class MoveTo : MonoBehaviour {

    /// <summary>
    /// Where to move
    /// </summary>
	public Transform destination;

    /// <summary>
    /// Start is called on the frame when a script is enabled just before
    /// any of the Update methods is called the first time.
    /// </summary>
	void Start () {
        // Get the NavMeshAgent component
        NavMeshAgent agent = GetComponent<NavMeshAgent>();
        // Tell it to move to destination
        agent.destination = destination.position;
	}
	
	// Update is called once per frame
	void Update () {

	}
}
