/*
 * Checks what the level's scripts do by driving frames directly. xUnit makes a new instance for
 * each test, so the constructor builds a fresh level every time. Run holds the same keys for a
 * number of frames with the mouse at the screen centre. RunUntil steps one frame at a time until
 * its condition holds or 500 frames pass, so a stuck test fails at its next assert instead of
 * hanging.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The jobs on the example's level; the stand-in's state is static, so one class runs
// them one at a time, each on a fresh level.
public class JobTests
{
    private readonly Transform _player;
    private readonly PlayerController _controller;

    public JobTests()
    {
        Level.Build();
        _player = Level.Find("Player").transform;
        _controller = _player.GetComponent<PlayerController>();
    }

    private static string Scene => SceneManager.GetActiveScene().name;
    private static bool Animated(string name, string parameter) => Level.Find(name).GetComponent<Animator>().GetBool(parameter);

    private static void Run(int frames, params KeyCode[] keys)
    {
        for (var i = 0; i < frames; i++)
            Engine.Frame(new Vector3(400, 300, 0), keys);
    }

    private static void RunUntil(Func<bool> done, params KeyCode[] keys)
    {
        for (var i = 0; i < 500 && !done(); i++)
            Run(1, keys);
    }

    [Fact]
    public void WalkMovesAndTurnsAlongZWhileFree()
    {
        Run(10, KeyCode.D);
        Assert.True(_player.position.z > 0.5f && _player.forward.z > 0.99f && Animated("Player", "isMoving"));
        var z = _player.position.z;
        Run(10, KeyCode.A);
        Assert.True(_player.position.z < z - 0.5f && _player.forward.z < -0.99f);
        // With both keys held, the first frame settles, then five more must leave z where it is,
        // and so must D once canMove is off.
        Run(1, KeyCode.A, KeyCode.D);
        z = _player.position.z;
        Run(5, KeyCode.A, KeyCode.D);
        _controller.canMove = false;
        Run(5, KeyCode.D);
        Assert.Equal(z, _player.position.z, 3);
    }

    [Fact]
    public void JumpRisesFromTheGroundOnlyAndHeldSpaceClimbsHigher()
    {
        var body = _player.GetComponent<Rigidbody>();
        Run(1, KeyCode.Space);
        // Exactly 6 holds only if the jump speed is set after this frame's Physics.Step, which
        // would otherwise have taken 9.81 × 0.02 = 0.1962 off it.
        Assert.True(body.velocity.y == 6 && Animated("Player", "jump"));
        Run(14, KeyCode.Space);
        var held = _player.position.y;
        Run(1);
        Run(1, KeyCode.Space);
        Assert.True(body.velocity.y < 5);
        Run(60);
        Run(1, KeyCode.Space);
        Run(14);
        // The same 15 frames, with Space let go after the first, must end at least 0.5 lower than
        // the held jump.
        Assert.True(held > _player.position.y + 0.5f);
        Run(60);
        _controller.canMove = false;
        Run(1, KeyCode.Space);
        Assert.True(body.velocity.y <= 0);
    }

    [Fact]
    public void DeepDropKillsButAJumpLandingBackDoesNot()
    {
        // Space is held, but GetKeyDown is true only in the first frame, so this is one jump that
        // lands back on the same floor.
        Run(60, KeyCode.Space);
        Assert.True(_controller.isGrounded && _controller.life == 1 && Scene == Level.SceneName);
        // Walking back off z -3 drops to the lower floor's top at -5, further than
        // fallDeathDistance 3.
        Run(100, KeyCode.A);
        Assert.Equal("Scenes/GameOver", Scene);
    }

    /// <summary>
    /// The trap spans z 5.75 to 6.25; the void lies below the gap after z 12.
    /// </summary>
    [Theory]
    [InlineData(5f, 20)]
    [InlineData(11f, 60)]
    public void TrapAndVoidKillTheLastLife(float z, int frames)
    {
        _player.position = new Vector3(0, 0, z);
        Run(frames, KeyCode.D);
        Assert.Equal("Scenes/GameOver", Scene);
    }

    [Fact]
    public void CheeseAddsALifeThenTheTrapRespawnsTheMouse()
    {
        var lives = Level.Find("Lives").transform;
        Run(30, KeyCode.D);
        // The cheese at z 3 is reached within 30 frames of D; it is destroyed and a second icon
        // appears.
        Assert.True(_controller.life == 2 && lives.childCount == 2);
        Assert.DoesNotContain(SceneManager.GetActiveScene().GetRootGameObjects(), o => o.name == "Cheese");
        // Walking on reaches the trap at z 6, which takes the extra life back and returns the
        // mouse to the spawn at the origin.
        RunUntil(() => _controller.life == 1, KeyCode.D);
        Assert.True(lives.childCount == 1 && _controller.canMove && _player.position == Vector3.zero);
    }

    [Fact]
    public void MatchLightsFillsTheTimerAndGoesOut()
    {
        var lights = new[] { "Player light", "Background light", "Background point light" };
        var light = Array.ConvertAll(lights, name => Level.Find(name).GetComponent<Light>());
        var timer = Level.Find("Timer").GetComponent<Image>();
        var match = Level.Find("Match");
        Run(1, KeyCode.E);
        Assert.InRange(light[0].intensity, 2.2f, 2.5f);
        Assert.True(light[1].intensity == 0.02f && light[2].intensity == 4 && timer.fillAmount == 0);
        Assert.True(Animated("Player", "hasMatch") && match.activeSelf);
        var intensity = light[0].intensity;
        // 75 frames are 1.5 s, half of the 3 s deathTime set in Level.
        Run(75);
        Assert.NotEqual(intensity, light[0].intensity);
        Assert.Equal(0.5f, timer.fillAmount, 2);
        Run(1, KeyCode.E);
        Assert.All(light, l => Assert.Equal(0, l.intensity));
        Assert.False(Animated("Player", "hasMatch") || match.activeSelf || timer.fillAmount != 0);
    }

    [Fact]
    public void BurntOutMatchSendsTheCatToEatTheMouse()
    {
        var cat = Level.Find("Cat").transform;
        Run(1, KeyCode.E);
        RunUntil(() => !_controller.canMove);
        Assert.True(cat.position.y > 1.5f && Animated("Cat", "jump") && !Level.Find("Match").activeSelf);
        RunUntil(() => Animated("Cat", "eat"), KeyCode.D);
        Assert.True(Vector3.Distance(cat.position, _player.position) < 0.5f && _player.position.z == 0);
        Run(45);
        Assert.Equal(Level.SceneName, Scene);
        // With eatTime 1 s, which is 50 frames, the game over must come between 45 and 55 frames
        // after eating starts.
        Run(10);
        Assert.Equal("Scenes/GameOver", Scene);
    }

    [Fact]
    public void WithASecondLifeTheCatGoesBackOnPatrol()
    {
        var cat = Level.Find("Cat").transform;
        Run(30, KeyCode.D);
        Run(1, KeyCode.E);
        RunUntil(() => _controller.life == 1);
        Assert.True(_controller.canMove && _player.position == Vector3.zero && !Animated("Cat", "eat"));
        var z = cat.position.z;
        Run(5);
        // Back on patrol, the cat moves along z at 2 above the camera, the pivotsHeightOffset from
        // Level.
        Assert.True(cat.position.z != z && cat.position.y == Level.Find("Main Camera").transform.position.y + 2);
    }

    [Fact]
    public void CatTurnsAtAPivotAndPatrolsAtCameraHeight()
    {
        var cat = Level.Find("Cat").transform;
        var camera = Level.Find("Main Camera").transform;
        Run(1);
        Assert.True(cat.forward.z < -0.99f);
        Run(30);
        Assert.True(cat.forward.z > 0.99f);
        var z = cat.position.z;
        Run(10, KeyCode.Space);
        Assert.True(cat.position.z > z && camera.position.y > 1.1f);
        Assert.Equal(camera.position.y + 2, cat.position.y, 4);
    }

    [Fact]
    public void CameraClosesPartOfTheGapAndLooksAtThePlayer()
    {
        var camera = Level.Find("Main Camera").transform;
        Run(20, KeyCode.D);
        var before = camera.position;
        var player = _player.position;
        Run(1, KeyCode.D);
        // The camera closes a tenth of the gap to the player plus (10, 1, 0), a tenth being its
        // movementSpeed 5 times deltaTime 0.02; the target uses the player's position from before
        // this frame.
        Assert.True((camera.position - Vector3.Lerp(before, player + new Vector3(10, 1, 0), 0.1f)).magnitude < 1e-4f);
        var toPlayer = player - camera.position;
        Assert.True((camera.forward - toPlayer * (1 / toPlayer.magnitude)).magnitude < 1e-4f);
    }

    [Fact]
    public void DoorLoadsItsSceneForThePlayerOnly()
    {
        // A box with a body falls from y 3 onto the far floor, inside the door's trigger, which
        // must not load the level for it.
        var crate = new GameObject("Crate");
        crate.transform.position = new Vector3(1, 3, 18);
        crate.AddComponent<Collider>();
        crate.AddComponent<Rigidbody>();
        Run(50);
        Assert.Equal(Level.SceneName, Scene);
        _player.position = new Vector3(0, 0, 16);
        Run(50, KeyCode.D);
        Assert.Equal("Scenes/Level2", Scene);
    }

    [Fact]
    public void CursorSitsWhereTheMousePoints()
    {
        var camera = Level.Find("Main Camera").transform;
        var cursor = Level.Find("Cursor").transform;
        Run(1);
        // At the screen centre, ScreenToWorldPoint adds only the turned (0, 0, depth), so lying 10
        // along forward means a depth of 10.
        Assert.True((cursor.position - (camera.position + camera.forward * 10)).magnitude < 1e-4f);
        var z = cursor.position.z;
        // 200 pixels right at depth 10 is about 3.8 units; the camera, at x 10 looking back at the
        // player, faces roughly -x, so that offset turns toward +z.
        Engine.Frame(new Vector3(600, 300, 0));
        Assert.True(cursor.position.z > z + 1);
    }

    [Fact]
    public void MenuTogglesQuitsAndLoadsScenes()
    {
        var menu = Level.Find("Menu").GetComponent<UIController>();
        var pauseMenu = Level.Find("PauseMenu");
        menu.ToggleGameObject(pauseMenu);
        Assert.True(pauseMenu.activeSelf);
        menu.ToggleGameObject(pauseMenu);
        Assert.False(pauseMenu.activeSelf);
        var quit = false;
        Application.quitting += () => quit = true;
        menu.QuitGame();
        Assert.True(quit);
        // The load waits for the end of the frame, hence the Run before the check.
        menu.LoadScene("Scenes/Menu");
        Run(1);
        Assert.Equal("Scenes/Menu", Scene);
    }
}
