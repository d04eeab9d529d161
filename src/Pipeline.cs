using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Sends the user's instruction with object positions to the local service, then runs the returned
/// commands one after another.
/// </summary>
public class Pipeline : MonoBehaviour
{
    [Header("API Configuration")]
    private readonly string apiUrl = "http://127.0.0.1:5000/get_methods";
    private readonly KeyCode triggerKey = KeyCode.UpArrow;

    [Header("Robot Components")]
    public Rotater2 rotater;
    public ClawUser clawUser;

    [Header("Scene Objects")]
    public List<GameObject> sceneObjects;
    public Transform startObject;
    public SphereCreator sphereCreator;

    [Header("UI Elements")]
    public TMP_InputField inputField; // Input field for user commands
    public Button executeButton; // Button to trigger API interaction
    public Button resetButton;   // Button to reset the robot's rotations

    [Header("Execution Settings")]
    [SerializeField] private float delayTime = 2f; // Configurable delay time

    void Start()
    {
        // Attach button listeners
        if (inputField != null && executeButton != null && resetButton != null)
        {
            executeButton.onClick.AddListener(OnExecuteButtonClicked);
            resetButton.onClick.AddListener(OnResetButtonClicked);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(triggerKey))
        {
            Debug.Log("Trigger key pressed, sending message to API...");
            // Sends the fixed text "RequestMethods" in place of the user's typed input.
            StartCoroutine(SendMessageToAPIAndInvokeMethods("RequestMethods"));
        }
    }

    private IEnumerator SendMessageToAPIAndInvokeMethods(string message)
    {
        // Generate the positions string
        string positionsString = GeneratePositionsString();
        Debug.Log($"Generated positions string: {positionsString}");

        // Append the positions string to the user's prompt
        string combinedMessage = $"user prompt : {message}; positions information : {positionsString}";

        using (UnityWebRequest request = new UnityWebRequest(apiUrl, "POST"))
        {
            // Backslashes are escaped first; doing them later would double the backslashes added
            // for quotes and newlines.
            string escapedMessage = combinedMessage.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r");
            string jsonBody = "{\"message\": \"" + escapedMessage + "\"}";
            byte[] bodyRaw = Encoding.UTF8.GetBytes(jsonBody);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");

            yield return request.SendWebRequest();

            if (request.result == UnityWebRequest.Result.Success)
            {
                string serverResponse = request.downloadHandler.text;
                Debug.Log("API Response: " + serverResponse);

                // Process and invoke methods based on the server response
                StartCoroutine(ProcessAndInvokeMethods(serverResponse));
            }
            else
            {
                Debug.LogError("Error: " + request.error);
            }
        }
    }

    private string GeneratePositionsString()
    {
        // Create a list to store position strings
        List<string> positions = new List<string>();

        // Loop through all assigned objects in the list and calculate their relative positions
        foreach (var obj in sceneObjects)
        {
            string objectName = obj.name;
            // Positions are sent relative to startObject, so the service sees coordinates in the
            // arm's frame and not in world space.
            Vector3 relativePosition = obj.transform.position - startObject.position;
            string position = System.FormattableString.Invariant($"('{objectName}', ({relativePosition.x}, {relativePosition.y}, {relativePosition.z}))");
            positions.Add(position);
        }

        // Calculate relative positions for rangeMin and rangeMax
        Vector3 relativeRangeMin = sphereCreator.rangeMin - startObject.position;
        Vector3 relativeRangeMax = sphereCreator.rangeMax - startObject.position;

        string rangeMinPosition = System.FormattableString.Invariant($"('extremePositionMinimum', ({relativeRangeMin.x}, {relativeRangeMin.y}, {relativeRangeMin.z}))");
        string rangeMaxPosition = System.FormattableString.Invariant($"('extremePositionMaximum', ({relativeRangeMax.x}, {relativeRangeMax.y}, {relativeRangeMax.z}))");

        // Combine all positions into a single string
        string positionsString = string.Join(", ", positions);
        positionsString += ", " + rangeMinPosition + ", " + rangeMaxPosition;

        return positionsString;
    }

    private IEnumerator ProcessAndInvokeMethods(string response)
    {
        // A response such as "MoveRobot(1,2,3,4,5,6,7,8,9);ActionClaw(true)" gives one command per
        // call, each followed by a delay of delayTime.
        string[] commands = response.Split(';');

        foreach (string command in commands)
        {
            if (!string.IsNullOrWhiteSpace(command))
            {
                int startIndex = command.IndexOf('(');
                // The first ')' ends the parameters, so a parameter that contains ')' is cut
                // short. Any text before '(' is used as the method name unchanged, including
                // whitespace.
                int endIndex = command.IndexOf(')');

                if (startIndex != -1 && endIndex != -1)
                {
                    string methodName = command.Substring(0, startIndex);
                    string parameters = command.Substring(startIndex + 1, endIndex - startIndex - 1);

                    InvokeMethod(methodName, new object[] { parameters });

                    yield return new WaitForSeconds(delayTime); // Use configurable delay time
                }
            }
        }
    }

    private void InvokeMethod(string methodName, object[] parameters)
    {
        // Only public instance methods declared on Pipeline that take a single string can be
        // invoked, so the response cannot call inherited or other methods.
        var method = typeof(Pipeline).GetMethod(
            methodName,
            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly,
            null,
            new[] { typeof(string) },
            null);
        if (method != null)
        {
            method.Invoke(this, parameters);
            Debug.Log($"Invoked method: {methodName} with parameters: {string.Join(", ", parameters)}");
        }
        else
        {
            Debug.LogWarning($"Method '{methodName}' not found in {GetType().Name}");
        }
    }

    // Method to handle robot movement
    public void MoveRobot(string param)
    {
        Debug.Log($"MoveRobot called with param: {param}");

        // Split the parameters into individual components
        string[] components = param.Split(',');

        // The nine values go to Rotater2 in order; they use '.' as the decimal separator whatever
        // the current culture.
        if (components.Length != 9)
        {
            Debug.LogError("MoveRobot requires exactly 9 float values.");
            return;
        }

        // Parse the 9 float values
        List<float> values = new List<float>();
        foreach (string component in components)
        {
            if (float.TryParse(component.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
            {
                values.Add(value);
            }
            else
            {
                Debug.LogError($"Invalid float value: {component}");
                return;
            }
        }

        // Call Rotater2's ApplyNewRotations method with the parsed values
        rotater.ApplyNewRotations(values[0], values[1], values[2], values[3], values[4], values[5], values[6], values[7], values[8]);
    }

    // Method to handle claw actions
    public void ActionClaw(string param)
    {
        Debug.Log($"ActionClaw called with param: {param}");

        // Parse the boolean parameter
        if (bool.TryParse(param.Trim(), out bool isClosed))
        {
            // Call ClawUser's SetClaws method with the parsed boolean value
            clawUser.SetClaws(isClosed);
        }
        else
        {
            Debug.LogError($"Invalid boolean value: {param}");
        }
    }

    private void OnExecuteButtonClicked()
    {
        // Get the text from the input field
        string userInput = inputField.text;

        // Send the input as a command to the API and invoke methods
        Debug.Log($"Sending message to API: {userInput}");
        StartCoroutine(SendMessageToAPIAndInvokeMethods(userInput));

        // The field is cleared right after the request starts, and the coroutine has already
        // captured the text.
        inputField.text = "";
    }

    private void OnResetButtonClicked()
    {
        // Reset the robot's rotations using Rotater2's method
        rotater.ResetRotationsHigh();
        clawUser.SetClaws(false); // Open the claw
        Debug.Log("Robot rotations reset.");
    }

}
