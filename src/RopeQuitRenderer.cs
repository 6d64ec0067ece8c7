/*
 * Attaches one instance of QuitModel to a rope simulated by RopeSim that has exactly four bones,
 * and skins the model's mesh to those bones. Start returns early while the rope is not sane or has
 * a different bone count. Update calls Start every frame until the model has been created, then
 * does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(RopeSim))]
public class RopeQuitRenderer : MonoBehaviour
{
    public GameObject QuitModel;
    RopeSim ropesim;
    bool generated = false;

    // Start is called before the first frame update
    void Start()
    {
        ropesim = GetComponent<RopeSim>();
        if(!ropesim.sane)
        {
            return;
        }

        Debug.Log(ropesim.bones.Count);
        if (ropesim.bones.Count != 4)
        {
            return;
        }

        GameObject go = GameObject.Instantiate<GameObject>(QuitModel);

        // The model is parented to the first bone at zero offset and takes that bone's up axis, so
        // it follows the rope's start.
        go.transform.SetParent(ropesim.bones[0]);
        go.transform.localPosition = Vector3.zero;
        go.transform.up = ropesim.bones[0].up;
        
        SkinnedMeshRenderer smr = go.GetComponentInChildren<SkinnedMeshRenderer>();
        var bones = new List<Transform>();
        bones.Add(ropesim.bones[0]);
        bones.Add(ropesim.bones[1]);
        bones.Add(ropesim.bones[2]);
        bones.Add(ropesim.bones[3]);
        // These transforms replace the model's bone list by index, so the model's weights must
        // refer to indices 0 to 3 in rope order.
        smr.bones = bones.ToArray();
        // Wide fixed bounds of 100 units keep the renderer from being culled as the rope moves.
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
