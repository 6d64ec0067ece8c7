/*
 * Drives the camera rig, range projector, wheel controller and material factory with simulated
 * input and frames on the fresh host that Play sets up. Each step sets host input before a frame
 * and checks the result after it, so the order of setting and framing matters.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class RigTests : Play
{
    [Fact]
    public void CameraRigZoomsPansAndTurnsWithTheZoom()
    {
        Level level = StartLevel();
        CameraController rig = level.rig;
        Transform cam = Camera.main.transform;
        level.Point(Vector3.zero);
        Host.mouseScrollDelta = new Vector2(0f, -10f);
        Host.Frame();
        // A scroll of -10 leaves the camera at local z -25.
        Assert.Equal(-25f, cam.localPosition.z, 3);

        Host.axes["Horizontal"] = 1f;
        Host.Frame(0.5f);
        // Holding Horizontal at 1 for a 0.5 s frame moves the rig 12.5 along x.
        Assert.Equal(new Vector3(12.5f, 0f, 0f), rig.transform.position);
        rig.zoomDir = true;
        Host.mouseScrollDelta = new Vector2(0f, 10f);
        Host.Frame();
        // With zoomDir set, a +10 scroll moves the camera from -25 to -17.5.
        Assert.Equal(-17.5f, cam.localPosition.z, 3);

        Host.axes["Rotation"] = 1f;
        Host.Frame(1f);
        // One second of Rotation at 1 gives this 45 degree turn about y under a 90 degree x tilt.
        Assert.Equal(Quaternion.Euler(90f, 0f, 0f) * Quaternion.Euler(0f, 45f, 0f) * Vector3.right, rig.transform.rotation * Vector3.right);
        rig.rotateDir = true;
        Host.axes["Rotation"] = 1f;
        Host.Frame(1f);
        // With rotateDir set, the same input turns the rig back so Vector3.right maps to itself.
        Assert.Equal(Vector3.right, rig.transform.rotation * Vector3.right);

        level.Point(Vector3.zero);
        Host.mousePosition = new Vector3(990f, 540f, 0f);
        Host.Frame(1f);
        // With the pointer at x 990 and the host's starting screen width, the rig does not pan.
        Assert.Equal(Vector3.zero, rig.transform.position);
        Host.screenWidth = 1000;
        Host.Frame(1f);
        // A screen width of 1000 makes the same pointer pan the rig 17.5 along x in one second.
        Assert.Equal(new Vector3(17.5f, 0f, 0f), rig.transform.position);
    }

    [Fact]
    public void RangeProjectorFollowsTheHoveredObject()
    {
        Level level = StartLevel();
        GameObject projector = Level.Make("RangeProjector", Vector3.zero);
        Projector proj = projector.AddComponent<Projector>();
        projector.AddComponent<ProjectorManager>();
        GameObject second = Level.Make("RangeProjector", Vector3.zero);
        second.AddComponent<Projector>();
        second.AddComponent<ProjectorManager>();
        GameObject hover = Level.Make("Hover", new Vector3(5f, 1f, 5f));
        hover.layer = LayerMask.NameToLayer("Hover");
        Level.Box(hover, Vector3.one);
        GameObject range = Level.Make("Range", new Vector3(-5f, 1f, -5f));
        Level.Box(range, Vector3.one);
        range.AddComponent<TeslaRange>();

        level.Point(hover.transform.position);
        Host.Frame();
        // The second projector object is destroyed within one frame.
        Assert.True(second == null);
        Assert.True(proj.enabled);
        // Over a Hover-layer object, the projector is enabled and sits 10 units above it.
        Assert.Equal(new Vector3(5f, 10f, 5f), projector.transform.position);
        level.Point(range.transform.position);
        Host.Frame();
        // Over a TeslaRange object, the projector still follows but is disabled.
        Assert.False(proj.enabled);
        Assert.Equal(new Vector3(-5f, 10f, -5f), projector.transform.position);
        Assert.Contains("Mouseover", Host.logs);
    }

    [Fact]
    public void WheelSpinsWithTheArrowsAndDrivesTheClampedMotionAmount()
    {
        Host.shaders.Add("Standard");
        GameObject wheel = Level.Make("Wheel", Vector3.zero);
        wheel.AddComponent<Rigidbody>();
        ExampleWheelController controller = wheel.AddComponent<ExampleWheelController>();
        controller.acceleration = 50f;
        controller.motionVectorRenderer = wheel.AddComponent<MeshRenderer>();
        Material material = controller.motionVectorRenderer.material = new Material(Shader.Find("Standard"));
        int motionAmount = Shader.PropertyToID("_MotionAmount");

        Hold(KeyCode.UpArrow, 3);
        // Three 0.1 s frames of Up give a motion amount of 0.1.
        Assert.Equal(0.1f, material.GetFloat(motionAmount), 4);
        Hold(KeyCode.UpArrow, 10);
        // Ten more frames clamp it at 0.25 while the spin reaches -60 about x.
        Assert.Equal(0.25f, material.GetFloat(motionAmount));
        Assert.Equal(-60f, wheel.GetComponent<Rigidbody>().angularVelocity.x, 3);
        Hold(KeyCode.DownArrow, 20);
        // Twenty frames of Down carry it to the lower clamp of -0.25.
        Assert.Equal(-0.25f, material.GetFloat(motionAmount));
    }

    static void Hold(KeyCode key, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Host.keysHeld.Add(key);
            Host.Frame(0.1f);
        }
    }

    [Fact]
    public void MaterialFactoryMakesOneMaterialPerShaderUntilDisposed()
    {
        Host.shaders.Add("Hidden/Post FX/Bloom");
        MaterialFactory factory = new MaterialFactory();
        Material bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal(HideFlags.DontSave, bloom.hideFlags);
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        // Get throws for a shader the host does not have.
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));

        factory.Dispose();
        Host.Frame();
        // After Dispose, the cached material is destroyed by the next frame and Get builds a new
        // one.
        Assert.True(bloom == null);
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }
}
