using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Reflection;

/// <summary>
/// Moves a named float field on each target to value1 or value2 over transitionDuration seconds.
/// </summary>
public class ClawUser : MonoBehaviour
{
    public List<GameObject> targetObjects; // List of GameObjects with the target variable

    public string targetVariableName = "globalClawValue"; // Variable name to modify
    public float value1 = 0f;             // Starting base value
    public float value2 = 90f;             // Target value
    public float transitionDuration = 1f; // Time in seconds for the transition

    public Button buttonClaw; // Reference to the Button

    private bool toggleState = false; // Tracks the current toggle state

    void Start()
    {
        if (buttonClaw != null)
        {
            // Add a listener to trigger the ExchangeState method
            buttonClaw.onClick.AddListener(() => ExchangeState());
        }
        else
        {
            Debug.LogWarning("Button is not assigned.");
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Each call stops the earlier transitions before starting new ones, so fast clicks leave one
    /// transition writing the field.
    /// </summary>
    public void ExchangeState()
    {
        // Toggle the state
        toggleState = !toggleState;

        // Determine the target value based on the current state
        float targetValue = toggleState ? value2 : value1;
        StopAllCoroutines();

        // Apply the transition to all target objects
        foreach (var targetObject in targetObjects)
        {
            if (targetObject != null)
            {
                StartCoroutine(ApplyValueToTargetOverTime(targetObject, targetValue));
            }
        }
    }

    /// <summary>
    /// Sets an explicit open or closed state and keeps toggleState in step, so the next button press
    /// reverses this call.
    /// </summary>
    public void SetClaws(bool state)
    {
        toggleState = state;
        // Determine the target value based on the current state
        float targetValue = state ? value2 : value1;
        StopAllCoroutines();

        // Apply the transition to all target objects
        foreach (var targetObject in targetObjects)
        {
            if (targetObject != null)
            {
                StartCoroutine(ApplyValueToTargetOverTime(targetObject, targetValue));
            }
        }
    }

    private IEnumerator ApplyValueToTargetOverTime(GameObject targetObject, float targetValue)
    {
        // Get the first MonoBehaviour component on the object
        MonoBehaviour targetComponent = targetObject.GetComponent<MonoBehaviour>();

        if (targetComponent != null)
        {
            // Find the field
            FieldInfo field = targetComponent.GetType().GetField(targetVariableName);

            if (field != null)
            {
                // The cast throws if the field is not a float.
                float currentValue = (float)field.GetValue(targetComponent);
                float elapsedTime = 0f;

                // Smoothly change the value over time
                while (elapsedTime < transitionDuration)
                {
                    // The time is advanced before the lerp, so the first frame already moves part
                    // of the way toward the target.
                    elapsedTime += Time.deltaTime;

                    // Interpolate between the current value and target value
                    float newValue = Mathf.Lerp(currentValue, targetValue, elapsedTime / transitionDuration);
                    field.SetValue(targetComponent, newValue);

                    yield return null; // Wait for the next frame
                }

                // Ensure the target value is set at the end of the transition
                field.SetValue(targetComponent, targetValue);
            }
            else
            {
                Debug.LogWarning("Variable '" + targetVariableName + "' not found on " + targetObject.name);
            }
        }
        else
        {
            Debug.LogWarning("No MonoBehaviour found on " + targetObject.name);
        }
    }
}
