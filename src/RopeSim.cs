using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cable from start to end, laid out as a chain of bone transforms that hangs under gravity.
/// </summary>
public class RopeSim : MonoBehaviour
{
    public Transform start;
    public Transform end;
    public float boneDensity = 2f;
    public float noise = 0.08f;
    public List<Transform> bones = new List<Transform>();

    List<Vector3> positions = new List<Vector3>();
    List<Vector3> lastPositions = new List<Vector3>();
    float segmentLength;

    // A usable chain has one segment at least.
    public bool sane { get { return bones.Count > 1; } }

    // Use this for initialization
    void Start()
    {
        if (!sane)
        {
            Regenerate();
        }
    }

    /// <summary>
    /// Builds the chain anew from where start and end stand: (int)(length * boneDensity) segments,
    /// one bone more, along local y of this transform, which stands at start with its up towards
    /// end.
    /// </summary>
    public void Regenerate()
    {
        foreach (var bone in bones)
        {
            Destroy(bone.gameObject);
        }
        bones.Clear();
        positions.Clear();
        lastPositions.Clear();

        float length = Vector3.Distance(start.position, end.position);
        int segments = (int)(length * boneDensity);
        segmentLength = segments > 0 ? length / segments : 0f;
        transform.position = start.position;
        transform.up = end.position - start.position;

        for (int i = 0; i <= segments; i++)
        {
            Transform bone = new GameObject("Bone" + i).transform;
            bone.SetParent(transform, false);
            bone.localPosition = new Vector3(0f, i * segmentLength, 0f);
            bones.Add(bone);
            positions.Add(bone.position);
            lastPositions.Add(bone.position);
        }
    }

    /// <summary>
    /// Regenerates when the bone count for the current distance differs from the chain's.
    /// </summary>
    public void UpdateLength()
    {
        if ((int)(Vector3.Distance(start.position, end.position) * boneDensity) + 1 != bones.Count)
        {
            Regenerate();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!sane)
        {
            return;
        }

        // Verlet step under gravity, slightly damped; the ends stay on start and end.
        int last = bones.Count - 1;
        for (int i = 1; i < last; i++)
        {
            Vector3 pos = positions[i];
            positions[i] = pos + (pos - lastPositions[i]) * 0.98f + Vector3.down * 9.81f * Time.deltaTime * Time.deltaTime;
            lastPositions[i] = pos;
        }
        positions[0] = start.position;
        positions[last] = end.position;

        // Each segment is pulled back to its length from both neighbours.
        for (int iteration = 0; iteration < 10; iteration++)
        {
            for (int i = 0; i < last; i++)
            {
                Vector3 delta = positions[i + 1] - positions[i];
                float distance = delta.magnitude;
                if (distance <= 0f)
                {
                    continue;
                }
                Vector3 correction = delta * ((distance - segmentLength) / distance);
                if (i > 0 && i + 1 < last)
                {
                    correction *= 0.5f;
                }
                if (i > 0)
                {
                    positions[i] += correction;
                }
                if (i + 1 < last)
                {
                    positions[i + 1] -= correction;
                }
            }
        }

        // Interior bones jitter by up to noise around the chain; each bone points up to the next.
        for (int i = 0; i <= last; i++)
        {
            bones[i].position = positions[i];
            if (i > 0 && i < last)
            {
                bones[i].position += new Vector3(Random.Range(-noise, noise), Random.Range(-noise, noise), Random.Range(-noise, noise));
            }
            bones[i].up = i < last ? positions[i + 1] - positions[i] : positions[i] - positions[i - 1];
        }
    }

    void LateUpdate()
    {
        // Lets RopeMeshRenderer see a move of this transform for one frame.
        transform.hasChanged = false;
    }
}
