/*
 * Tests that drive the whole game through Program: each one starts a new game, feeds text input
 * lines that each run a number of frames, then checks positions, material names, flags and active
 * states on the current Level. The game lives in static state (Level.Current, Host.QuitRequested,
 * Program.Frames), so tests cannot run side by side, which the assembly attribute below enforces.
 * A kill-zone fall or R replaces Level.Current, so the cached level is fetched again after every
 * batch of lines. Expected values come from walking 0.24 a frame and turning 2 degrees a frame per
 * unit of mouse input.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh game with the example's level and plays input lines through the example's own
/// reader: "frames Horizontal Vertical MouseX MouseY [keys]". The player starts at x 2 facing +z and
/// walks 0.24 a frame; the cube rests at x 4.
/// </summary>
public class LevelTests
{
    /// <summary>Walks to x 3.92, looks down at the cube, picks it up and looks ahead again.</summary>
    private static readonly string[] PickUp = { "8 1 0 0 0", "15 0 0 0 -1", "1 0 0 0 0 E", "15 0 0 0 1" };

    /// <summary>
    /// Holds a reference to one level; after a reload it is out of date until Play fetches
    /// Level.Current again.
    /// </summary>
    private Level level;

    /// <summary>
    /// xUnit builds a new instance for each test, so each Fact starts a new game before it runs.
    /// </summary>
    public LevelTests()
    {
        Program.StartGame();
        level = Level.Current;
    }

    private Level Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            // Each line must be accepted; its text is the failure message, so it shows which step
            // broke.
            Assert.True(Program.Play(line), line);
        }
        return level = Level.Current;
    }

    /// <summary>
    /// A held cube is parented to the player, so this check needs no other state.
    /// </summary>
    private bool Held => level.Cube.transform.parent == level.Player.transform;

    private static void Near(Vector3 expected, Vector3 actual)
    {
        // Compares the length of the difference with 0.01, not each axis on its own.
        Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
    }

    // The jobs, one test each.

    [Fact]
    public void WalkMovesAlongRightAndForwardFallsOffTheFloorAndWritesX()
    {
        // 10 frames right from x 2 give 2 + 10 × 0.24 = 4.4, which is past 4.3; 10 forward frames
        // give z 2.4.
        Play("10 1 0 0 0", "10 0 1 0 0");
        Vector3 p = level.Player.transform.position;
        Assert.True(p.x > 4.3f && p.z > 2f && p.y == 1f, p.ToString());
        Assert.Equal(p.x, level.PlayerMaterial.GetFloat(Level.XProperty));

        // 135 more frames take x to about 36.8, past the floor; a y below 1 that keeps dropping
        // over 5 frames shows a fall.
        Play("135 1 0 0 0", "10 0 0 0 0");
        float y = level.Player.transform.position.y;
        Play("5 0 0 0 0");
        Assert.True(y < 1f && level.Player.transform.position.y < y);
    }

    [Fact]
    public void MouseTurnsAndPitchesAndTheRayMarksTheCube()
    {
        // 8 frames reach x 3.92; 15 frames of MouseY -1 pitch down 30 degrees, onto the cube,
        // which sets IsOutlined to 1.
        Play("8 1 0 0 0", "15 0 0 0 -1");
        Assert.Equal(30f, level.Look.Pubrotate, 3);
        Assert.Equal(1, level.Outline.GetInt("IsOutlined"));

        // 45 frames of MouseX turn 90 degrees, so forward now runs along +x: from 3.92, x passes 6
        // and z stays at 0.
        Play("45 0 0 1 0", "10 0 1 0 0");
        Assert.Equal(0, level.Outline.GetInt("IsOutlined"));
        Vector3 p = level.Player.transform.position;
        Assert.True(p.x > 6f && Mathf.Abs(p.z) < 0.01f, p.ToString());
    }

    [Fact]
    public void CarriedCubeFollowsThePitchStopsAtTheWallAndDrops()
    {
        Play(PickUp);
        Assert.True(Held);
        // 45 frames of MouseY 1 pitch up 90 degrees, so the carried cube swings above the player
        // and toward it.
        Play("45 0 0 0 1");
        Vector3 high = level.Cube.transform.position;
        Assert.True(high.y > 1.9f && high.z < 1.1f, high.ToString());

        // Level again, 17 frames take the player to about x 8, where the cube stops against the
        // wall.
        Play("45 0 0 0 -1", "17 1 0 0 0", "1 0 0 0 0");
        Vector3 atWall = level.Cube.transform.position;
        Assert.True(atWall.x > 7.5f && atWall.z < 1.2f, atWall.ToString());

        Play("1 0 0 0 0 E");
        Assert.False(Held);
        Assert.Null(level.Cube.transform.parent);
    }

    [Fact]
    public void DroppedCubeFallsWithXAndReplaysBackwards()
    {
        Play(PickUp);
        // 22 frames carry the cube to about x 9.2 before E drops it.
        Play("22 1 0 0 0", "1 0 0 0 0 E");
        Vector3 drop = level.Cube.transform.position;
        Play("10 1 0 0 0");
        // The dropped cube falls until it rests at y 0.5, its height at the start.
        Assert.Equal(0.5f, level.Cube.transform.position.y, 2);

        // Back over the fall: the cube rises again where it fell, with no jump to another pose.
        float lastY = 0.5f;
        // Stepping back one frame at a time, the cube must rise steadily, never above its drop
        // height, and stay at the drop x.
        while (level.Player.transform.position.x > drop.x + 0.3f)
        {
            Play("1 -1 0 0 0");
            Vector3 c = level.Cube.transform.position;
            Assert.True(Mathf.Abs(c.x - drop.x) < 0.05f && c.y >= lastY - 0.001f && c.y <= drop.y + 0.001f, c + " at " + level.Player.transform.position);
            lastY = c.y;
        }

        // Over the carried stretch the ghost shows where the player held it.
        Play("5 -1 0 0 0");
        Vector3 ghost = level.Ghost.transform.position;
        Assert.True(Mathf.Abs(ghost.x - level.Player.transform.position.x) < 0.1f && ghost.y == 1f, ghost.ToString());
        Assert.Equal(ghost.x, level.Cube.transform.position.x, 2);

        // Below the earliest held x, 3.9, the cube keeps that pose.
        Play("20 -1 0 0 0");
        Vector3 earliest = level.Cube.transform.position;
        Play("4 -1 0 0 0");
        Assert.True(level.Player.transform.position.x < 3f);
        Near(new Vector3(3.92f, 1, 1.5f), earliest);
        Assert.Equal(earliest, level.Cube.transform.position);
    }

    [Fact]
    public void CubeDroppedIntoTheLaserStaysThere()
    {
        Play(PickUp);
        // 67 frames reach x 20.0, the laser, before the drop.
        Play("67 1 0 0 0", "1 0 0 0 0 E");
        Vector3 socket = level.Cube.transform.position;
        Play("20 1 0 0 0");
        Near(socket, level.Cube.transform.position);
        // Held at y 1 rather than falling to 0.5.
        Assert.Equal(1f, socket.y, 2);
    }

    [Fact]
    public void CubeOnThePadRaisesTheDoorWithXAndWalkingBackUndoesIt()
    {
        Play(PickUp);
        // 34 frames reach x 12.08, over the pad; the 10 frames after the drop let the door start
        // rising.
        Play("34 1 0 0 0", "1 0 0 0 0 E", "10 1 0 0 0");
        Assert.True(level.Pad.Activated);
        // States show as swapped materials, checked by their names.
        Assert.Equal("ButtonOff", level.Pad.GetComponent<MeshRenderer>().material.name);
        Assert.Equal("LightOn", level.Lights[0].material.name);
        float door = level.Door.transform.position.y;
        Play("5 1 0 0 0");
        Assert.True(door > 1.5f && level.Door.transform.position.y > door);

        // 25 frames back pass the press point, so the door returns to exactly 1.5 and the light
        // goes off.
        Play("25 -1 0 0 0");
        Assert.False(level.Pad.Activated);
        Assert.Equal(1.5f, level.Door.transform.position.y);
        Assert.Equal("LightOff", level.Lights[0].material.name);
    }

    [Fact]
    public void SwitchTogglesTheControllerPlatformAndChildren()
    {
        // 92 frames reach x 24.08, in front of the switch, before E.
        Play("92 1 0 0 0", "1 0 0 0 0 E");
        Assert.True(level.Switch.Activated);
        Assert.Equal(-0.1f, level.SwitchButton.transform.localPosition.z, 3);
        Assert.Equal("LightOn", level.Lights[1].material.name);
        Play("10 1 0 0 0");
        Assert.True(level.Platform.transform.position.y > 2f);
        // The first three toggled objects turn on and the rest turn off.
        Assert.All(level.Toggled[..3], o => Assert.True(o.activeSelf));
        Assert.All(level.Toggled[3..], o => Assert.False(o.activeSelf));

        // A second E turns the switch off; Toggled[0] stays active while 1 and 2 turn off.
        Play("10 -1 0 0 0", "1 0 0 0 0 E");
        Assert.False(level.Switch.Activated);
        Assert.Equal(-0.3f, level.SwitchButton.transform.localPosition.z, 3);
        Assert.Equal("LightOff", level.Lights[1].material.name);
        Assert.True(level.Toggled[0].activeSelf);
        Assert.False(level.Toggled[1].activeSelf || level.Toggled[2].activeSelf);
    }

    [Fact]
    public void CheckpointIsKeptAndTheKillZoneReloadsThere()
    {
        // 120 frames reach x 30.8, past the checkpoint at x 30, which the GameMaster-tagged object
        // keeps.
        Play("120 1 0 0 0");
        GameObject master = GameObject.FindGameObjectWithTag("GameMaster");
        Assert.Equal(new Vector3(30, 1, 0), master.GetComponent<GameMaster>().lastCheckpoint);
        Level before = level;

        // 25 frames run off the floor and 60 idle frames fall into the kill zone, which loads a
        // new level at the checkpoint; the tagged object is the same one as before, and the new
        // level's Master is null.
        Play("25 1 0 0 0", "60 0 0 0 0");
        Assert.NotSame(before, level);
        Assert.Equal(new Vector3(30, 1, 0), level.Player.transform.position);
        Assert.Same(master, GameObject.FindGameObjectWithTag("GameMaster"));
        Assert.True(level.Master == null);
    }

    [Fact]
    public void RReloadsAtTheCheckpointAndEscapeQuits()
    {
        Play("120 1 0 0 0", "1 0 0 0 0 R");
        Assert.Equal(new Vector3(30, 1, 0), level.Player.transform.position);
        Assert.Equal(0.5f, level.Platform.transform.position.y);

        // Escape sets Host.QuitRequested, so later lines are still accepted but run no more
        // frames.
        Play("1 0 0 0 0 Escape");
        Assert.True(Host.QuitRequested);
        int frames = Program.Frames;
        Play("5 1 0 0 0");
        Assert.Equal(frames, Program.Frames);
    }

    // The rules the jobs rest on.

    [Fact]
    public void GroundCheckEndsAFallOnTheFloorBeyondTheGap()
    {
        // 160 frames reach x 40.4, across the gap; y then stays fixed for 20 more frames, so the
        // fall has ended.
        Play("160 1 0 0 0");
        Vector3 landed = level.Player.transform.position;
        Play("20 1 0 0 0");
        Assert.True(landed.x > 38f && landed.y < 1f, landed.ToString());
        Assert.Equal(landed.y, level.Player.transform.position.y);
    }

    [Fact]
    public void PitchIsClampedWithinNinetyDegrees()
    {
        // 60 frames would give 120 degrees, clamped to -90; 100 frames of -1 from there would
        // reach 110, clamped to 90.
        Play("60 0 0 0 1");
        Assert.Equal(-90f, level.Look.Pubrotate);
        Play("100 0 0 0 -1");
        Assert.Equal(90f, level.Look.Pubrotate);
    }

    [Fact]
    public void CubePickedUpBelowTheRecordedRangeIsRecordedWhenCarriedIntoIt()
    {
        // Carried back below x 0, dropped, and picked up again further back, where nothing is recorded.
        Play(PickUp);
        // 19 frames back reach x -0.64 before the drop; 2 more reach -1.12, where the cube is
        // picked up again.
        Play("19 -1 0 0 0", "1 0 0 0 0 E", "2 -1 0 0 0", "15 0 0 0 -1", "1 0 0 0 0 E", "15 0 0 0 1");
        Assert.True(Held && level.Player.transform.position.x < -1f);

        // 10 frames forward reach x 1.28, back inside the recorded range, where the cube keeps to
        // the player's x.
        Play("10 1 0 0 0");
        Assert.True(Held);
        Assert.Equal(level.Player.transform.position.x, level.Cube.transform.position.x, 2);

        Play("1 0 0 0 0 E", "3 -1 0 0 0");
        Assert.Equal(level.Player.transform.position.x, level.Ghost.transform.position.x, 2);
    }

    [Fact]
    public void SwitchShadowShowsOnlyWhileAimedAt()
    {
        // 92 frames face the switch from x 24.08; pitching up 40 degrees turns the ray away from
        // it.
        Play("92 1 0 0 0", "1 0 0 0 0");
        Assert.True(level.Shadow.activeSelf);
        Play("20 0 0 0 1");
        Assert.False(level.Shadow.activeSelf);
    }

    [Fact]
    public void ENotAimedAtTheCubePicksNothingUp()
    {
        // At pitch 0 the ray misses the cube, so E leaves it at its start pose.
        Play("8 1 0 0 0", "1 0 0 0 0 E", "5 1 0 0 0");
        Assert.False(Held);
        Near(new Vector3(4, 0.5f, 1.5f), level.Cube.transform.position);
    }

    [Fact]
    public void PlayerAloneDoesNotPressThePad()
    {
        // 42 frames reach x 12.08 and 8 forward frames reach z 1.92, onto the pad.
        Play("42 1 0 0 0", "8 0 1 0 0");
        Assert.True(level.Player.transform.position.z > 1.2f);
        Assert.False(level.Pad.Activated);
    }

    [Fact]
    public void DoorRewindFollowsTheActivationNodeMovedWhileStillOn()
    {
        Play(PickUp);
        // Over the pad, the held cube is lowered onto it while walking forward, then carried back.
        Play("35 1 0 0 0", "8 0.5 0 0 -1");
        Assert.True(level.Pad.Activated);
        Play("10 -1 0 0 0");
        Assert.True(level.Pad.Activated);
        float movedTo = level.Player.transform.position.x;

        // Lifted off, then walked back: the door holds until x passes the moved node, then rests at DownY.
        Play("10 1 0 0 0", "10 0 0 0 1", "10 -0.5 0 0 0");
        Assert.False(level.Pad.Activated);
        Assert.True(level.Player.transform.position.x > movedTo && level.Door.transform.position.y > 1.5f);
        Play("20 -0.5 0 0 0");
        Assert.True(level.Player.transform.position.x < movedTo);
        Assert.Equal(1.5f, level.Door.transform.position.y);
    }

    [Fact]
    public void SwitchUndoesAndRedoesAcrossItsPressAndThePlatformRewinds()
    {
        // The switch is pressed at x 24.08; walking to 26.48 and back to 23.36 passes behind the
        // press, which undoes it; 13 frames forward redo it.
        Play("92 1 0 0 0", "1 0 0 0 0 E", "10 1 0 0 0", "13 -1 0 0 0");
        Assert.False(level.Switch.Activated);
        Assert.Equal(-0.3f, level.SwitchButton.transform.localPosition.z, 3);
        Assert.Equal(0.5f, level.Platform.transform.position.y);

        Play("13 1 0 0 0");
        Assert.True(level.Switch.Activated);
        Assert.Equal(-0.1f, level.SwitchButton.transform.localPosition.z, 3);
        Assert.True(level.Platform.transform.position.y > 0.5f);
    }
}
