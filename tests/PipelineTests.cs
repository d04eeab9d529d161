/*
 * Builds the pipeline scene and drives its parts one at a time. Rotater2 poses the arm instantly
 * or over time and resets it to two different poses, the claw button and ClawUser close and open
 * the claw, the spawn button keeps at most three coloured balls, and the spheres button places
 * spheres inside a range. Missing references are set on purpose to check the warnings and errors
 * they log.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PipelineTests : SceneTest
{
    public PipelineTests() => scene = Scene.Build("pipeline");

    [Fact]
    public void Rotater2PosesInstantlyOrAnimatedAndResets()
    {
        Rotater2 rotater = Get<Rotater2>("rotater");
        Vector3 start = Position("tip");
        // The nine angles, applied with animation off, move the tip at once by more than a unit.
        rotater.ApplyNewRotations(10f, 2f, 1f, 8f, 3f, 0f, 6f, 0f, 4f);
        Vector3 instant = Position("tip");
        Assert.True(Vector3.Distance(start, instant) > 1f);
        rotater.ResetRotations();
        Near(start, Position("tip"));
        rotater.animateRotation = true;
        rotater.ApplyNewRotations(10f, 2f, 1f, 8f, 3f, 0f, 6f, 0f, 4f);
        scene.Run("wait 2");
        // With animation on, the same angles reach nearly the same pose after 2 seconds, within
        // 0.3 units.
        Near(instant, Position("tip"), 0.3f);
        rotater.animateRotation = false;
        rotater.ResetRotationsHigh();
        // ResetRotationsHigh puts the tip at this fixed point, and ResetRotations2 then returns it
        // to the starting pose.
        Near(new Vector3(2f, 12.637f, 7.757f), Position("tip"));
        rotater.ResetRotations2();
        Near(start, Position("tip"));
    }

    [Fact]
    public void ClawButtonClosesAndOpensTheClaw()
    {
        claw claw = Get<claw>("claw");
        Transform finger = scene.objects["finger1"].transform;
        scene.Run("click claw");
        scene.Run("wait 1");
        Assert.Equal(90f, claw.globalClawValue);
        // The claw's value reads 90 while the first finger has turned 81 degrees from its rest
        // rotation, within 0.1.
        Assert.Equal(81.0, Quaternion.Angle(Quaternion.identity, finger.localRotation), 0.1);
        scene.Run("click claw");
        scene.Run("wait 1");
        Assert.Equal(0f, claw.globalClawValue);
        Assert.Equal(0.0, Quaternion.Angle(Quaternion.identity, finger.localRotation), 0.1);
        // SetClaws(true) closes the claw just as a first button click does.
        Get<ClawUser>("clawUser").SetClaws(true);
        scene.Run("wait 1");
        Assert.Equal(90f, claw.globalClawValue);
    }

    [Fact]
    public void SpawnKeepsUpToThreeBallsInThePipeline()
    {
        List<GameObject> sceneObjects = Get<Pipeline>("pipeline").sceneObjects;
        for (int i = 0; i < 3; i++) scene.Run("click spawn");
        Assert.Equal(3, sceneObjects.Count);
        Assert.All(sceneObjects, ball => Assert.Matches("^boule (Red|Green|Blue)$", ball.name));
        // Each ball is named after its material, for example "boule Red".
        Assert.All(sceneObjects, ball => Assert.Equal("boule " + ball.GetComponent<Renderer>().material.name, ball.name));
        scene.Run("click spawn");
        // A fourth spawn leaves a single ball, so the list is emptied before the new ball is
        // added.
        Assert.Single(sceneObjects);
    }

    [Fact]
    public void SpheresButtonCreatesSpheresInsideTheRange()
    {
        SphereCreator creator = Get<SphereCreator>("sphereCreator");
        // Setting the count before the click makes the number of logged positions an exact check.
        creator.numberOfSpheres = 5;
        scene.Run("click spheres");
        MatchCollection positions = Regex.Matches(Output, @"Sphere created at position: \((\S+), (\S+), (\S+)\)");
        Assert.Equal(5, positions.Count);
        foreach (Match position in positions)
        {
            float[] p = { Parse(position, 1), Parse(position, 2), Parse(position, 3) };
            // The 0.005 margin lets a coordinate that was rounded when printed sit just past the
            // edge of the range.
            Assert.InRange(p[0], creator.rangeMin.x - 0.005f, creator.rangeMax.x + 0.005f);
            Assert.InRange(p[1], creator.rangeMin.y - 0.005f, creator.rangeMax.y + 0.005f);
            Assert.InRange(p[2], creator.rangeMin.z - 0.005f, creator.rangeMax.z + 0.005f);
        }
    }

    /// <summary>
    /// The invariant culture reads a point as the decimal mark whatever the current culture is.
    /// </summary>
    static float Parse(Match match, int group) => float.Parse(match.Groups[group].Value, CultureInfo.InvariantCulture);

    [Fact]
    public void MissingReferencesAreLogged()
    {
        GameManager gameManager = Get<GameManager>("gameManager");
        // An empty material list and a missing pipeline make a single spawn click log both
        // warnings.
        gameManager.materials = new List<Material>();
        gameManager.pipeline = null;
        scene.Run("click spawn");
        Assert.Contains("[Warning] No materials available or child does not have a Renderer component.", Output);
        Assert.Contains("[Warning] External object or its list is not assigned.", Output);

        ClawUser clawUser = Get<ClawUser>("clawUser");
        // The claw has no variable by this name, so SetClaws only logs a warning.
        clawUser.targetVariableName = "grip";
        clawUser.SetClaws(true);
        Assert.Contains("[Warning] Variable 'grip' not found on claw", Output);

        SphereCreator creator = Get<SphereCreator>("sphereCreator");
        creator.spherePrefab = null;
        // With no prefab, CreateSphere returns null and logs an error instead of making a sphere.
        Assert.Null(creator.CreateSphere());
        Assert.Contains("[Error] Sphere prefab is not assigned.", Output);
    }
}
