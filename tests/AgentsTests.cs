/*
 * Builds the agents scene and checks its two agents through the log text, object positions and
 * cumulative rewards. The tests cover a key M press that replaces RobotAgent's sphere and requests
 * a decision, RobotAgent2 deciding on its own as time passes, how RobotAgent turns actions in the
 * range -1 to 1 into rotater angles, and the error that an AgentController with no agent logs.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using Unity.MLAgents.Actuators;
using UnityEngine;
using Xunit;

public class AgentsTests : SceneTest
{
    public AgentsTests() => scene = Scene.Build("agents");

    /// <summary>
    /// Matches the observation line the agents print, using the invariant culture so the decimal
    /// mark stays a point under any current culture: (1.234, 0, -2) gives "observations [1.23,
    /// 0.00, -2.00]".
    /// </summary>
    static string Observation(Vector3 v) => FormattableString.Invariant($"observations [{v.x:F2}, {v.y:F2}, {v.z:F2}]");

    [Fact]
    public void KeyMRespawnsTheSphereAndRequestsADecision()
    {
        RobotAgent agent = Get<RobotAgent>("robotAgent");
        // sphereInstance is private, so it is read by reflection both before and after the key
        // press.
        FieldInfo sphereInstance = typeof(RobotAgent).GetField("sphereInstance", BindingFlags.NonPublic | BindingFlags.Instance);
        GameObject first = (GameObject)sphereInstance.GetValue(agent);
        Assert.NotNull(first);
        scene.Run("key M");
        GameObject sphere = (GameObject)sphereInstance.GetValue(agent);
        // A different object shows that key M spawned a new sphere rather than moving the first
        // one.
        Assert.NotSame(first, sphere);
        Assert.Contains("robotAgent decision: " + Observation(sphere.transform.position - Position("arm")), Output);
        // The reward is the inverse of the sphere-to-tip distance, so a distance of 4 must give
        // 0.25, within 0.0001.
        Assert.Equal(1f / Vector3.Distance(sphere.transform.position, Position("tip")), agent.GetCumulativeReward(), 0.0001);
        Assert.Contains("Agent decision requested.", Output);
    }

    [Fact]
    public void RobotAgent2DecidesEveryDecisionPeriodFrames()
    {
        RobotAgent2 agent = Get<RobotAgent2>("robotAgent2");
        Vector3 start = Position("tip");
        scene.Run("wait 0.4");
        // After 0.4 seconds exactly one decision has been logged, and its observation is the
        // sphere's position relative to the arm.
        Assert.Single(Regex.Matches(Output, "robotAgent2 decision: " + Regex.Escape(Observation(Position("sphere") - Position("arm")))));
        Assert.Contains($"Distance to start object: {Position("sphere") - Position("arm")}", Output);
        Assert.NotEqual(start, Position("tip"));
        Assert.Equal(1f / Vector3.Distance(Position("sphere"), Position("tip")), agent.GetCumulativeReward(), 0.0001);
        scene.Run("wait 0.5");
        // By 0.9 seconds in total a second decision has come, and only a second.
        Assert.Equal(2, Regex.Matches(Output, "robotAgent2 decision:").Count);
    }

    [Fact]
    public void ActionsAreMappedFromMinusOneToOneOntoZeroToFifteen()
    {
        float[] actions = { -1f, 0f, 1f, -1f, 0f, 1f, -1f, 0f, 1f };
        Get<RobotAgent>("robotAgent").OnActionReceived(new ActionBuffers(actions));
        // The mapping is (a + 1) * 7.5, so -1 gives 0, 0 gives 7.5 and 1 gives 15, and the test
        // expects it written back into the same array it passed in.
        Assert.Equal(new[] { 0f, 7.5f, 15f, 0f, 7.5f, 15f, 0f, 7.5f, 15f }, actions);
        Vector3 tip = Position("tip");
        Get<Rotater2>("rotater").ApplyNewRotations(0f, 7.5f, 15f, 0f, 7.5f, 15f, 0f, 7.5f, 15f);
        // Applying the mapped angles straight to the rotater leaves the tip where OnActionReceived
        // put it, so the agent hands exactly those values to Rotater2.
        Near(tip, Position("tip"));
    }

    [Fact]
    public void AgentControllerWithNoAgentLogsItsError()
    {
        // This controller gets no agent assigned, and one tenth of a second is enough for it to
        // log the error.
        new GameObject("controller").AddComponent<AgentController>();
        scene.Run("wait 0.1");
        Assert.Contains("[Error] MyAgent reference is not set!", Output);
    }
}
