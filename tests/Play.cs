using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts each test on a fresh host, and plays frames of the level as a player would.
public abstract class Play
{
    protected Play()
    {
        Host.Reset();
    }

    protected static Level StartLevel()
    {
        Level level = new Level();
        Host.Frame();
        return level;
    }

    // Runs frames until the condition holds or the seconds have passed; tells whether it held.
    protected static bool Until(Func<bool> condition, float seconds = 30f)
    {
        for (float end = Time.time + seconds; !condition() && Time.time < end;)
        {
            Host.Frame();
        }
        return condition();
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Frame();
        }
    }

    // Lays a cable from the generator to the target port with the level's cable placer.
    protected static void Lay(Level level, Component target)
    {
        level.Click(level.generator.transform.position);
        LayTo(level, target);
    }

    // Ends the cable being laid on the target port.
    protected static void LayTo(Level level, Component target)
    {
        level.Point(target.transform.position);
        Host.Frame();
        level.Click(target.transform.position);
    }

    // A kid in the level that stands where it is put.
    protected static KidController Still(Level level, Vector3 position)
    {
        KidController kid = level.Kid(position);
        kid.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 0f;
        return kid;
    }

    protected static RopeAttachPoint Port(Component c)
    {
        return c.GetComponent<RopeAttachPoint>();
    }

    protected static RopeSim CableOf(RopeAttachPoint end)
    {
        return end.transform.parent.GetComponentInChildren<RopeSim>();
    }
}
