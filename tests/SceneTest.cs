/*
 * Base class for the scene tests. A derived constructor builds a scene, the base constructor sends
 * console output into a buffer that the test reads, and Dispose restores the console and the
 * culture. The helpers find components and positions by object name and compare vectors within a
 * tolerance.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Captures what the scene prints. The engine's state is global, so tests run one at a time.</summary>
public abstract class SceneTest : IDisposable
{
    /// <summary>
    /// The console and culture in place when the test starts are kept so that Dispose can put them
    /// back, since some tests switch to de-DE.
    /// </summary>
    readonly TextWriter console = Console.Out;
    readonly CultureInfo culture = CultureInfo.CurrentCulture;
    readonly StringWriter output = new StringWriter();

    protected Scene scene;

    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts with an empty buffer.
    /// </summary>
    protected SceneTest() => Console.SetOut(output);

    protected string Output => output.ToString();

    public void Dispose()
    {
        Console.SetOut(console);
        CultureInfo.CurrentCulture = culture;
    }

    protected T Get<T>(string name) => scene.objects[name].GetComponent<T>();

    protected Vector3 Position(string name) => scene.objects[name].transform.position;

    /// <summary>
    /// The default tolerance is 0.01 units, measured as the straight-line distance between the two
    /// points.
    /// </summary>
    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");
}
