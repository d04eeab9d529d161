using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Spawns a ball with a random material at a random spot, and keeps up to 3 balls in step with the
/// pipeline's scene objects.
/// </summary>
public class GameManager : MonoBehaviour
{
    [Header("Prefab Settings")]
    public GameObject prefab; // The prefab to instantiate

    [Header("Instantiation Settings")]
    private readonly Vector3 minPosition = new Vector3(-7f, 7f, -5.5f); // Near the top of the scene
    private readonly Vector3 maxPosition = new Vector3(14f, 7f, 15.5f);  // Near the top of the scene
    private List<GameObject> instantiatedBoules = new List<GameObject>(); // To store all instantiated boules

    [Header("UI Elements")]
    public Button instantiateButton; // UI button to trigger instantiation

    [Header("Materials")]
    public List<Material> materials; // List of materials to choose from

    [Header("External Object Reference")]
    public Pipeline pipeline; // Reference to the external object with the scene object list

    public string childNewNamePrefix = "boule"; // Name to set for the child object

    public void Start()
    {
        // Attach the InstantiatePrefab method to the button's onClick event
        if (instantiateButton != null)
        {
            instantiateButton.onClick.AddListener(InstantiatePrefab);
        }
        else
        {
            Debug.LogWarning("Instantiate Button is not assigned.");
        }
    }

    public void InstantiatePrefab()
    {
        // Check if 3 boules already exist
        if (instantiatedBoules.Count >= 3)
        {
            ResetAllBoules();
        }

        // Generate a random position within the specified ranges
        Vector3 randomPosition = GetRandomPosition(minPosition, maxPosition);

        // Instantiate the prefab at the random position
        GameObject newInstance = Instantiate(prefab, randomPosition, Quaternion.identity);

        // Access the first child of the instantiated prefab
        Transform child = newInstance.transform.GetChild(0);

        if (child != null)
        {
            // Access the child's Renderer component to set the material
            Renderer childRenderer = child.GetComponent<Renderer>();
            if (childRenderer != null && materials != null && materials.Count > 0)
            {
                // Choose a random material from the list
                Material selectedMaterial = materials[Random.Range(0, materials.Count)];
                childRenderer.material = selectedMaterial;

                // Set the child's name to the specified name
                child.name = childNewNamePrefix + " " + selectedMaterial.name;

                Debug.Log($"Assigned material '{selectedMaterial.name}' to child and renamed it to '{child.name}'.");
            }
            else
            {
                Debug.LogWarning("No materials available or child does not have a Renderer component.");
            }

            // Add the child to the external list from the pipeline script
            if (pipeline != null && pipeline.sceneObjects != null)
            {
                pipeline.sceneObjects.Add(child.gameObject); // Add the child object to the list
                Debug.Log($"Child '{child.name}' added to the external list.");
            }
            else
            {
                Debug.LogWarning("External object or its list is not assigned.");
            }
        }
        else
        {
            Debug.LogWarning("Prefab does not have a child to modify.");
        }

        // Add the instantiated object to the list
        instantiatedBoules.Add(newInstance);
    }

    private void ResetAllBoules()
    {
        // Destroy all instantiated boules and clear the list
        foreach (GameObject boule in instantiatedBoules)
        {
            if (boule != null)
            {
                Transform child = boule.transform.GetChild(0);
                if (child != null && pipeline != null && pipeline.sceneObjects != null)
                {
                    // Remove the child from the external list
                    pipeline.sceneObjects.Remove(child.gameObject);
                    Debug.Log($"Child '{child.name}' removed from the external list.");
                }

                // Destroy the boule object
                Destroy(boule);
            }
        }

        // Clear the list of all instantiated boules
        instantiatedBoules.Clear();
        Debug.Log("All boules have been reset.");
    }

    /// <summary>
    /// The float overload of Random.Range includes both bounds.
    /// </summary>
    private Vector3 GetRandomPosition(Vector3 min, Vector3 max)
    {
        float randomX = Random.Range(min.x, max.x);
        float randomY = Random.Range(min.y, max.y);
        float randomZ = Random.Range(min.z, max.z);

        return new Vector3(randomX, randomY, randomZ);
    }
}
