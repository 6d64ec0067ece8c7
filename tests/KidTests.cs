/*
 * Tests kids, the tesla tower, the janitor, spawners, decals and winning or losing a level. Each
 * test starts a level or builds bare objects, places kids, runs frames, then checks kid states,
 * positions, counts and what the tower and menus show. The tower is expected to stun kids in range
 * only while linked to power, and to wait out a cooldown between zaps. Clicked stunned kids are
 * expected to be carried to the laundry and banked, while other stunned kids die when their stun
 * time runs out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class KidTests : Play
{
    [Fact]
    public void TeslaTowerZapsKidsInRangeOnlyWhilePowered()
    {
        Level level = StartLevel();
        // One kid stands in range at x 24 and another at x 26. With no cable laid for 120 frames,
        // the tower is expected to stay dark and leave both walking.
        KidController kid = Still(level, new Vector3(24f, 1f, 0f));
        KidController leaver = Still(level, new Vector3(26f, 1f, 0f));
        Frames(120);
        Assert.Equal(KidController.KidState.Walking, kid.state);
        Assert.False(level.tesla.light.enabled);
        Assert.True(level.tesla.particles.isStopped);
        // The second kid is moved out to x 50 before power arrives. It is expected to still be
        // walking 70 frames later.
        leaver.transform.position = new Vector3(50f, 1f, 0f);
        Host.Frame();

        Lay(level, level.tesla);
        Frames(2);
        Assert.True(level.tesla.light.enabled);
        Assert.True(level.tesla.particles.isPlaying);
        Assert.Equal(KidController.KidState.Stunned, kid.state);
        // The lightning is expected to end at the kid's position, and the scorch decal to sit at
        // the same x and z but at y 0.
        Assert.Equal(new Vector3(24f, 1f, 0f), GameObject.Find("Lightning(Clone)").GetComponent<LineRenderer>().GetPosition(1));
        Assert.Equal(new Vector3(24f, 0f, 0f), GameObject.Find("ScorchDecal(Clone)").transform.position);
        Assert.Same(level.tesla.attackSound, level.tesla.GetComponent<AudioSource>().clip);
        Frames(70);
        Assert.Equal(KidController.KidState.Walking, leaver.state);
    }

    [Fact]
    public void TeslaTowerSkipsStunnedAndDestroyedKidsAndWaitsForItsCooldown()
    {
        Level level = StartLevel();
        Lay(level, level.tesla);
        Frames(60);
        KidController stunned = Still(level, new Vector3(24f, 1f, 0f));
        stunned.SendMessage("Stun");
        KidController gone = Still(level, new Vector3(24f, 1f, 1f));
        KidController first = Still(level, new Vector3(24f, 1f, 2f));
        KidController second = Still(level, new Vector3(24f, 1f, 3f));
        // The tower is expected to pass over the already stunned kid and the destroyed one, so the
        // zap lands on the next kid in range. The kid after that is expected to be zapped only
        // after the cooldown, within 1.1 more seconds and after Time.time passes 1.
        Object.Destroy(gone.gameObject);
        Frames(3);
        Assert.Equal(KidController.KidState.Stunned, first.state);
        Assert.Equal(KidController.KidState.Walking, second.state);
        Assert.True(Until(() => second.state == KidController.KidState.Stunned, 1.1f));
        Assert.True(Time.time > 1f);
    }

    [Fact]
    public void JanitorCarriesClickedStunnedKidsToTheLaundryAndBanksThem()
    {
        Level level = StartLevel();
        KidController awake = Still(level, new Vector3(5f, 1f, -10f));
        KidController first = Still(level, new Vector3(10f, 1f, 10f));
        KidController second = Still(level, new Vector3(-10f, 1f, 10f));
        first.SendMessage("Stun");
        second.SendMessage("Stun");
        // Clicking an awake kid is expected not to take the janitor away: after 10 frames it is at
        // the laundry.
        level.Click(awake.transform.position);
        Frames(10);
        Assert.Equal(level.laundry.position, level.janitor.transform.position);

        // Clicking a stunned kid is expected to raise its StunTimeBeforeDeath to 100, which keeps
        // it from dying while it waits, and to attach a decal as its first child. The janitor then
        // moves with an animator Speed of 6.
        level.Click(first.transform.position);
        level.Click(second.transform.position);
        Assert.Equal(100f, second.StunTimeBeforeDeath);
        Assert.Equal("KidDecal(Clone)", second.transform.GetChild(0).name);
        Host.Frame();
        Assert.Equal(6f, level.janitor.GetComponent<Animator>().GetFloat("Speed"), 3);
        // The two kids are expected to vanish one at a time, with the trash legs shown while the
        // second is carried. The count is still 30 when the second kid is gone and reaches 50 only
        // later, after which the legs are hidden again and the awake kid is still walking.
        Assert.True(Until(() => first == null));
        Host.Frame();
        Assert.True(level.janitor.trashLegs.enabled);
        Assert.True(Until(() => second == null));
        Assert.Equal(30f, level.manager.HarvestedKids);
        Assert.True(Until(() => level.manager.HarvestedKids == 50f));
        Host.Frame();
        Assert.False(level.janitor.trashLegs.enabled);
        Assert.Equal(KidController.KidState.Walking, awake.state);
    }

    [Fact]
    public void KidsWalkToTheirDestinationAndStunnedOnesDie()
    {
        Level level = StartLevel();
        KidController kid = level.Kid(new Vector3(10f, 1f, 0f));
        Frames(60);
        Vector3 stop = kid.transform.position;
        // After 60 frames the kid is expected to be on its way, between x 6 and 7.
        Assert.InRange(stop.x, 6f, 7f);
        kid.SendMessage("Stun");
        // After the stun, StunTimeBeforeDeath is set to 2. The kid is expected to stay in place
        // and alive after 60 frames, and to be destroyed 61 frames later, once its 2 seconds have
        // run out.
        kid.StunTimeBeforeDeath = 2f;
        Frames(60);
        Assert.Equal(stop, kid.transform.position);
        Assert.False(kid == null);
        Frames(61);
        Assert.True(kid == null);

        // A MoveTo is expected to point its agent at the laundry, and a RandomKidController with
        // one waypoint is expected to send its agent there. One with neither an agent nor
        // waypoints is expected to turn its own object off.
        GameObject walker = Level.Make("Walker", Vector3.zero);
        walker.AddComponent<NavMeshAgent>();
        walker.AddComponent<MoveTo>().destination = level.laundry;
        RandomKidController wanderer = Level.Make("Wanderer", Vector3.zero).AddComponent<RandomKidController>();
        wanderer.gameObject.AddComponent<NavMeshAgent>();
        wanderer.waypoints.Add(level.tidePods);
        RandomKidController lost = Level.Make("Lost", Vector3.zero).AddComponent<RandomKidController>();
        Frames(2);
        Assert.Equal(level.laundry.position, walker.GetComponent<NavMeshAgent>().destination);
        Assert.Equal(level.tidePods.position, wanderer.GetComponent<NavMeshAgent>().destination);
        Assert.False(lost.gameObject.activeSelf);
    }

    [Fact]
    public void SpawnerSpawnsKidsOnTheWorldUnderOneParent()
    {
        Level level = StartLevel();
        SimpleSpawner spawner = Level.Make("Spawner", Vector3.zero).AddComponent<SimpleSpawner>();
        spawner.zombiePrefab = level.kidPrefab;
        spawner.tidePodTarget = level.tidePods.gameObject;
        SimpleSpawner idle = Level.Make("IdleSpawner", Vector3.zero).AddComponent<SimpleSpawner>();
        Host.Frame();
        // Each click is expected to spawn one kid under a Zombies parent, 2 units above the
        // clicked point, heading for the tide pods. The spawner given no prefab or target is
        // expected to turn its object off.
        level.Click(new Vector3(10f, 0f, 10f));
        level.Click(new Vector3(-10f, 0f, 10f));

        Transform zombies = GameObject.Find("Zombies").transform;
        Assert.Equal(2, zombies.childCount);
        Assert.Equal(new Vector3(10f, 2f, 10f), zombies.GetChild(0).position);
        Assert.Same(level.tidePods, zombies.GetChild(0).GetComponent<KidController>().destination);
        Assert.False(idle.gameObject.activeSelf);
    }

    [Fact]
    public void RemoveOverTimeDestroysItsObjectAfterSixtySeconds()
    {
        GameObject decal = Level.Make("Decal", Vector3.zero);
        decal.AddComponent<RemoveOverTime>();
        // The decal is expected to remain after frames of 1 and 60 seconds and to be gone after a
        // further 0.1 seconds.
        Host.Frame(1f);
        Host.Frame(60f);
        Assert.False(decal == null);
        Host.Frame(0.1f);
        Assert.True(decal == null);
    }

    [Fact]
    public void StunnedKidsWinTheLevelAndAKidAtTheTidePodsLosesIt()
    {
        Level level = StartLevel();
        // The menu's fourth and fifth children hold the win and lose canvases.
        Canvas win = level.menu.transform.GetChild(3).GetComponent<Canvas>();
        Canvas lose = level.menu.transform.GetChild(4).GetComponent<Canvas>();
        // With kidsToWin at 2, one zapped kid is not enough to win. The second is expected to
        // bring the win within 2 seconds and to freeze time at a timeScale of 0.
        level.manager.kidsToWin = 2;
        Lay(level, level.tesla);
        Still(level, new Vector3(24f, 1f, 0f));
        Frames(3);
        Assert.False(win.enabled);
        Still(level, new Vector3(24f, 1f, 2f));
        Assert.True(Until(() => win.enabled, 2f));
        Assert.Equal(0f, Time.timeScale);

        // A second StartLevel after Host.Reset gives a new level, so the lose canvas is read again
        // from the new menu.
        Host.Reset();
        level = StartLevel();
        lose = level.menu.transform.GetChild(4).GetComponent<Canvas>();
        // A kid placed 5 units from the tide pods is expected to reach them within 3 seconds. That
        // shows the lose canvas, hides the game's UI canvas and freezes time.
        level.Kid(level.tidePods.position + new Vector3(5f, 0f, 0f));
        Assert.True(Until(() => lose.enabled, 3f));
        Assert.False(level.menu.uiCanvas.enabled);
        Assert.Equal(0f, Time.timeScale);
    }
}
