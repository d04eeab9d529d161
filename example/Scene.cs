// Does the engine's part for the project's scripts: builds a scene from GameObjects and the
// project's components, with references, lists and prefabs set as the inspector would, runs its
// frames, and turns typed commands into key presses and button clicks.
using System;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using Unity.MLAgents;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each Build makes a fresh Scene. The objects and buttons dictionaries hold the names that show
/// and click accept. Only the pipeline scene sets input, so the type command falls through to the
/// help text in the other scenes.
/// </summary>
public class Scene
{
    /// <summary>
    /// Must list the same names as the switch in Build, since Program prints these when Build
    /// returns null.
    /// </summary>
    public static readonly string[] Names = { "arm", "pipeline", "agents", "camera" };

    /// <summary>
    /// Keyed by the name passed to Add. A later Add with the same name replaces the entry, so only
    /// the latest object of that name can be shown or looked up.
    /// </summary>
    public readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
    /// <summary>
    /// Keyed by the short name given to AddButton (such as "claw"), not by the GameObject's name,
    /// which has " button" appended.
    /// </summary>
    public readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
    public TMP_InputField input;

    /// <summary>Builds the named scene and runs its first frame; null for an unknown name.</summary>
    public static Scene Build(string name)
    {
        // AddComponent registers each MonoBehaviour with the Engine, so the clear must come before
        // any component is created; otherwise behaviours from an earlier build would keep running.
        Engine.NewScene();
        Scene scene = new Scene();
        switch (name)
        {
            case "arm": scene.BuildArm(); break;
            case "pipeline": scene.BuildPipeline(); break;
            case "agents": scene.BuildAgents(); break;
            case "camera": scene.BuildCamera(); break;
            // An unknown name returns before any frame runs.
            default: return null;
        }
        // Every component added by the Build method gets its Start call in this frame, before the
        // first command is read.
        Engine.Frame();
        return scene;
    }

    public void Run(string line)
    {
        // Splits into the command word and the rest: "type hello world" gives "type" and "hello
        // world". An empty line gives one empty word and falls to the help text.
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            // Enum.TryParse is case-sensitive and also accepts numbers, so "key 3" presses Space.
            case "key" when Enum.TryParse(argument, out KeyCode key):
                Engine.Press(key);
                // Frame clears pressed keys at its end, so a press is seen by the Update calls of
                // exactly this one frame.
                Engine.Frame();
                break;
            case "click" when buttons.ContainsKey(argument):
                // Listeners run at once, outside any frame; the frame after lets Update and
                // coroutines react.
                buttons[argument].onClick.Invoke();
                Engine.Frame();
                break;
            case "type" when input != null:
                // No frame runs here; the new text is seen by whatever runs in the next key, click
                // or wait.
                input.text = argument;
                break;
            // The invariant culture makes "0.5" parse the same in every locale.
            case "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                // One frame per deltaTime step, rounded up. With the stub's 0.1 s, "wait 1" runs
                // 10 frames and "wait 0.25" runs 3. The 1e-4 slack stops float drift from adding a
                // frame, and zero or a negative value runs none.
                for (float waited = 0f; waited < seconds - 1e-4f; waited += Time.deltaTime) Engine.Frame();
                break;
            case "show" when objects.ContainsKey(argument):
                Transform transform = objects[argument].transform;
                Console.WriteLine($"{argument}: position {transform.position}, rotation {transform.rotation}");
                break;
            default:
                // Reached by an unknown command or by any case whose when guard fails, such as a
                // misspelled key or button.
                Console.WriteLine($"Commands: key NAME ({string.Join(", ", Enum.GetNames<KeyCode>())}), click NAME ({string.Join(", ", buttons.Keys)}), "
                                  + $"type TEXT, wait SECONDS, show NAME ({string.Join(", ", objects.Keys)})");
                break;
        }
    }

    /// <summary>
    /// localPosition is relative to parent: segment1 at (0, 1, 0) under arm at (2, 0, 5) lands at
    /// (2, 1, 5).
    /// </summary>
    GameObject Add(string name, Vector3 localPosition, Transform parent = null)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = localPosition;
        objects[name] = gameObject;
        return gameObject;
    }

    /// <summary>
    /// A parentless object at the origin carrying T; returns the component, not the object.
    /// </summary>
    T Add<T>(string name) where T : Component, new() => Add(name, Vector3.zero).AddComponent<T>();

    Button AddButton(string name)
    {
        // The button's GameObject is not added to objects, so it cannot be shown.
        Button button = new GameObject(name + " button").AddComponent<Button>();
        buttons[name] = button;
        return button;
    }

    /// <summary>A base, three segments in a chain standing straight up, and a tip at the end.</summary>
    List<GameObject> Arm()
    {
        // Unrotated, the segments sit at world heights 1, 5 and 9 and the tip at 13, all at x 2
        // and z 5.
        Transform parent = Add("arm", new Vector3(2f, 0f, 5f)).transform;
        List<GameObject> segments = new List<GameObject>();
        for (int i = 1; i <= 3; i++)
        {
            segments.Add(Add("segment" + i, new Vector3(0f, i == 1 ? 1f : 4f, 0f), parent));
            // The next segment is parented to the one just added, making a chain rather than
            // siblings.
            parent = segments[i - 1].transform;
        }
        Add("tip", new Vector3(0f, 4f, 0f), parent);
        return segments;
    }

    /// <summary>
    /// Puts one segment in each group, so the list needs at least three entries. It reads
    /// objects["tip"], so Arm must have run first.
    /// </summary>
    Rotater2 Rotater2(List<GameObject> segments)
    {
        Rotater2 rotater = Add<Rotater2>("rotater");
        rotater.group1Objects = new List<GameObject> { segments[0] };
        rotater.group2Objects = new List<GameObject> { segments[1] };
        rotater.group3Objects = new List<GameObject> { segments[2] };
        rotater.tipObject = objects["tip"];
        return rotater;
    }

    SphereCreator SphereCreator()
    {
        SphereCreator sphereCreator = Add<SphereCreator>("sphereCreator");
        // The prefab is made with new GameObject rather than Add, so it is not in objects.
        sphereCreator.spherePrefab = new GameObject("sphere");
        return sphereCreator;
    }

    void BuildArm()
    {
        Rotater rotater = Add<Rotater>("rotater");
        // Arm must run before the tip lookup on the next line, which needs the "tip" entry it
        // adds.
        rotater.objectsToRotate = Arm();
        rotater.tipObject = objects["tip"];
        rotater.A = 10f;
        rotater.B = 5f;
        Agent1 agent = Add<Agent1>("agent1");
        agent.rotater = rotater;
        agent.tipObject = objects["tip"];
        AngularDistanceShowcase showcase = Add("ball", new Vector3(8f, 10f, 5f)).AddComponent<AngularDistanceShowcase>();
        showcase.tip = objects["tip"].transform;
        showcase.arrowPrefab = new GameObject("arrow");
        Add("cube", new Vector3(-4f, 5f, 0f)).transform.localScale = new Vector3(2f, 2f, 2f);
        // The cube must be added before this line, which looks it up by name.
        Add<Zone>("zone").cube = objects["cube"];
    }

    void BuildPipeline()
    {
        Rotater2 rotater = Rotater2(Arm());
        // Zero local offset under the tip, so the claw follows the tip as the arm moves.
        claw claw = Add("claw", Vector3.zero, objects["tip"].transform).AddComponent<claw>();
        // Finger looks up objects["claw"], so this must come after the claw is added.
        claw.segments = new[] { Finger("finger1", Vector3.right), Finger("finger2", -Vector3.right) };
        ClawUser clawUser = Add<ClawUser>("clawUser");
        clawUser.targetObjects = new List<GameObject> { claw.gameObject };
        clawUser.buttonClaw = AddButton("claw");
        SphereCreator sphereCreator = SphereCreator();
        AddButton("spheres").onClick.AddListener(sphereCreator.CreateSpheres);
        Pipeline pipeline = Add<Pipeline>("pipeline");
        pipeline.rotater = rotater;
        pipeline.clawUser = clawUser;
        pipeline.sceneObjects = new List<GameObject>();
        pipeline.startObject = objects["arm"].transform;
        pipeline.sphereCreator = sphereCreator;
        // The chained assignment also sets Scene.input, which enables the type command.
        pipeline.inputField = input = Add<TMP_InputField>("input");
        pipeline.executeButton = AddButton("execute");
        pipeline.resetButton = AddButton("reset");
        GameManager gameManager = Add<GameManager>("gameManager");
        gameManager.prefab = new GameObject("ball");
        // The prefab gets a child holding a Renderer. Neither object is in objects.
        new GameObject("boule").AddComponent<Renderer>().transform.parent = gameManager.prefab.transform;
        gameManager.instantiateButton = AddButton("spawn");
        gameManager.materials = new List<Material> { new Material { name = "Red" }, new Material { name = "Green" }, new Material { name = "Blue" } };
        gameManager.pipeline = pipeline;
        SendMessageAndGetVector vector = Add<SendMessageAndGetVector>("vector");
        vector.rotater = rotater;
        vector.sphere = Add("target", new Vector3(8f, 8f, 8f)).transform;
        vector.startObject = objects["arm"].transform;
    }

    /// <summary>
    /// The joint sits at x = ±0.5, y 0.5 under the claw: Vector3.right gives (0.5, 0.5, 0) and
    /// -Vector3.right gives (-0.5, 0.5, 0).
    /// </summary>
    claw.ClawSegment Finger(string name, Vector3 axis) =>
        new claw.ClawSegment { joint = Add(name, new Vector3(axis.x * 0.5f, 0.5f, 0f), objects["claw"].transform).transform, localAxis = axis };

    void BuildAgents()
    {
        // Both agents below share this one Rotater2 and the same arm.
        Rotater2 rotater = Rotater2(Arm());
        RobotAgent agent = Add<RobotAgent>("robotAgent");
        agent.startObject = objects["arm"].transform;
        agent.targetObject = objects["tip"].transform;
        agent.rotater = rotater;
        agent.sphereCreator = SphereCreator();
        agent.continuousActions = 9;
        Add<AgentController>("agentController").myAgent = agent;
        RobotAgent2 agent2 = Add<RobotAgent2>("robotAgent2");
        agent2.startObject = objects["arm"].transform;
        agent2.targetObject = objects["tip"].transform;
        agent2.rotater = rotater;
        agent2.sphere = Add("sphere", new Vector3(8f, 9f, 10f)).transform;
        agent2.continuousActions = 9;
        // Only robotAgent2 gets a DecisionRequester. With period 5, it asks for a decision every
        // fifth frame.
        agent2.gameObject.AddComponent<DecisionRequester>().DecisionPeriod = 5;
    }

    void BuildCamera()
    {
        Photograph photograph = Add<Photograph>("photograph");
        photograph.targetCamera = Add("camera", new Vector3(2f, 10f, -15f)).AddComponent<Camera>();
        photograph.sphereCreator = SphereCreator();
    }
}
