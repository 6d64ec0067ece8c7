/*
 * Attaches one instance of QuitModel to a rope simulated by RopeSim that has exactly seven bones,
 * and skins the model's mesh to those bones. Start returns without doing anything while the rope
 * is not sane or has any other bone count. Update calls Start every frame until the model has been
 * created, then does nothing more.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(RopeSim))]
public class RopeCreditsRenderer : MonoBehaviour
{
    public GameObject QuitModel;
    RopeSim ropesim;

    bool generated = false;

    // Start is called before the first frame update
    void Start()
    {
        ropesim = GetComponent<RopeSim>();
        if (!ropesim.sane)
        {
            return;
        }

        Debug.Log(ropesim.bones.Count);
        if (ropesim.bones.Count != 7)
        {
            return;
        }

        GameObject go = GameObject.Instantiate<GameObject>(QuitModel);

        // The model is parented to the first bone at zero offset and aligned with that bone's up
        // axis, so it moves with the rope's start.
        go.transform.SetParent(ropesim.bones[0]);
        go.transform.localPosition = Vector3.zero;
        go.transform.up = ropesim.bones[0].up;

        SkinnedMeshRenderer smr = go.GetComponentInChildren<SkinnedMeshRenderer>();
        var bones = new List<Transform>();
        bones.Add(ropesim.bones[0]);
        bones.Add(ropesim.bones[1]);
        bones.Add(ropesim.bones[2]);
        bones.Add(ropesim.bones[3]);
        bones.Add(ropesim.bones[4]);
        bones.Add(ropesim.bones[5]);
        bones.Add(ropesim.bones[6]);
        // These transforms replace the model's bone list by index, so the model's bone weights
        // must refer to indices 0 to 6 in rope order.
        smr.bones = bones.ToArray();
        // Fixed 100-unit bounds keep the renderer from being culled as the bones move away from
        // the rest pose.
        smr.localBounds = new Bounds(Vector3.zero, new Vector3(100, 100, 100));

        generated = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!generated)
        {
            Start();
            return;
        }
    }
}
