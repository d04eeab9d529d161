using UnityEngine;

/// <summary>
/// Logs the box of a cube at startup.
/// </summary>
public class Zone : MonoBehaviour
{
    public GameObject cube; // Reference to the cube

    void Start()
    {
        // Calculate the zone based on the cube's position and scale
        if (cube != null)
        {
            Vector3 zoneMin, zoneMax;
            CalculateZone(cube, out zoneMin, out zoneMax);
            Debug.Log("Zone Min: " + zoneMin + ", Zone Max: " + zoneMax);
        }
        else
        {
            Debug.LogError("Cube object is not assigned.");
        }
    }

    void CalculateZone(GameObject cube, out Vector3 min, out Vector3 max)
    {
        if (cube == null)
        {
            Debug.LogError("Cube object is null.");
            // Both outputs must be set before returning.
            min = max = Vector3.zero;
            return;
        }

        Vector3 cubePosition = cube.transform.position;
        // localScale ignores parent scale and rotation, so the bounds are correct only for an
        // unparented, unrotated unit cube. For example, position (0,5,0) with scale (2,2,2) gives
        // (-1,4,-1) to (1,6,1).
        Vector3 cubeScale = cube.transform.localScale;

        // Assuming the cube's scale represents its size, calculate the zone
        min = cubePosition - (cubeScale / 2);
        max = cubePosition + (cubeScale / 2);
    }
}
