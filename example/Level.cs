// The host's part of the play level: no scene is written, so this builds it from the project's
// own components with the field values that a scene would give them, and points the mouse as a
// player would. No game logic is written here.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Level
{
    public const string Path = "Assets/Scenes/Level1.unity";
    public static Level current;

    public GameManager manager;
    public MenuController menu;
    public Generator generator;
    public TeslaTower tesla;
    public Tower lamp;
    public SpawnRopeOnClick placer;
    public Janitor janitor;
    public Transform laundry;
    public Transform tidePods;
    public GameObject kidPrefab;
    public CameraController rig;

    public static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    // A port that cables snap to.
    public static GameObject Port(string name, Vector3 position)
    {
        GameObject go = Make(name, position);
        go.AddComponent<RopeAttachPoint>();
        Box(go, new Vector3(2f, 2f, 2f));
        return go;
    }

    // The cable prefab: the rope beside the two ends that carry its RopeAttachPoints, linked
    // start to end.
    public static GameObject Cable()
    {
        GameObject cable = Host.Prefab("Cable");
        RopeSim rope = Make("Rope", Vector3.zero, cable.transform).AddComponent<RopeSim>();
        rope.gameObject.AddComponent<RopeMeshRenderer>();
        rope.boneDensity = 1f;
        rope.start = CableEnd(cable, "Start");
        rope.end = CableEnd(cable, "End");
        rope.start.GetComponent<RopeAttachPoint>().next.Add(rope.end.GetComponent<RopeAttachPoint>());
        rope.end.GetComponent<RopeAttachPoint>().prev.Add(rope.start.GetComponent<RopeAttachPoint>());
        return cable;
    }

    static Transform CableEnd(GameObject cable, string name)
    {
        GameObject end = Make(name, Vector3.zero, cable.transform);
        end.AddComponent<RopeAttachPoint>().port = false;
        Box(end, new Vector3(0.5f, 0.5f, 0.5f));
        return end.transform;
    }

    static GameObject Effect(string name)
    {
        GameObject fx = Host.Prefab(name);
        fx.AddComponent<RemoveOverTime>();
        return fx;
    }

    public Level()
    {
        Box(Make("Ground", new Vector3(0f, -0.5f, 0f)), new Vector3(200f, 1f, 200f)).gameObject.layer = LayerMask.NameToLayer("World");
        tidePods = Make("TidePods", new Vector3(-30f, 1f, 0f)).transform;
        laundry = Make("LaundryRoom", new Vector3(-10f, 0f, -10f)).transform;

        Canvas ui = Make("UICanvas", Vector3.zero).AddComponent<Canvas>();
        GameObject menuObject = Make("Menu", Vector3.zero);
        foreach (string name in new[] { "ControlsCanvas", "AssuranceCanvas", "PauseCanvas", "WinCanvas", "LoseCanvas" })
        {
            Make(name, Vector3.zero, menuObject.transform).AddComponent<Canvas>();
        }
        GameObject assuranceObject = menuObject.transform.GetChild(1).gameObject;
        Assurance assurance = assuranceObject.AddComponent<Assurance>();
        assurance.assuranceCanvas = assuranceObject.GetComponent<Canvas>();
        assurance.message = Make("Message", Vector3.zero, assuranceObject.transform).AddComponent<Text>();
        menu = menuObject.AddComponent<MenuController>();
        menu.uiCanvas = ui;

        manager = Make("GameManager", Vector3.zero).AddComponent<GameManager>();
        manager.kidsText = Make("KidsText", Vector3.zero, ui.transform).AddComponent<Text>();
        manager.menu = menu;
        manager.HarvestedKids = 30f;
        manager.kidsToWin = 10;

        generator = Port("Generator", new Vector3(0f, 1f, 0f)).AddComponent<Generator>();
        generator.power = 1000f;

        GameObject teslaObject = Port("TeslaTower", new Vector3(20f, 1f, 0f));
        Box(teslaObject, new Vector3(16f, 6f, 16f), true);
        teslaObject.AddComponent<AudioSource>();
        tesla = teslaObject.AddComponent<TeslaTower>();
        tesla.Cooldown = 1f;
        tesla.light = Make("Light", Vector3.up * 4f, teslaObject.transform).AddComponent<Light>();
        tesla.particles = Make("Sparks", Vector3.up * 4f, teslaObject.transform).AddComponent<ParticleSystem>();
        tesla.firePoint = Make("FirePoint", Vector3.up * 3f, teslaObject.transform).transform;
        tesla.linePrefab = Effect("Lightning");
        tesla.linePrefab.AddComponent<LineRenderer>();
        tesla.decal = Effect("ScorchDecal");
        tesla.ZAP = Effect("Zap");
        tesla.attackSound = new AudioClip();

        GameObject lampObject = Port("LampTower", new Vector3(0f, 1f, 20f));
        lamp = lampObject.AddComponent<Tower>();
        lamp.light = Make("Light", Vector3.up * 4f, lampObject.transform).AddComponent<Light>();

        placer = Make("CablePlacer", Vector3.zero).AddComponent<SpawnRopeOnClick>();
        placer.ropePrefab = Cable();
        placer.placerGizmo = Host.Prefab("PlacerGizmo");
        placer.placableGround = LayerMask.GetMask("World");

        GameObject janitorObject = Make("Janitor", laundry.position);
        janitorObject.AddComponent<NavMeshAgent>().speed = 6f;
        janitorObject.AddComponent<Animator>();
        janitorObject.AddComponent<JanitorAnimController>();
        janitor = janitorObject.AddComponent<Janitor>();
        janitor.LaundryRoom = laundry;
        janitor.trashLegs = Make("TrashLegs", Vector3.zero, janitorObject.transform).AddComponent<MeshRenderer>();
        janitor.kidDecal = Host.Prefab("KidDecal");
        janitor.kidMask = LayerMask.GetMask("Default");

        kidPrefab = Host.Prefab("Kid");
        kidPrefab.tag = "kid";
        Box(kidPrefab, new Vector3(1f, 2f, 1f));
        kidPrefab.AddComponent<KidController>();

        // The rig looks straight down; its camera sits behind it at the zoom's distance.
        GameObject rigObject = Make("CameraRig", Vector3.zero);
        rigObject.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        GameObject cameraObject = Make("Main Camera", new Vector3(0f, 0f, -40f), rigObject.transform);
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        rig = rigObject.AddComponent<CameraController>();
        rig.edgeDist = 20;
        rig.minZoom = 5f;
        rig.maxZoom = 20f;
        rig.minMoveSpeed = 10f;
        rig.maxMoveSpeed = 40f;
        rig.minRotateSpeed = 30f;
        rig.maxRotateSpeed = 90f;
        rig.minDist = -10f;
        rig.maxDist = -40f;
    }

    // A kid placed in the level, heading for the tide pods.
    public KidController Kid(Vector3 position)
    {
        KidController kid = Object.Instantiate(kidPrefab, position, Quaternion.identity).GetComponent<KidController>();
        kid.destination = tidePods;
        return kid;
    }

    // Holds the rig over the point and the mouse in the middle of the screen, so the mouse is over it.
    public void Point(Vector3 position)
    {
        rig.transform.position = new Vector3(position.x, 0f, position.z);
        Host.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
    }

    public void Click(Vector3 position, int button = 0)
    {
        Point(position);
        Host.mouseButtonsDown.Add(button);
        Host.Frame();
    }
}
