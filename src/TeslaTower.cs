/*
 * Zaps kids that enter its trigger while a connected generator has power. Trigger events keep a
 * queue of kid-tagged objects in arrival order. Each frame Update looks through the attach point's
 * connections for a Generator with positive power, toggling light and particles, and once the
 * cooldown has passed attacks the front of the queue. Attack draws a line from the fire point to
 * the kid, spawns effects, plays a sound, stuns the kid, reports the kill to GameManager and
 * dequeues it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class TeslaTower : MonoBehaviour
{
    public float Cooldown;
    public GameObject linePrefab;
    public Light light;
    private bool powered;
    RopeAttachPoint me;
    LinkedList<GameObject> kidQueue;
    float cdTimer;
    public Transform firePoint;

    public GameObject decal;
    public GameObject lightning;
    public GameObject ZAP;
    public ParticleSystem particles;

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.CompareTag("kid"))
            kidQueue.AddLast(other.gameObject);
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.transform.CompareTag("kid"))
            kidQueue.Remove(other.gameObject);
    }



    void Update()
    {
        // Reset every frame; only a powered generator found below turns power and light back on.
        powered = false;
        light.enabled = false;
        var connections = me.GetConnections();
        foreach (var r in connections)
        {
            Generator g = r.GetComponent<Generator>();
            if(g != null && g.power > 0)
            {
                g.power = g.power;
                light.enabled = true;
                powered = true;
                // The powered-up sound plays only when stopped particles start, not every frame.
                if (particles.isStopped)
                {
                    particles.Play(true);
                    if (poweredUp != null)
                        AudioSource.PlayClipAtPoint(poweredUp, this.transform.position);

                }
                break;
            }
        }

        if(!powered && particles.isPlaying)
        {
            particles.Stop(true);
        }

        // The timer stops counting at Cooldown, so a powered tower fires as soon as a target
        // arrives.
        if (cdTimer >= Cooldown)
        {
            if (kidQueue.Count != 0 && powered)
            {
                // Destroyed kids compare equal to null; they and stunned kids are dropped one per
                // frame without resetting the cooldown.
                if (kidQueue.First.Value == null) kidQueue.RemoveFirst();
                else if (kidQueue.First.Value.GetComponent<KidController>().state == KidController.KidState.Stunned)
                {
                    kidQueue.RemoveFirst(); //This kid already stunned by another tower
                }
                else
                {
                    Attack();
                    cdTimer = 0f;
                }
            }
        }
        else cdTimer += Time.deltaTime;

    }

    // Use this for initialization
    public void Start()
    {
        kidQueue = new LinkedList<GameObject>();
        cdTimer = 0.0f;
        me = GetComponent<RopeAttachPoint>();
    }

    [Header("Sounds")]
    public AudioClip attackSound;
    public AudioClip poweredUp;

    public void Attack()
    {
        GameObject entry = kidQueue.First.Value;
        LineRenderer line = Instantiate(linePrefab).GetComponent<LineRenderer>();
        // Both points are converted into the line instance's local space before being set as its
        // two positions.
        Vector3 start = line.transform.InverseTransformPoint(firePoint.position);
        Vector3 end = line.transform.InverseTransformPoint(entry.transform.position);

        GameObject force = Instantiate(ZAP, firePoint.position, Quaternion.identity);
        force.transform.up = -Vector3.Normalize(entry.transform.position - firePoint.transform.position);

        Instantiate(decal, entry.transform.position + Vector3.down, entry.transform.rotation);

        AudioSource aud = GetComponent<AudioSource>();
        aud.clip = attackSound;
        aud.Play();

        line.SetPosition(0, start);
        line.SetPosition(1, end);
        entry.SendMessage("Stun");
        GameManager.instance.KillKid();
        kidQueue.RemoveFirst();
    }


}
