/*
 * Runs the pipeline scene against the local service that Service.Start launches, so the scripts'
 * HTTP requests get real replies. The tests type a command and execute it, turn the arm toward a
 * target from a vector the service returns, feed the pipeline commands it cannot run, and point
 * the vector script at a second listener that sends a bad reply and then stops answering.
 */
using System.Collections;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>The pipeline scene with the service stand-in listening where the scripts send.</summary>
public class ServiceTests : SceneTest
{
    /// <summary>
    /// A static constructor starts the service once, before the first test of this class runs.
    /// </summary>
    static ServiceTests() => Service.Start();

    public ServiceTests() => scene = Scene.Build("pipeline");

    [Fact]
    public void ExecuteRunsTheServicesCommandsOneDelayApart()
    {
        CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a comma as decimal separator
        scene.Run("click spawn");
        GameObject ball = Get<Pipeline>("pipeline").sceneObjects[0];
        float before = Vector3.Distance(Position("tip"), ball.transform.position);
        scene.Run("type pick up the " + ball.name);
        scene.Run("click execute");
        // Right after the click only the first command, which opens the claw, has run, and the
        // move waits for the next delay.
        Assert.Contains("Invoked method: ActionClaw with parameters: false", Output);
        Assert.DoesNotContain("Invoked method: MoveRobot", Output);
        scene.Run("wait 2");
        Assert.Contains("Invoked method: MoveRobot", Output);
        // Two seconds later the arm has moved toward the ball, but the claw has not yet closed.
        Assert.DoesNotContain("Invoked method: ActionClaw with parameters: true", Output);
        Assert.True(Vector3.Distance(Position("tip"), ball.transform.position) < before);
        Vector3 moved = Position("tip");
        // Asking for the ball's position relative to the arm again leaves the tip where it is.
        Get<SendMessageAndGetVector>("vector").GetInputsForPosition(ball.transform.position - Position("arm"));
        scene.Run("wait 0.1");
        Near(moved, Position("tip")); // the pose that the service's vector for the ball gives
        scene.Run("wait 2");
        // After two more seconds the claw is closed, and a second later its value reads 90.
        Assert.Contains("Invoked method: ActionClaw with parameters: true", Output);
        scene.Run("wait 1");
        Assert.Equal(90f, Get<claw>("claw").globalClawValue);
        scene.Run("click reset");
        scene.Run("wait 1");
        Assert.Equal(0f, Get<claw>("claw").globalClawValue);
        // The reset button opens the claw and puts the tip at the same point that
        // ResetRotationsHigh gives.
        Near(new Vector3(2f, 12.637f, 7.757f), Position("tip"));
    }

    [Fact]
    public void KeySAndGetInputsForPositionTurnTheArmToTheTarget()
    {
        CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a comma as decimal separator
        // Shifting the target half a unit in x means the arm has to move to reach it.
        scene.objects["target"].transform.position += new Vector3(0.5f, 0f, 0f);
        Vector3 target = Position("target");
        float before = Vector3.Distance(Position("tip"), target);
        scene.Run("key S");
        scene.Run("wait 0.1");
        // The reply must hold exactly nine comma-separated values: eight values each followed by a
        // comma, and then a last one.
        Assert.Matches(@"Réponse de l'API: \{""vector"": \[([^,]+,){8}[^,]+\]\}", Output);
        float reached = Vector3.Distance(Position("tip"), target);
        // The tip must end up less than half its first distance from the target.
        Assert.True(reached < before / 2, $"{reached} from {before}");
        Get<Rotater2>("rotater").ResetRotations();
        Get<SendMessageAndGetVector>("vector").GetInputsForPosition(target - Position("arm"));
        scene.Run("wait 0.1");
        // After a reset, a direct call with the target relative to the arm reaches the same
        // distance within 0.001, so key S aims at that same relative position.
        Assert.Equal(reached, Vector3.Distance(Position("tip"), target), 0.001);
    }

    [Fact]
    public void CommandsThatCannotRunAreLoggedAndMoveNothing()
    {
        Vector3 start = Position("tip");
        Pipeline pipeline = Get<Pipeline>("pipeline");
        // The coroutine is private and is started by reflection with four commands separated by
        // semicolons. Each command fails in a different way: only eight numbers, a number that is
        // not a float, a value that is not a boolean, and an unknown method.
        pipeline.StartCoroutine((IEnumerator)typeof(Pipeline).GetMethod("ProcessAndInvokeMethods", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(pipeline, new object[] { "MoveRobot(1,2,3,4,5,6,7,8);MoveRobot(1,2,3,4,5,6,7,8,nine);ActionClaw(maybe);Dance(now)" }));
        // Eight seconds leave time for every command to be tried.
        scene.Run("wait 8");
        Assert.Contains("[Error] MoveRobot requires exactly 9 float values.", Output);
        Assert.Contains("[Error] Invalid float value: nine", Output);
        Assert.Contains("[Error] Invalid boolean value: maybe", Output);
        Assert.Contains("[Warning] Method 'Dance' not found in Pipeline", Output);
        // No command moved the arm or closed the claw.
        Near(start, Position("tip"));
        Assert.Equal(0f, Get<claw>("claw").globalClawValue);
    }

    [Fact]
    public void VectorRepliesThatCannotBeUsedAreLogged()
    {
        // A second listener on port 5001 answers one request with a vector of only three values.
        HttpListener other = new HttpListener();
        other.Prefixes.Add("http://127.0.0.1:5001/");
        other.Start();
        other.GetContextAsync().ContinueWith(request =>
        {
            request.Result.Response.OutputStream.Write(Encoding.UTF8.GetBytes("{\"vector\": [1, 2, 3]}"));
            request.Result.Response.Close();
        });
        SendMessageAndGetVector vector = Get<SendMessageAndGetVector>("vector");
        // apiUrl is private, so it is set by reflection to point at the second listener.
        FieldInfo apiUrl = typeof(SendMessageAndGetVector).GetField("apiUrl", BindingFlags.NonPublic | BindingFlags.Instance);
        apiUrl.SetValue(vector, "http://127.0.0.1:5001/get_vector");
        scene.Run("key S");
        scene.Run("wait 0.1");
        Assert.Contains("[Error] Le vecteur reçu ne contient pas 9 valeurs.", Output);
        // Once the listener is closed, the next request fails to connect, and the script logs the
        // connection error.
        other.Close();
        scene.Run("key S");
        scene.Run("wait 0.1");
        Assert.Contains("[Error] Erreur: ", Output);
    }
}
