using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Walks to destination, the tide pods, and loses the game there. A stunned kid stops and dies
/// after StunTimeBeforeDeath seconds.
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
public class KidController : MonoBehaviour
{
    public enum KidState
    {
        Walking,
        Stunned
    }

    public KidState state;
    public Transform destination;
    public float StunTimeBeforeDeath = 10f;
    public float tidePodsDistance = 2f;
    NavMeshAgent agent;
    float stunTimer;

    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    void Update()
    {
        if (state == KidState.Stunned)
        {
            // Read each frame, as the janitor raises it for a kid that he was sent for.
            stunTimer += Time.deltaTime;
            if (stunTimer >= StunTimeBeforeDeath)
            {
                Destroy(gameObject);
            }
            return;
        }

        agent.destination = destination.position;
        if (Vector3.Distance(transform.position, destination.position) < tidePodsDistance)
        {
            GameManager.instance.Lose();
        }
    }

    // Sent by TeslaTower.
    void Stun()
    {
        state = KidState.Stunned;
        agent.isStopped = true;
    }
}
