using UnityEngine;
using Xunit;

/// <summary>The room's jobs, played through the game's own scripts in RoomScene.</summary>
public class RoomTests : EngineTest
{
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected (" + expected.x + ", " + expected.y + ", " + expected.z + "), got (" + actual.x + ", " + actual.y + ", " + actual.z + ")");
    }

    [Fact]
    public void GazeOnAPlanet_GlowsItsOutline_AndLookingAwayDimsIt()
    {
        var room = RoomScene.Load();
        room.LookAt(RoomScene.PlanetPosition);
        Host.Run(0.4f);
        Material material = room.planet.GetComponent<Renderer>().material;
        Assert.Equal(1f, material.GetColor("_OutlineColor").a);
        Assert.Equal(room.planet.outlineWidth, material.GetFloat("_Outline"));
        Assert.True(room.planet.GetComponent<ParticleSystem>().isPlaying);

        room.LookAt(new Vector3(-5f, 1f, 6f));
        Host.Run(0.4f);
        Assert.Equal(0f, material.GetColor("_OutlineColor").a);
        Assert.Equal(0f, material.GetFloat("_Outline"));
        Assert.False(room.planet.GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void TapOnAPlanet_StartsItsTour_AndTheRoomExitIsCountedAndSent()
    {
        var room = RoomScene.Load();
        room.LookAt(RoomScene.PlanetPosition);
        string printed = RoomScene.Printed(room.Tap);
        Assert.Contains("Analytics event LeaveRoom: timeInRoom=", printed);
        Assert.Contains("numTimesLeftRoom=1", printed);
        Host.Run(1f);
        Assert.True(SelectableTour.tourInProgress);
        Assert.True(room.paths.isActive);
    }

    [Fact]
    public void SecondTapOnTheMusicButton_WithinItsCooldown_ChangesNothing()
    {
        var room = RoomScene.Load();
        room.LookAt(room.music.transform.position);
        room.Tap();
        Assert.Equal(0f, room.audio.MasterMusicVolume);
        Host.Run(0.5f);
        room.Tap();
        Assert.Equal(0f, room.audio.MasterMusicVolume);
        Host.Run(0.6f);
        room.Tap();
        Assert.Equal(0.35f, room.audio.MasterMusicVolume);
    }

    [Fact]
    public void Tour_FliesToThePathsEnd_OrbitsAtThatDistance_AndHomeBringsThePlayerBack()
    {
        var room = RoomScene.Load();
        room.LookAt(RoomScene.PlanetPosition);
        room.Tap();
        Host.Run(2f);
        Assert.False(room.paths.isActive);
        Near(RoomScene.PathEnd, room.vehicle.position);

        // Facing +x, the orbit carries the player round, at the same distance, to the side where
        // the object is ahead (to within the orbit's dead zone of 0.01 radians).
        room.LookAt(room.head.position + Vector3.right);
        Host.Run(2f);
        Assert.Equal(10f, Vector3.Distance(RoomScene.TourObjectPosition, room.vehicle.position), 3);
        Near(RoomScene.TourObjectPosition - Vector3.right * 10f, room.vehicle.position, 0.1f);

        room.LookAt(room.home.transform.position);
        string printed = RoomScene.Printed(() => { room.Tap(); Host.Run(1f); });
        Near(RoomScene.PlayerStart, room.vehicle.position);
        Assert.False(SelectableTour.tourInProgress);
        Assert.Contains("Analytics event Experience: experienceName=Sun, experienceType=tour", printed);
    }
}
