using UnityEngine;

public class AngularDistanceShowcase : MonoBehaviour
{
    public Transform tip; // Reference to the "Tip" transform
    public GameObject arrowPrefab; // Prefab for the arrow
    private GameObject arrowInstance; // Instance of the arrow
    private float timer = 0f; // Timer to track 2-second intervals

    private Quaternion verticalDownRotation = Quaternion.Euler(0, 0, -180);

    void Start()
    {
        // Instantiate the arrow and make it a child of the ball
        if (arrowPrefab != null)
        {
            arrowInstance = Instantiate(arrowPrefab, transform.position, Quaternion.identity, transform);
            arrowInstance.transform.localPosition = Vector3.zero; // Position it at the ball's center
        }
    }

    void Update()
    {
        // Accumulate time
        timer += Time.deltaTime;

        // Check if 2 seconds have passed
        if (timer >= 2f)
        {
            timer = 0f; // Reset the timer
            AssignVerticalDownRotation();
        }

        
        // Quaternion.Angle returns 0 to 180 degrees, so this value runs from 0 down to -1, despite
        // the "degrees" in the log.
        float angularDistance = -Quaternion.Angle(tip.rotation, verticalDownRotation)/180;

        // Log the angular distance
        Debug.Log($"Angular Distance to Vertical Down: {angularDistance} degrees");
    }

    /// <summary>
    /// The rotation is always the fixed vertical-down pose, so the ball and arrow do not change
    /// from one call to the next.
    /// </summary>
    void AssignVerticalDownRotation()
    {
       
        // Assign the vertical down rotation to the ball
        transform.rotation = verticalDownRotation;

        // Update the arrow's rotation to match the ball
        if (arrowInstance != null)
        {
            arrowInstance.transform.rotation = transform.rotation;
        }

        
    }
}
