/*
 * Tests laying cables and the power they carry. Each test starts a level or builds bare ports,
 * drives clicks, pointer moves and frames, then checks kid counts, port links, cable bones and
 * meshes, and which lights, plugs and models respond. A paid cable is expected to cost its length
 * in kids for each segment, to be refused when too few kids remain, and to be removed by a right
 * click. A free placer is expected to cost nothing. Three helpers build a cable of a given length,
 * a model prefab with a skinned mesh, and a sorted list of the names hung on a cable's bones.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CableTests : Play
{
    [Fact]
    public void PaidCablePreviewsPaysEachSegmentAndLinksBothPorts()
    {
        Level level = StartLevel();
        Vector3 corner = new Vector3(10f, 0f, 0f);
        level.Click(level.generator.transform.position);
        level.Point(corner);
        Frames(2);
        // While the end is only pointed at, the text previews the cost as a negative count. A
        // segment of about 10.05 (the square root of 101) is shown as -10.
        Assert.Equal("(-10) Kids", level.manager.kidsText.text);

        level.Click(corner);
        // A click that fixes a corner pays that segment's length. The 30 starting kids minus about
        // 10.05 leaves about 19.95, compared to three decimal places.
        Assert.Equal(30f - (float)System.Math.Sqrt(101), level.manager.HarvestedKids, 3);
        LayTo(level, level.tesla);
        Host.Frame();
        Assert.Equal(30f - 2f * (float)System.Math.Sqrt(101), level.manager.HarvestedKids, 3);
        // Two segments cost about 20.10 and leave about 9.90. The text is expected to show this as
        // 9, so the display drops the fraction rather than rounding.
        Assert.Equal("9 Kids", level.manager.kidsText.text);

        // Each segment is expected to become its own cable, with a Destructible on each. The
        // generator's port links forward to the first cable's start, and the tesla's port links
        // back to the second cable's end.
        RopeSim first = CableOf(Port(level.generator).next[0]);
        RopeSim second = CableOf(Port(level.tesla).prev[0]);
        Assert.NotSame(first, second);
        Assert.Same(Port(level.generator), first.start.GetComponent<RopeAttachPoint>().prev[0]);
        Assert.Same(Port(level.tesla), second.end.GetComponent<RopeAttachPoint>().next[0]);
        Assert.NotNull(first.GetComponent<Destructible>());
        Assert.NotNull(second.GetComponent<Destructible>());
        // Connections are expected to run through both cables from the tesla back to the
        // generator, and the tesla's light is expected to be on.
        Assert.Contains(level.generator.gameObject, Port(level.tesla).GetConnections());
        Assert.True(level.tesla.light.enabled);
    }

    [Fact]
    public void TooFewKidsLeaveTheEndInPlaceAndTheClickUnpaid()
    {
        Level level = StartLevel();
        level.manager.HarvestedKids = 5f;
        level.Click(level.generator.transform.position);
        RopeSim rope = CableOf(Port(level.generator).next[0]);
        // Five kids cannot pay for the segment of about ten to this point, so the click is
        // expected to change nothing. The end stays at its start, the kids stay at 5, and no link
        // is made beyond the end.
        level.Click(new Vector3(10f, 0f, 0f));
        Frames(2);

        Assert.Equal(new Vector3(0f, 2.5f, 0f), rope.end.position);
        Assert.Equal(5f, level.manager.HarvestedKids);
        Assert.Single(Port(level.generator).next);
        Assert.Empty(rope.end.GetComponent<RopeAttachPoint>().next);
    }

    [Fact]
    public void RightClickRemovesTheCableBeingLaidAndAnIdleOne()
    {
        Level level = StartLevel();
        level.Click(level.generator.transform.position);
        level.Point(new Vector3(10f, 0f, 0f));
        Host.Frame();
        // The second argument selects the right button. A right click on the cable still being
        // laid is expected to remove it. The kids stay at 30 because nothing was clicked at a
        // corner, and only the generator itself remains connected.
        level.Click(new Vector3(10f, 0f, 0f), 1);
        Host.Frame();
        // The check uses == rather than Assert.Null, so that a destroyed cable counts as null, as
        // Unity objects do.
        Assert.True(Port(level.generator).next[0] == null);
        Assert.Equal("30 Kids", level.manager.kidsText.text);
        Assert.Equal(new[] { level.generator.gameObject }, Port(level.generator).GetConnections());

        Vector3 corner = new Vector3(10f, 0f, 0f);
        level.Click(level.generator.transform.position);
        level.Click(corner);
        LayTo(level, level.tesla);
        Host.Frame();
        Assert.True(level.tesla.light.enabled);
        // A right click on an idle cable's corner is expected to remove it as well, cutting the
        // tesla off so that its light goes out.
        level.Click(corner, 1);
        Host.Frame();
        Assert.False(level.tesla.light.enabled);
        Assert.DoesNotContain(level.generator.gameObject, Port(level.tesla).GetConnections());
    }

    [Fact]
    public void FreeCableCostsNothingAndSnapsToItsStartPort()
    {
        Level level = StartLevel();
        // The free placer shares the paid placer's prefab, gizmo and ground. The paid placer is
        // then destroyed so that the clicks reach only the free one, and a frame passes before the
        // first click.
        SpawnRopeOnClickNoResources placer = Level.Make("FreePlacer", Vector3.zero).AddComponent<SpawnRopeOnClickNoResources>();
        placer.ropePrefab = level.placer.ropePrefab;
        placer.placerGizmo = level.placer.placerGizmo;
        placer.placableGround = level.placer.placableGround;
        Object.Destroy(level.placer.gameObject);
        Host.Frame();

        level.Click(level.generator.transform.position);
        RopeSim rope = CableOf(Port(level.generator).next[0]);
        // Pointing at the generator itself is expected to snap the end onto the generator's own
        // position.
        level.Point(level.generator.transform.position);
        Host.Frame();
        Assert.Equal(level.generator.transform.position, rope.end.position);
        level.Click(level.generator.transform.position);
        // The same cable is expected to reach on to the tesla and power it, and the kid count
        // stays at 30.
        LayTo(level, level.tesla);
        Host.Frame();

        Assert.Same(rope, CableOf(Port(level.tesla).prev[0]));
        Assert.Equal(30f, level.manager.HarvestedKids);
        Assert.True(level.tesla.light.enabled);
    }

    [Fact]
    public void ConnectionsReachEveryPortBothWaysAndDropDestroyedLinks()
    {
        // Three ports are linked by hand, both ways, with a non-port wire between A and B: A links
        // forward to the wire, the wire links forward to B, and the back links match.
        RopeAttachPoint a = Port(Level.Port("A", Vector3.zero).transform);
        RopeAttachPoint b = Port(Level.Port("B", Vector3.zero).transform);
        RopeAttachPoint wire = Port(Level.Port("Wire", Vector3.zero).transform);
        wire.port = false;
        a.next.Add(wire);
        wire.prev.Add(a);
        wire.next.Add(b);
        b.prev.Add(wire);
        // Each end is expected to find the other through the wire, whichever direction the links
        // point.
        Assert.Contains(a.gameObject, b.GetConnections());
        Assert.Contains(b.gameObject, a.GetConnections());

        // Once the wire is destroyed and a frame passes, B is expected to reach only itself. Its
        // back links are expected to be cleared of the destroyed wire.
        Object.Destroy(wire.gameObject);
        Host.Frame();
        Assert.Equal(new[] { b.gameObject }, b.GetConnections());
        Assert.Empty(b.prev);
    }

    [Fact]
    public void LampIsLitWhileAConnectedGeneratorHoldsMoreThanTwo()
    {
        Level level = StartLevel();
        Lay(level, level.lamp);
        // Starting from power 5, after one frame the lamp is expected to be lit and the power to
        // be 3. Two frames later the power is expected to be 1 and the lamp dark, since the
        // generator no longer holds more than 2.
        level.generator.power = 5f;
        Host.Frame();
        Assert.True(level.lamp.light.enabled);
        Assert.Equal(3f, level.generator.power);
        Frames(2);
        Assert.False(level.lamp.light.enabled);
        Assert.Equal(1f, level.generator.power);

        level.generator.power = 100f;
        Host.Frame();
        Assert.True(level.lamp.light.enabled);
        // This destroys the parent of the lamp's incoming link. Even with 100 power, the lamp is
        // then expected to go dark.
        Object.Destroy(Port(level.lamp).prev[0].transform.parent.gameObject);
        Frames(2);
        Assert.False(level.lamp.light.enabled);
    }

    [Fact]
    public void PlayPlugCallsBackWhileAConnectedGeneratorHoldsMoreThanTwo()
    {
        Level level = StartLevel();
        PlayPlug plug = Level.Port("Plug", new Vector3(-20f, 1f, 0f)).AddComponent<PlayPlug>();
        int calls = 0;
        plug.callback.AddListener(() => calls++);
        Lay(level, plug);
        // The count is reset after laying the cable, so only calls made after power is set to 5
        // are counted. Over three frames the callback is expected twice, and the power is expected
        // to end at 1, as with the lamp.
        calls = 0;
        level.generator.power = 5f;
        Frames(3);
        Assert.Equal(2, calls);
        Assert.Equal(1f, level.generator.power);
    }

    /// <summary>
    /// The end is placed the given length along +z before Regenerate is called, so the cable is
    /// built at that length.
    /// </summary>
    static RopeSim NewCable(GameObject prefab, float length)
    {
        RopeSim rope = Object.Instantiate(prefab).GetComponentInChildren<RopeSim>();
        rope.end.position = new Vector3(0f, 0f, length);
        rope.Regenerate();
        return rope;
    }

    [Fact]
    public void CableMeshSkinsTheBonesOnceSaneAndFollowsTheChain()
    {
        GameObject prefab = Level.Cable();
        RopeSim rope = NewCable(prefab, 0.5f);
        SkinnedMeshRenderer smr = rope.GetComponent<SkinnedMeshRenderer>();
        Frames(2);
        // A cable only 0.5 long is expected to stay not sane and to get no mesh.
        Assert.False(rope.sane);
        Assert.Null(smr.sharedMesh);

        rope.end.position = new Vector3(0f, 0f, 3f);
        rope.UpdateLength();
        Host.Frame();
        // At length 3 the cable is expected to have 4 bones and a mesh of 12 + 24 × 3 = 84
        // vertices, with one triangle index per vertex. The first vertex's first weight goes to
        // bone index 3.
        Assert.Equal(4, rope.bones.Count);
        Assert.Equal(rope.bones, smr.bones);
        Assert.Equal(12 + 24 * 3, smr.sharedMesh.vertices.Length);
        Assert.Equal(smr.sharedMesh.vertices.Length, smr.sharedMesh.triangles.Length);
        Assert.Equal(3, smr.sharedMesh.boneWeights[0].boneIndex0);

        rope.end.position = new Vector3(0f, 0f, 5f);
        rope.UpdateLength();
        Frames(3);
        // At length 5 the mesh is expected to have 12 + 24 × 5 = 132 vertices, with bone 5 at z 5,
        // so the bones sit one unit apart. The bounds' y size is expected to follow the new
        // length, between 5 and 5.5.
        Assert.Equal(12 + 24 * 5, smr.sharedMesh.vertices.Length);
        Assert.Equal(5f, rope.bones[5].position.z, 3);
        Assert.InRange(smr.localBounds.size.y, 5f, 5.5f);
    }

    [Fact]
    public void ModelsHangOnCablesByBoneCount()
    {
        GameObject prefab = Level.Cable();
        GameObject rope = prefab.GetComponentInChildren<RopeSim>().gameObject;
        rope.AddComponent<RopeKidRenderer>().KidRopePrefab = Model("KidModel");
        rope.AddComponent<RopeQuitRenderer>().QuitModel = Model("QuitModel");
        rope.AddComponent<RopeCreditsRenderer>().QuitModel = Model("CreditsModel");
        RopeSim four = NewCable(prefab, 3f);
        RopeSim seven = NewCable(prefab, 6f);
        Generator generator = Level.Port("Generator", new Vector3(0f, 0f, 6f)).AddComponent<Generator>();
        seven.end.GetComponent<RopeAttachPoint>().next.Add(Port(generator));
        Frames(2);

        // Sorting the names makes the check independent of which bone holds which model. The
        // 7-bone cable linked to a generator is expected to carry a credits model and three kid
        // models. The 4-bone cable is expected to carry one kid model and one quit model.
        Assert.Equal(new[] { "CreditsModel(Clone)", "KidModel(Clone)", "KidModel(Clone)", "KidModel(Clone)" }, Models(seven));
        Assert.Equal(new[] { "KidModel(Clone)", "QuitModel(Clone)" }, Models(four));
        // Noise is expected to differ as well: 0.2 on the longer, linked cable and 0.08 on the
        // shorter one.
        Assert.Equal(0.2f, seven.noise);
        Assert.Equal(0.08f, four.noise);
        Assert.NotEqual(0f, seven.bones[0].GetComponentInChildren<SkinnedMeshRenderer>().GetBlendShapeWeight(0));
    }

    /// <summary>
    /// The prefab gets a child named Mesh that carries a SkinnedMeshRenderer. The blend-shape check
    /// reads this renderer on the first bone's model.
    /// </summary>
    static GameObject Model(string name)
    {
        GameObject model = Host.Prefab(name);
        Level.Make("Mesh", Vector3.zero, model.transform).AddComponent<SkinnedMeshRenderer>();
        return model;
    }

    /// <summary>
    /// Gathers the names of every bone's direct children along the cable and sorts them into one
    /// flat list.
    /// </summary>
    static string[] Models(RopeSim rope)
    {
        return rope.bones.SelectMany(b => Enumerable.Range(0, b.childCount).Select(i => b.GetChild(i).name)).OrderBy(n => n).ToArray();
    }
}
