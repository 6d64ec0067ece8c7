/*
 * Places copies of KidRopePrefab along a RopeSim rope and animates them while the rope's end is
 * connected to a Generator. Each copy is skinned to three consecutive bones. Start destroys any
 * earlier copies and rebuilds them, and Update calls it again whenever the copy count no longer
 * fits the bone count. When connected, Update drives a travelling sine wave through the copies'
 * blend shape and the bones' scale and raises the rope's noise to 0.2; otherwise noise is 0.08.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(RopeSim))]
public class RopeKidRenderer : MonoBehaviour
{
    public GameObject KidRopePrefab;
    RopeSim ropesim;
    List<GameObject> kids = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        ropesim = GetComponent<RopeSim>();
        if (!ropesim.sane)
        {
            return;
        }

        foreach (var item in kids)
        {
            Destroy(item);
        }
        kids.Clear();

        // i steps over odd bones, and each copy covers bones i-1, i and i+1. With 7 bones, i is 1,
        // 3 and 5, giving copies over bones 0-2, 2-4 and 4-6. With 6 bones, i is 1 and 3, because
        // 5 < 5 fails.
        for (int i = 1; i < ropesim.bones.Count - 1; i += 2)
        {
            GameObject go = GameObject.Instantiate<GameObject>(KidRopePrefab);

            go.transform.SetParent(ropesim.bones[i-1]);

            go.transform.localPosition = Vector3.zero;
            go.transform.up = ropesim.bones[i - 1].up;
            
            kids.Add(go);
            SkinnedMeshRenderer smr = go.GetComponentInChildren<SkinnedMeshRenderer>(go);
            var bones = new List<Transform>();
            bones.Add(ropesim.bones[i-1]);
            bones.Add(ropesim.bones[i]);
            bones.Add(ropesim.bones[i+1]);
            smr.bones = bones.ToArray();
            smr.localBounds = new Bounds(Vector3.zero, new Vector3(5, 5, 5));
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The expected count is ceil((n-2)/2), which matches the loop in Start: 7 bones give
        // ceil(2.5) = 3 and 6 bones give ceil(2) = 2.
        if (kids.Count != Mathf.Ceil((ropesim.bones.Count-2) / 2f))
        {
            Start();
            return;
        }

        bool connected = false;
        // The connection check starts from the RopeAttachPoint on the rope's end and looks for any
        // connected object that has a Generator.
        foreach (var item in ropesim.end.GetComponent<RopeAttachPoint>().GetConnections())
        {
            if(item.GetComponent<Generator>() != null)
            {
                connected = true;
                break;
            }
        }

        if (connected)
        {
            for (int i = 0; i < kids.Count; i++)
            {
                SkinnedMeshRenderer smr = kids[i].GetComponentInChildren<SkinnedMeshRenderer>();
                // Offsetting the phase by i per copy makes the wave travel along the rope. The
                // weight swings between -100 and 100.
                smr.SetBlendShapeWeight(0, Mathf.Sin(-Time.time * 5f + i) * 100f);
            }

            for (int i = 0; i < ropesim.bones.Count; i++)
            {
                // sin is in [-1, 1], so adding 1 and multiplying by 0.2 gives [0, 0.4], and the
                // scale swings between 1 and 1.4. Consecutive bones are a third of a radian apart
                // in phase.
                float j = 1 + (Mathf.Sin(-Time.time * 5f + i / 3f) + 1) * 0.2f;
                ropesim.bones[i].localScale = new Vector3(j, j, j);
            }
            ropesim.noise = 0.2f;
        }
        else
        {
            ropesim.noise = 0.08f;
        }
    }
}
