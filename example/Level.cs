/*
 * Builds the playable scene in code and reports its state as one line. The constructor creates
 * each GameObject through Make, adds colliders and renderers with Solid, Trigger, Render and
 * Controller, and fills private script fields by reflection through Set, while public fields are
 * assigned directly. Each object is made before anything that refers to it: the holding point and
 * ghost come before the cube, the pad's button before the door, and the switch before its lights,
 * toggled objects and platform. Status only reads the objects the constructor kept, so it can be
 * called after any frame.
 */
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.Animations;

/// <summary>
/// The one level, built in code as a scene holds it: objects, components and their serialized fields.
/// The floor runs along +x, which is time; the player starts at x 2 facing +z.
/// </summary>
public class Level
{
    /// <summary>
    /// These are bit positions in layer masks: 1 &lt;&lt; FloorLayer is 64 for the ground check, 1
    /// &lt;&lt; InteractableLayer is 128 for reaching, and 1 &lt;&lt; WallLayer is 256 for the
    /// cube's wall mask.
    /// </summary>
    public const int FloorLayer = 6;
    public const int InteractableLayer = 7;
    public const int WallLayer = 8;

    /// <summary>The property Movement writes the player's x into.</summary>
    public const string XProperty = "Vector1_7a4205ba8e6c42b6925f2ca2b6e796b7";

    /// <summary>
    /// Only Build sets this, and each call replaces it.
    /// </summary>
    public static Level Current { get; private set; }

    public GameObject Master;
    public GameObject Player;
    public MouseLook Look;
    public GameObject Cube;
    public Material Outline;
    public GameObject Ghost;
    public ActivationController Pad;
    public GameObject Door;
    public ActivationController Switch;
    public GameObject SwitchButton;
    public GameObject Shadow;
    public GameObject Platform;
    /// <summary>
    /// Holds five objects in a fixed order: Shown, its two children, Flat and its child.
    /// </summary>
    public GameObject[] Toggled;
    /// <summary>
    /// Index 0 is the pad's light and index 1 is the switch's light; Status prints their materials.
    /// </summary>
    public MeshRenderer[] Lights;
    public Material PlayerMaterial;

    public static void Build()
    {
        // Program registers this as the builder of scene 0, so every load of that scene makes a
        // fresh Level.
        Current = new Level();
    }

    private Level()
    {
        Master = Make("GameMaster", null, 0, 0, 0);
        Master.tag = "GameMaster";
        // The checkpoint (2, 1, 0) equals the player's start position.
        Master.AddComponent<GameMaster>().lastCheckpoint = new Vector3(2, 1, 0);

        // FloorA spans x -5 to 35 and FloorB spans x 38 to 62, both with their top at y 0 and z -4
        // to 4. The gap from 35 to 38 lies over the kill zone.
        Solid(Make("FloorA", null, 15, -0.5f, 0), FloorLayer, 40, 1, 8);
        Solid(Make("FloorB", null, 50, -0.5f, 0), FloorLayer, 24, 1, 8);

        // The stub controller's half-height of 1 puts the feet at y 0, which is also where the
        // ground check one unit below sits.
        Player = Make("Player", null, 2, 1, 0);
        Player.tag = "Player";
        CharacterController controller = Player.AddComponent<CharacterController>();
        Movement movement = Player.AddComponent<Movement>();
        // The material is kept here and handed to Movement, so Status reads XProperty from the
        // same instance that Movement writes.
        PlayerMaterial = new Material("PlayerX");
        Set(movement, "mat", PlayerMaterial);
        movement.controller = controller;
        movement.groundcheck = Make("GroundCheck", Player.transform, 0, -1, 0).transform;
        movement.collidable = 1 << FloorLayer;

        GameObject cam = Make("Camera", Player.transform, 0, 0.6f, 0);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        Look = cam.AddComponent<MouseLook>();
        Look.playerbody = Player.transform;
        Look.ReachDistance = 3;
        // Mask 128 reaches the cube, the switch box and the switch button, the only objects put on
        // layer 7.
        Look.interactable = 1 << InteractableLayer;

        // The holding point is a child 1.5 ahead of the player along z, so it moves with the
        // player; it is handed to the cube as CubeTracker.
        GameObject holder = Make("HoldingPoint", Player.transform, 0, 0, 1.5f);
        CubeTracking tracking = holder.AddComponent<CubeTracking>();
        tracking.zPeak = 0.5f;
        tracking.zPickupOffset = 1.5f;
        tracking.zPeakOffset = 1f;
        tracking.Yboundry = 1f;
        tracking.Ypeak = 1.5f;

        Ghost = Make("GhostPlayer", null, 99, -99, 99);

        // With the default 1 x 1 x 1 box, the cube's bottom rests at y 0. The Rigidbody lets the
        // physics step move it by its velocity.
        Cube = Make("Cube", null, 4, 0.5f, 1.5f);
        Cube.tag = "Cube";
        Cube.layer = InteractableLayer;
        BoxCollider cubeCollider = Cube.AddComponent<BoxCollider>();
        Cube.AddComponent<Rigidbody>();
        Cube.AddComponent<ParentConstraint>();
        Cube.AddComponent<InteractableController>().Col = cubeCollider;
        Outline = new Material("Outline");
        MeshRenderer cubeRenderer = Render(Cube, "CubeBody");
        // Outline is the second material, and it is the same instance Status reads IsOutlined
        // from.
        cubeRenderer.materials = new[] { cubeRenderer.material, Outline };
        Cube cube = Cube.AddComponent<Cube>();
        cube.player = Player;
        cube.CubeTracker = holder.transform;
        cube.rangeMIN = 0;
        cube.rangeMAX = 60;
        Set(cube, "rend", cubeRenderer);
        // SetValue applies no implicit conversion, so each value must already have its field's
        // type; this is why the mask is cast to LayerMask and the numbers below carry an f.
        Set(cube, "collidermask", (LayerMask)(1 << WallLayer));
        Set(cube, "EarliestMemnode", 9999f);
        Set(cube, "gravity", -20f);
        Set(cube, "fakeplayer", Ghost);

        // The wall spans x 7.5 to 8.5, y 0 to 4 and z 1.6 to 3.0, so it overlaps the cube's z
        // range of 1 to 2.
        Solid(Make("Wall", null, 8, 2, 2.3f), WallLayer, 1, 4, 1.4f);

        GameObject pad = Make("Pad", null, 12, 0.1f, 1.5f);
        // The pad spans x 11 to 13 and z 0.7 to 2.3, which covers the cube's z of 1.5.
        Trigger(pad, 2, 0.4f, 1.6f);
        Render(pad, "ButtonOn");
        Pad = Controller(pad);
        Button button = pad.AddComponent<Button>();
        Set(button, "on", new Material("ButtonOn"));
        Set(button, "off", new Material("ButtonOff"));
        GameObject padLight = Make("PadLight", pad.transform, 0, 3, 1);
        Render(padLight, "None");
        // This LightScript gets no AC here, unlike the switch light's.
        padLight.AddComponent<LightScript>();

        Door = Make("Door", null, 16, 1.5f, 0);
        DoorScript door = Door.AddComponent<DoorScript>();
        Set(door, "but", button);
        Set(door, "MoveSpeed", 1f);
        // DownY is the door's start height, and UpY is 3 above it.
        Set(door, "DownY", 1.5f);
        Set(door, "UpY", 4.5f);

        // Trigger puts the laser on layer 0, so none of the masks used here select it.
        Trigger(Make("Laser", null, 20, 1.7f, 1.5f), 1, 1, 1.6f).gameObject.tag = "Laser";

        GameObject switchBox = Make("Switch", null, 24, 1.5f, 2);
        // A single collider makes the box solid on layer 7 and also serves as its
        // InteractableController's Col.
        switchBox.AddComponent<InteractableController>().Col = Solid(switchBox, InteractableLayer, 1, 1, 0.4f);
        Switch = Controller(switchBox);
        // The button starts at local z -0.3, which equals buttonPositionA. buttonPositionB is 0.2
        // further along +z, and the shadow at -0.25 lies between them.
        SwitchButton = Make("SwitchButton", switchBox.transform, 0, 0, -0.3f);
        SwitchButton.AddComponent<InteractableController>().Col = Solid(SwitchButton, InteractableLayer, 0.4f, 0.4f, 0.2f);
        OtherButton other = switchBox.AddComponent<OtherButton>();
        Set(other, "button", SwitchButton);
        Set(other, "buttonPositionA", new Vector3(0, 0, -0.3f));
        Set(other, "buttonPositionB", new Vector3(0, 0, -0.1f));
        Set(other, "AC", Switch);
        Shadow = Make("ButtonShadow", switchBox.transform, 0, 0, -0.25f);
        Set(other, "buttonShadow", Shadow);
        // This is a root object rather than a child of the switch; it is wired to Switch through
        // its public AC.
        GameObject switchLight = Make("SwitchLight", null, 24, 4, 2);
        Render(switchLight, "None");
        switchLight.AddComponent<LightScript>().AC = Switch;
        Lights = new[] { padLight.GetComponent<MeshRenderer>(), switchLight.GetComponent<MeshRenderer>() };

        GameObject shown = Make("Shown", null, 26, 1, -3);
        Set(shown.AddComponent<DisableChildren>(), "AC", Switch);
        GameObject flat = Make("Flat", null, 27, 1, -3);
        Set(flat.AddComponent<Flatdisable1>(), "AC", Switch);
        Toggled = new[] { shown, Make("ShownA", shown.transform, 0, 1, 0), Make("ShownB", shown.transform, 0, 2, 0), flat, Make("FlatChild", flat.transform, 0, 1, 0) };

        Platform = Make("Platform", null, 28, 0.5f, 0);
        ActivateObject platform = Platform.AddComponent<ActivateObject>();
        Set(platform, "but", Switch);
        Set(platform, "MoveSpeed", 1f);
        // DownY 0.5 is the platform's start height, and UpY is 2.5 above it.
        Set(platform, "DownY", 0.5f);
        Set(platform, "UpY", 3f);

        // The checkpoint spans x 29.5 to 30.5 across the floor's full z depth. The kill zone spans
        // x 33.5 to 39.5 and y -10 to -6, below the floor gap.
        Trigger(Make("Checkpoint", null, 30, 1, 0), 1, 2, 8).gameObject.AddComponent<Checkpoint>();
        Trigger(Make("KillZone", null, 36.5f, -8, 0), 6, 4, 8).gameObject.AddComponent<KillZone>();
    }

    /// <summary>One line of what the level shows.</summary>
    public string Status()
    {
        // The lookup goes by tag rather than through Master, so it reads the first active object
        // tagged GameMaster in the host's list.
        Vector3 checkpoint = GameObject.FindGameObjectWithTag("GameMaster").GetComponent<GameMaster>().lastCheckpoint;
        string toggled = "";
        foreach (GameObject obj in Toggled)
        {
            // activeSelf is each object's own flag, so a child shows + even when its parent is
            // off.
            toggled += " " + obj.name + (obj.activeSelf ? "+" : "-");
        }
        // InvariantCulture keeps '.' as the decimal mark on any machine. "held" shows yes only
        // when the cube's direct parent is the player itself, not the holding point.
        return string.Format(CultureInfo.InvariantCulture,
            "frames {0} | player {1} pitch {2:F1} | cube {3} held {4} outline {5} | ghost {6} | pad {7} door {8:F2} | switch {9} platform {10:F2} | lights {11} {12} | active{13} | checkpoint {14} | x {15:F2}",
            Program.Frames, Player.transform.position, Look.Pubrotate, Cube.transform.position, Cube.transform.parent == Player.transform ? "yes" : "no",
            Outline.GetInt("IsOutlined"), Ghost.transform.position, Pad.Activated ? "on" : "off", Door.transform.position.y,
            Switch.Activated ? "on" : "off", Platform.transform.position.y, Lights[0].material, Lights[1].material, toggled, checkpoint,
            PlayerMaterial.GetFloat(XProperty));
    }

    private static GameObject Make(string name, Transform parent, float x, float y, float z)
    {
        // The parent is set before localPosition, so x, y and z are relative to the parent, or
        // world coordinates when parent is null.
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent;
        obj.transform.localPosition = new Vector3(x, y, z);
        return obj;
    }

    private static BoxCollider Solid(GameObject obj, int layer, float x, float y, float z)
    {
        // Each call adds one more BoxCollider and returns it, so callers can hand it on.
        obj.layer = layer;
        BoxCollider box = obj.AddComponent<BoxCollider>();
        box.size = new Vector3(x, y, z);
        return box;
    }

    private static BoxCollider Trigger(GameObject obj, float x, float y, float z)
    {
        // Layer 0 keeps triggers out of the masks 64, 128 and 256 used in this level.
        BoxCollider box = Solid(obj, 0, x, y, z);
        box.isTrigger = true;
        return box;
    }

    private static MeshRenderer Render(GameObject obj, string material)
    {
        MeshRenderer renderer = obj.AddComponent<MeshRenderer>();
        // A new material is made on each call, so no two renderers share one.
        renderer.material = new Material(material);
        return renderer;
    }

    private static ActivationController Controller(GameObject obj)
    {
        ActivationController controller = obj.AddComponent<ActivationController>();
        controller.matOn = new Material("LightOn");
        controller.matOff = new Material("LightOff");
        return controller;
    }

    /// <summary>Sets a private serialized field, as a scene file does.</summary>
    private static void Set(object target, string field, object value)
    {
        // This finds only non-public instance fields visible on the target's own type, so a
        // private field of a base class is missed. A misspelt name gives null and then a
        // NullReferenceException; a value of another type throws ArgumentException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
