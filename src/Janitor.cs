/*
 * Drives a NavMeshAgent janitor through a state machine. Clicked stunned kids are queued, and the
 * agent walks to each in order, spends one second grabbing it, and destroys it before returning to
 * LaundryRoom. On arrival home, the number carried times kidGatherAmount is added to
 * GameManager.instance.HarvestedKids. Every state polls CheckMouse, so kids can be queued at any
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

public class Janitor : MonoBehaviour {

	public Transform LaundryRoom;
	public MeshRenderer trashLegs;
	public GameObject kidDecal;
	int kidCount;
	NavMeshAgent agent;
	JanitorState state;
	Animator anim;
	public LayerMask kidMask;
	float AnimTimer;
	Queue<KidController> kidQueue;
	[Header ("Sounds")]
	public AudioClip PickupKid;

	enum JanitorState {
		Available,
		InPursuit, // Moving towards kid
		ReturningHome, // Moving towards laundry
		GrabbingKid // Kid has been reached, start scooping
	}

	public int kidGatherAmount = 10; // Amount of money per harvested kid

	// Use this for initialization
	void Start () {
		kidQueue = new Queue<KidController>();
		agent = GetComponent<NavMeshAgent> ();
		anim = GetComponent<Animator> ();
		AnimTimer = 0f;
		// Return home
		if (transform.position != LaundryRoom.position) {
			// When the janitor starts exactly on LaundryRoom, this is skipped and state keeps its
			// default value, Available.
			agent.destination = LaundryRoom.position;
			state = JanitorState.ReturningHome;
		}
	}
	
	// Update is called once per frame
	void Update () {
		anim.SetFloat ("Speed", agent.velocity.magnitude);
		// The legs mesh shows while at least one kid is being carried.
		trashLegs.enabled = kidCount > 0;
		switch (state) {
		case JanitorState.Available:
			CheckMouse ();
			if (kidQueue.Count != 0) {
				// The destination is taken once from the kid's current position and is not
				// refreshed during InPursuit.
				agent.destination = kidQueue.Peek ().transform.position;
				state = JanitorState.InPursuit;
			}
				// Idle occurs by doing nothing
			break;
		case JanitorState.InPursuit:
			CheckMouse ();
			// Check if kid was reached
			if (Vector3.Distance (this.transform.position, agent.destination) < 3f) {
				// Arrival means being within 3 units of the destination. The agent halts while the
				// grab animation and the one-second timer run.
				agent.isStopped = true;
				state = JanitorState.GrabbingKid;
				AudioSource.PlayClipAtPoint (PickupKid, this.transform.position);
				anim.SetTrigger("GrabKid");
				AnimTimer = 0f;
			}
			break;
		case JanitorState.ReturningHome:
			CheckMouse ();
			// Kids queued on the way home take priority, and the carried count is kept until the
			// janitor finally gets home.
			if (kidQueue.Count != 0) {
				agent.destination = kidQueue.Peek ().transform.position;
				state = JanitorState.InPursuit;
			} else {
				// Check if it has reached home
				if (Vector3.Distance (this.transform.position, LaundryRoom.position) < 3f) {
					// For example, 3 carried kids with kidGatherAmount 10 adds 30 to
					// HarvestedKids, and then the count resets.
					state = JanitorState.Available;
					agent.isStopped = true;
					// Count kid goodies
					GameManager.instance.HarvestedKids += (kidGatherAmount * kidCount);
					kidCount = 0;
				}
				break;
			}

			break;
		case JanitorState.GrabbingKid:
			CheckMouse ();
			AnimTimer += Time.deltaTime;
			// After one second the front kid is counted and destroyed. The next queued kid, or
			// home, then becomes the target.
			if (AnimTimer >= 1f) {
				kidCount++;
				// Dequeue removes the same kid that Peek gave for the pursuit, so the kid
				// destroyed is the one walked to.
				Destroy (kidQueue.Dequeue ().gameObject);
				if (kidQueue.Count != 0) {
					agent.destination = kidQueue.Peek ().transform.position;
					state = JanitorState.InPursuit;
				} else {
					agent.destination = LaundryRoom.position;
					state = JanitorState.ReturningHome;
				}
				agent.isStopped = false;
			}
			break;
		}
	}

	void CheckMouse () {
		if (Input.GetMouseButtonDown (0) ) {
			RaycastHit h;
			Ray r = Camera.main.ScreenPointToRay (Input.mousePosition);
			// The ray reaches up to 1000 units, hits only kidMask layers and ignores trigger
			// colliders.
			if (Physics.Raycast (r, out h, 1000f, kidMask, QueryTriggerInteraction.Ignore)) {
				if (h.collider.CompareTag ("kid")) {
					KidController k = h.collider.GetComponent<KidController> ();
					// Only stunned kids not already queued are accepted, so clicking one twice
					// queues it once. The kid then gets a StunTimeBeforeDeath of 100 and a decal
					// parented to it.
					if (k.state == KidController.KidState.Stunned && !kidQueue.Contains(k)) {
						k.StunTimeBeforeDeath = 100f;
						kidQueue.Enqueue (k);
						Instantiate (kidDecal, k.transform.position + Vector3.down, k.transform.rotation, k.transform);
						// Only Available needs an immediate start. The other states read the queue
						// at their next transition, and the agent was stopped on arriving home.
						if (state == JanitorState.Available) {
							agent.destination = k.transform.position;
							agent.isStopped = false;
							state = JanitorState.InPursuit;
						}
					}
				}
			}
		}
	}
}
