/*
 * Builds a skinned rope mesh with a square cross-section for the RopeSim bone chain, in edit mode
 * as well as in play. Start lays the vertices along local Y, from 0 up to the straight
 * start-to-end distance. It builds one box segment per pair of neighbouring bones and closes the
 * rope with a cap at each end. It then weights the vertices to the bones, takes bind poses from
 * the bones' current transforms and swaps the new mesh into the SkinnedMeshRenderer. Update calls
 * Start again when the mesh is missing or empty, when the RopeSim transform has changed or when
 * the first bone differs. Otherwise Update refits the local bounds around the bones.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(RopeSim))]
[RequireComponent(typeof(SkinnedMeshRenderer))]
[ExecuteInEditMode]
public class RopeMeshRenderer : MonoBehaviour
{
    RopeSim ropesim;
    /// <summary>
    /// This is the half-width of the square cross-section; each side is 2 × radius, so 0.05 gives
    /// 0.1.
    /// </summary>
    public float radius = 0.05f;

    // Start is called before the first frame update
    void Start()
    {
        ropesim = GetComponent<RopeSim>();

        SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();
        // An unusable rope destroys the old mesh so nothing stale is drawn.
        if (!ropesim.sane)
        {
            if (smr.sharedMesh != null)
            {
                // DestroyImmediate is used because the component also runs in edit mode, where
                // Destroy cannot be used.
                DestroyImmediate(smr.sharedMesh);
                smr.sharedMesh = null;
            }
            return;
        }

        Mesh mesh = new Mesh();

        // One segment between each two bones of the chain, e.g. 9 bones give 8.
        int numBones = ropesim.bones.Count - 1;

        List<Vector3> verts = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();
        List<int> quads = new List<int>();
        List<BoneWeight> boneWeights = new List<BoneWeight>();

        // Length per segment.
        float lenPerBone = Vector3.Distance(ropesim.start.position, ropesim.end.position)/numBones;

        // First cap

        BoneWeight endWeight = new BoneWeight();
        // The cap at the far end sits at height numBones × lenPerBone, the full length, and is
        // bound entirely to the last bone so it follows the rope's end.
        endWeight.boneIndex0 = ropesim.bones.Count - 1;
        endWeight.weight0 = 1.0f;

        // First endcap
        verts.Add(new Vector3(-radius, numBones * lenPerBone, -radius));
        // Each cap is two triangles made of six separate vertices. The vertex order sets the
        // winding, and so which way the face points.
        boneWeights.Add(endWeight);
        uv.Add(new Vector2(0f, 0f));
        verts.Add(new Vector3(-radius, numBones * lenPerBone, radius));
        boneWeights.Add(endWeight);
        uv.Add(new Vector2(0f, 1f));
        verts.Add(new Vector3(radius, numBones * lenPerBone, radius));
        boneWeights.Add(endWeight);
        uv.Add(new Vector2(1f, 1f));

        verts.Add(new Vector3(-radius, numBones * lenPerBone, -radius));
        boneWeights.Add(endWeight);
        uv.Add(new Vector2(0f, 0f));
        verts.Add(new Vector3(radius, numBones * lenPerBone, radius));
        boneWeights.Add(endWeight);
        uv.Add(new Vector2(1f, 1f));
        verts.Add(new Vector3(radius, numBones * lenPerBone, -radius));
        boneWeights.Add(endWeight);
        uv.Add(new Vector2(1f, 0f));

        // Second endcap
        BoneWeight startWeight = new BoneWeight();
        startWeight.boneIndex0 = 0;
        startWeight.weight0 = 1.0f;

        // The bottom cap lists its vertices in the reverse order of the top cap, so it faces the
        // opposite way. It is bound entirely to bone 0.
        verts.Add(new Vector3(-radius, 0f, -radius));
        boneWeights.Add(startWeight);
        uv.Add(new Vector2(0f, 0f));
        verts.Add(new Vector3(radius, 0f, radius));
        boneWeights.Add(startWeight);
        uv.Add(new Vector2(1f, 1f));
        verts.Add(new Vector3(-radius, 0f, radius));
        boneWeights.Add(startWeight);
        uv.Add(new Vector2(0f, 1f));

        verts.Add(new Vector3(-radius, 0f, -radius));
        boneWeights.Add(startWeight);
        uv.Add(new Vector2(0f, 0f));
        verts.Add(new Vector3(radius, 0f, -radius));
        boneWeights.Add(startWeight);
        uv.Add(new Vector2(1f, 0f));
        verts.Add(new Vector3(radius, 0f, radius));
        boneWeights.Add(startWeight);
        uv.Add(new Vector2(1f, 1f));

        // Rectangular prism between bones
        for (int i = 0; i < numBones; i++)
        {
            // The weights for the lower ring of segment i work like this. Segment 0 binds its
            // lower ring entirely to bone 0. Any other segment spreads it as 0.25, 0.5 and 0.25
            // over bones i-1, i and i+1; for example, i = 3 uses bones 2, 3 and 4. Blending over
            // neighbours smooths the bend at each joint.
            BoneWeight start = new BoneWeight();

            if (i == numBones || i == 0)
            {
                start.boneIndex0 = i;
                start.weight0 = 1.0f;
            }
            else
            {
                start.boneIndex0 = i - 1;
                start.weight0 = 0.25f;
                start.boneIndex1 = i;
                start.weight1 = 0.50f;
                start.boneIndex2 = i + 1;
                start.weight2 = 0.25f;
            }

            BoneWeight end = new BoneWeight();

            // The upper ring of the last segment binds entirely to the final bone. Any other upper
            // ring uses bones i, i+1 and i+2, which are the same weights the next segment gives
            // its lower ring. The shared ring therefore deforms identically on both sides and the
            // surface does not split. With 8 segments, i = 7 gives bone 8 at weight 1, and i = 6
            // gives bones 6, 7 and 8.
            if (i + 1 == numBones)
            {
                end.boneIndex0 = i + 1;
                end.weight0 = 1.0f;
            }
            else
            {
                end.boneIndex0 = i;
                end.weight0 = 0.25f;
                end.boneIndex1 = i + 1;
                end.weight1 = 0.50f;
                end.boneIndex2 = i + 2;
                end.weight2 = 0.25f;
            }

            //Side 1
            verts.Add(new Vector3(-radius, i * lenPerBone, -radius));
            // Each side is two triangles with six unshared vertices, so each segment adds 24
            // vertices. With 8 segments the mesh has 12 + 8 × 24 = 204 vertices. Because faces do
            // not share vertices, the recalculated normals are flat per face.
            boneWeights.Add(start);
            uv.Add(new Vector2(0f, 0f));
            verts.Add(new Vector3(-radius, (i+1) * lenPerBone, -radius));
            boneWeights.Add(end);
            uv.Add(new Vector2(0f, 1f));
            verts.Add(new Vector3(radius, i * lenPerBone, -radius));
            boneWeights.Add(start);
            uv.Add(new Vector2(1f, 0f));

            verts.Add(new Vector3(radius, i * lenPerBone, -radius));
            boneWeights.Add(start);
            uv.Add(new Vector2(1f, 0f));
            verts.Add(new Vector3(-radius, (i + 1) * lenPerBone, -radius));
            boneWeights.Add(end);
            uv.Add(new Vector2(0f, 1f));
            verts.Add(new Vector3(radius, (i + 1) * lenPerBone, -radius));
            boneWeights.Add(end);
            uv.Add(new Vector2(1f, 1f));

            // Side 2
            verts.Add(new Vector3(radius, i * lenPerBone, -radius));
            boneWeights.Add(start);
            uv.Add(new Vector2(0f, 0f));
            verts.Add(new Vector3(radius, (i + 1) * lenPerBone, -radius));
            boneWeights.Add(end);
            uv.Add(new Vector2(0f, 1f));
            verts.Add(new Vector3(radius, i * lenPerBone, radius));
            boneWeights.Add(start);
            uv.Add(new Vector2(1f, 0f));

            verts.Add(new Vector3(radius, i * lenPerBone, radius));
            boneWeights.Add(start);
            uv.Add(new Vector2(1f, 0f));
            verts.Add(new Vector3(radius, (i + 1) * lenPerBone, -radius));
            boneWeights.Add(end);
            uv.Add(new Vector2(0f, 1f));
            verts.Add(new Vector3(radius, (i + 1) * lenPerBone, radius));
            boneWeights.Add(end);
            uv.Add(new Vector2(1f, 1f));

            // Side 3
            verts.Add(new Vector3(-radius, i * lenPerBone, radius));
            boneWeights.Add(start);
            uv.Add(new Vector2(0f, 0f));
            verts.Add(new Vector3(radius, i * lenPerBone, radius));
            boneWeights.Add(start);
            uv.Add(new Vector2(1f, 0f));
            verts.Add(new Vector3(-radius, (i + 1) * lenPerBone, radius));
            boneWeights.Add(end);
            uv.Add(new Vector2(0f, 1f));

            verts.Add(new Vector3(radius, i * lenPerBone, radius));
            boneWeights.Add(start);
            uv.Add(new Vector2(1f, 0f));
            verts.Add(new Vector3(radius, (i + 1) * lenPerBone, radius));
            boneWeights.Add(end);
            uv.Add(new Vector2(1f, 1f));
            verts.Add(new Vector3(-radius, (i + 1) * lenPerBone, radius));
            boneWeights.Add(end);
            uv.Add(new Vector2(0f, 1f));

            // Side 4
            verts.Add(new Vector3(-radius, i * lenPerBone, -radius));
            boneWeights.Add(start);
            uv.Add(new Vector2(0f, 0f));
            verts.Add(new Vector3(-radius, i * lenPerBone, radius));
            boneWeights.Add(start);
            uv.Add(new Vector2(1f, 0f));
            verts.Add(new Vector3(-radius, (i + 1) * lenPerBone, -radius));
            boneWeights.Add(end);
            uv.Add(new Vector2(0f, 1f));

            verts.Add(new Vector3(-radius, i * lenPerBone, radius));
            boneWeights.Add(start);
            uv.Add(new Vector2(1f, 0f));
            verts.Add(new Vector3(-radius, (i + 1) * lenPerBone, radius));
            boneWeights.Add(end);
            uv.Add(new Vector2(1f, 1f));
            verts.Add(new Vector3(-radius, (i + 1) * lenPerBone, -radius));
            boneWeights.Add(end);
            uv.Add(new Vector2(0f, 1f));
        }

        //We're done with vertices here

        mesh.vertices = verts.ToArray();
        // The uv and boneWeights lists grow in step with verts, so index k in each list describes
        // the same vertex.
        mesh.uv = uv.ToArray();
        
        // The triangles are consecutive triples: 0-1-2, 3-4-5 and so on. This works because every
        // face was added as whole triangles, so the vertex count is a multiple of 3 and the
        // winding comes from the order vertices were added.
        for (int i = 0; i < verts.Count; i += 3)
        {
            quads.Add(i);
            quads.Add(i + 1);
            quads.Add(i + 2);
        }
        mesh.triangles = quads.ToArray();

        // Normals are recalculated after the triangles are assigned, because the calculation uses
        // them.
        mesh.RecalculateNormals();
        // Unity requires the bone weight array to have one entry per vertex, which holds because a
        // weight was added with every vertex.
        mesh.boneWeights = boneWeights.ToArray();
        

        List<Matrix4x4> bindPoses = new List<Matrix4x4>();
        foreach (var item in ropesim.bones)
        {
            // Each bind pose maps mesh space into the bone's local space as the bone stands now.
            // The mesh is drawn undeformed in the bones' current pose, and it must be rebuilt when
            // the chain is replaced.
            bindPoses.Add(item.worldToLocalMatrix * transform.localToWorldMatrix);
        }
        mesh.bindposes = bindPoses.ToArray();
        // The order of the bones matches the bind poses and the boneIndex values, since all three
        // come from ropesim.bones.
        smr.bones = ropesim.bones.ToArray();

        // The old shared mesh is destroyed before the new one replaces it.
        if (smr.sharedMesh != null)
            DestroyImmediate(smr.sharedMesh);

        smr.sharedMesh = mesh;
    }

    //Update is called once per frame
    void Update()
    {
        SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();
        // Start is called again when there is no mesh, when the mesh has no triangles, when the
        // RopeSim transform has moved or when the first bone differs, as happens after the bone
        // list is rebuilt.
        if (smr.sharedMesh == null || smr.sharedMesh.triangles.Length <= 0 || ropesim.transform.hasChanged || smr.bones[0] != ropesim.bones[0])
        {
            Start();
            return;
        }

        // Bounds come from the bones' local positions, padded by radius on every axis. For
        // example, bones at x = z = 0 with y from 0 to 4 and radius 0.05 give min (-0.05, -0.05,
        // -0.05), max (0.05, 4.05, 0.05), size (0.1, 4.1, 0.1) and center (0, 2, 0).
        Vector3 max = ropesim.bones[0].localPosition;
        Vector3 min = ropesim.bones[0].localPosition;
        foreach (var item in ropesim.bones)
        {
            Vector3 loc = item.localPosition;
            max.x = Mathf.Max(loc.x, max.x);
            max.y = Mathf.Max(loc.y, max.y);
            max.z = Mathf.Max(loc.z, max.z);
            min.x = Mathf.Min(loc.x, min.x);
            min.y = Mathf.Min(loc.y, min.y);
            min.z = Mathf.Min(loc.z, min.z);
        }
        max += new Vector3(radius, radius, radius);
        min -= new Vector3(radius, radius, radius);
        // The unit direction times half the distance equals half of max - min, so the center is
        // the midpoint between min and max.
        Vector3 center = min + Vector3.Normalize(max - min) * Vector3.Distance(min, max) / 2;
        smr.localBounds = new Bounds(center, max - min);
    }
}
