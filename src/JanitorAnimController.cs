using UnityEngine;
using UnityEngine.AI;

public class JanitorAnimController : MonoBehaviour {
	NavMeshAgent agent;
	Animator anim;

	// Use this for initialization
	void Start () {
		agent = GetComponent<NavMeshAgent> ();
		anim = GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Feeds the agent's current speed into the animator's "Speed" parameter every frame.
		anim.SetFloat ("Speed", agent.velocity.magnitude);
	}
}
