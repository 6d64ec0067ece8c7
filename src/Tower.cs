/*
 * Lights up while any connected Generator has more than 2 power, draining 2 from each such
 * generator every frame.
 */
using UnityEngine;

[RequireComponent(typeof(RopeAttachPoint))]
public class Tower : MonoBehaviour
{
    public float power;
    public Light light;

    RopeAttachPoint me;

	// Use this for initialization
	void Start () {
        me = GetComponent<RopeAttachPoint>();
    }
	
	// Update is called once per frame
	void Update () {
        light.enabled = false;
        var connections = me.GetConnections();
        foreach (var r in connections)
        {
            Generator g = r.GetComponent<Generator>();
            // A generator at 2 or below is skipped, so this drain never takes power to 0 or below.
            if (g != null && g.power > 2)
            {
                g.power -= 2;
                light.enabled = true;
            }
        }
    }
}
