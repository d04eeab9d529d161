/*
 * Spawns copies of a prefab at random points inside the axis-aligned box between rangeMin and
 * rangeMax. CreateSpheres makes numberOfSpheres copies and logs each position, while CreateSphere
 * makes one and returns it. Both return early with an error log when no prefab is assigned.
 */
using UnityEngine;

public class SphereCreator : MonoBehaviour
{
    public GameObject spherePrefab;
    public Vector3 rangeMin = new Vector3(-10.31f, 6.49f, -7.32f);
    public Vector3 rangeMax = new Vector3(14.69f, 14.49f, 17.68f);
    public int numberOfSpheres = 1;

    // Explicitly call this method to create spheres
    public void CreateSpheres()
    {
        if (spherePrefab == null)
        {
            Debug.LogError("Sphere prefab is not assigned.");
            return;
        }

        // A count of zero or below creates nothing.
        for (int i = 0; i < numberOfSpheres; i++)
        {
            Vector3 randomPosition = GetRandomPosition(rangeMin, rangeMax);
            Instantiate(spherePrefab, randomPosition, Quaternion.identity);
            Debug.Log($"Sphere created at position: {randomPosition}");
        }
    }

    private Vector3 GetRandomPosition(Vector3 min, Vector3 max)
    {
        // Each axis is drawn on its own, with the float form of Random.Range including both ends.
        // With the default range, x lies between -10.31 and 14.69.
        float randomX = Random.Range(min.x, max.x);
        float randomY = Random.Range(min.y, max.y);
        float randomZ = Random.Range(min.z, max.z);
        return new Vector3(randomX, randomY, randomZ);
    }

    // Creates a single sphere at a random position
    public GameObject CreateSphere()
    {
        if (spherePrefab == null)
        {
            Debug.LogError("Sphere prefab is not assigned.");
            // Callers get null here and must check for it before using the result.
            return null;
        }

        // Generate a random position
        Vector3 randomPosition = GetRandomPosition(rangeMin, rangeMax);

        // Instantiate the sphere prefab and return it
        return Instantiate(spherePrefab, randomPosition, Quaternion.identity);
    }
}
