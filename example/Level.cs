/*
 * Builds the level in code: a fresh scene, three Ground-layer floors, trigger boxes for cheese,
 * trap, void and door, the cat and the player with their controllers, then lights, camera and UI
 * objects. Add places every object at x = 0, Box gives each one a collider 2 wide along x, and
 * Floor turns a top height and a z range into such a box. Find only works after Build, and only on
 * root objects.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Does what loading a scene does in Unity: builds the level with the classes of src/ and sets their
// serialized fields. The mouse walks along z on floors whose top is y = 0.
public static class Level
{
    public const string SceneName = "Scenes/Level1";

    public static void Build()
    {
        // Clears any earlier level's objects, time and held keys, so Build can run again for each
        // test.
        Engine.NewScene(SceneName);
        // A top of 0 from z -3 to 12 gives a box centred at y -0.5, z 4.5, 1 high and 15 deep; the
        // far floor leaves a gap from z 12 to 14.
        Floor("Floor", 0, -3, 12);
        Floor("Lower floor", -5, -14, -3);
        Floor("Far floor", 0, 14, 24);
        Box("Cheese", "Cheese", 0.5f, 3, 1, 0.5f).isTrigger = true;
        Box("MouseTrap", "MouseTrap", 0.25f, 6, 0.5f, 0.5f).isTrigger = true;
        // Spans y -3.5 to -1.5 and z 10 to 16, below the gap between the floors.
        Box("Void", "Void", -2.5f, 13, 2, 6).isTrigger = true;
        var door = Box("Door", "Untagged", 1, 18, 2, 1);
        door.isTrigger = true;
        Set(door.gameObject.AddComponent<DoorController>(), ("sceneName", "Scenes/Level2"));

        var cat = Add("Cat", 3, -6);
        cat.AddComponent<Animator>();
        var player = Add("Player", 0, 0, "Player");
        // The player is created before this call so that the cat's _player field can point to it.
        Set(cat.AddComponent<CatController>(), ("leftMovementPivot", Add("Left pivot", 3, -8)),
            ("rightMovementPivot", Add("Right pivot", 3, 8)), ("movementSpeed", 3f), ("jumpSpeed", 8f),
            ("pivotsHeightOffset", 2f), ("_player", player), ("jumpToPlayerDistanceOffset", 0.5f), ("eatTime", 1f));

        // A centre of 0.5 and a height of 1 put the box from the feet up, so at y 0 it just
        // touches the floor top without overlapping it.
        var body = player.AddComponent<Collider>();
        body.center = new Vector3(0, 0.5f, 0);
        body.size = new Vector3(0.5f, 1, 0.5f);
        player.AddComponent<Rigidbody>();
        player.AddComponent<Animator>();
        Set(player.AddComponent<PlayerController>(), ("playerSpawn", Add("Spawn", 0, 0)), ("fallDeathDistance", 3f),
            ("catController", cat.GetComponent<CatController>()));
        Set(player.AddComponent<PlayerMovement>(), ("movementSpeed", 5f));
        Set(player.AddComponent<PlayerJump>(), ("jumpSpeed", 6f), ("jumpSlowMultiplier", 3f), ("jumpFallMultiplier", 1.5f));
        var match = Add("Match", 0, 0);
        match.SetActive(false);
        var rig = Add("Rig", 0, 0);
        rig.AddComponent<Rig>();
        Set(player.AddComponent<FireController>(), ("playerPointLight", Add("Player light", 0, 0).AddComponent<Light>()),
            ("backGroundPointLight", Add("Background point light", 0, 0).AddComponent<Light>()),
            ("backGroundLight", Add("Background light", 0, 0).AddComponent<Light>()), ("match", match), ("rigObj", rig),
            ("changeIntensityTime", 0.1f), ("deathTime", 3f), ("timer", Add("Timer", 0, 0).AddComponent<Image>()));

        var camera = Add("Main Camera", 1, 0, "MainCamera");
        // With x 10 and y 1, the camera starts exactly at the player's position plus its offset
        // (10, 1, 0).
        camera.transform.position.x = 10;
        camera.AddComponent<Camera>();
        Set(camera.AddComponent<CameraMovement>(), ("player", player), ("movementSpeed", 5f), ("positionOffset", new Vector3(10, 1, 0)));

        var icon = Add("Life icon", 0, 0);
        var lives = Add("Lives", 0, 0);
        Set(lives.AddComponent<LifeController>(), ("life", icon));
        // Gives Lives one child copy of the icon, the one child the tests expect at one life.
        Object.Instantiate(icon, lives.transform);
        var cursor = Add("Cursor", 0, 0);
        cursor.AddComponent<FollowCursor>().Cursor = cursor;
        Add("Menu", 0, 0).AddComponent<UIController>();
        Add("PauseMenu", 0, 0).SetActive(false);
    }

    /// <summary>
    /// Only root objects are searched, and First throws when no name matches.
    /// </summary>
    public static GameObject Find(string name) => SceneManager.GetActiveScene().GetRootGameObjects().First(o => o.name == name);

    private static GameObject Add(string name, float y, float z, string tag = "Untagged")
    {
        var gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.position = new Vector3(0, y, z);
        return gameObject;
    }

    private static Collider Box(string name, string tag, float y, float z, float height, float depth)
    {
        var box = Add(name, y, z, tag).AddComponent<Collider>();
        box.size = new Vector3(2, height, depth);
        return box;
    }

    private static void Floor(string name, float top, float from, float to)
    {
        Box(name, "Untagged", top - 0.5f, (from + to) / 2, 1, to - from).gameObject.layer = LayerMask.NameToLayer("Ground");
    }

    // Sets the private serialized fields by name, as scene loading does.
    private static void Set(object target, params (string field, object value)[] fields)
    {
        // GetField returns null for a name that is not a private instance field, and the call then
        // throws.
        foreach (var (field, value) in fields)
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
