/*
 * Builds the arm scene and checks four behaviours. Space and R pose the arm and then put it back,
 * a tip record is appended to tipData.txt each second, a ball turns to point straight down while
 * logging its angular distance, and the cube's bounds are logged as a zone.
 */
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ArmTests : SceneTest
{
    public ArmTests() => scene = Scene.Build("arm");

    [Fact]
    public void SpacePosesTheArmAndRPutsItBack()
    {
        scene.Run("key Space");
        Vector3 posed = Position("tip");
        scene.Run("key R");
        // After R the tip sits 13 units straight above the arm's base.
        Near(Position("arm") + new Vector3(0f, 13f, 0f), Position("tip"));
        // Without this check, a Space press that moved nothing would pass as well.
        Assert.True(Vector3.Distance(posed, Position("tip")) > 1f);
    }

    [Fact]
    public void Agent1LogsTheTipEachSecond()
    {
        string file = Path.Combine(Application.persistentDataPath, "tipData.txt");
        // The file keeps lines from earlier runs, so only the lines added after this count are
        // checked.
        int before = File.ReadAllLines(file).Length;
        scene.Run("wait 2");
        string[] added = File.ReadAllLines(file)[before..];
        Assert.True(added.Length >= 2);
        Assert.All(added, line => Assert.Matches(@"^Position: \(.+\), Rotation: \(.+\)$", line));
        // Two different lines show that the recorded tip actually changed between seconds.
        Assert.NotEqual(added[0], added[1]);
    }

    [Fact]
    public void AngularDistanceShowcaseTurnsTheBallDownAndLogsEachFrame()
    {
        Transform ball = scene.objects["ball"].transform;
        Near(ball.position, ball.GetChild(0).position);
        scene.Run("wait 2");
        // At the end the ball is within half a degree of a -180 degree turn about z.
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 0f, -180f), ball.rotation) < 0.5f);
        MatchCollection values = Regex.Matches(Output, @"Angular Distance to Vertical Down: (\S+) degrees");
        // Two seconds give exactly 21 logged values, each between -1 and 0 degrees.
        Assert.Equal(21, values.Count);
        Assert.All(values, value => Assert.InRange(float.Parse(value.Groups[1].Value, CultureInfo.InvariantCulture), -1f, 0f));
    }

    [Fact]
    public void ZoneLogsTheCubesBox()
    {
        Transform cube = scene.objects["cube"].transform;
        // The zone runs from the cube's position minus half its scale to its position plus half
        // its scale.
        Assert.Contains($"Zone Min: {cube.position - cube.localScale / 2}, Zone Max: {cube.position + cube.localScale / 2}", Output);
    }
}
