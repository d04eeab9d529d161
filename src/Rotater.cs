using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns every listed object by one Euler offset built from three values A, B and C, always
/// starting again from the rotations saved in Start.
/// </summary>
public class Rotater : MonoBehaviour
{
    // List of objects to rotate
    public List<GameObject> objectsToRotate;
    public GameObject tipObject; // The object representing the tip of the robot

    public float A;
    public float B;
    public float C;

    private List<Quaternion> initialRotations;

    public bool animateRotation;

    void Start()
    {
        // Initialize the list of initial rotations
        initialRotations = new List<Quaternion>();
        foreach (var obj in objectsToRotate)
        {
            if (obj != null)
            {
                initialRotations.Add(obj.transform.rotation);
            }
            else
            {
                // A placeholder keeps the saved rotations in step with the list, as ResetRotations
                // indexes by position.
                initialRotations.Add(Quaternion.identity);
            }
        }

        // Apply the new rotations
        ApplyNewRotations(A, B, C);
        // Applying and then resetting at once leaves the objects at their starting pose; with
        // animation on, the coroutine keeps turning them after this reset.
        ResetRotations();
    }

    public void ResetRotations()
    {
        for (int i = 0; i < objectsToRotate.Count; i++)
        {
            if (objectsToRotate[i] != null && i < initialRotations.Count)
            {
                // Restore the original rotation
                objectsToRotate[i].transform.rotation = initialRotations[i];
            }
        }
    }

    public void ApplyNewRotations(float newA, float newB, float newC)
    {
        // Each call stops a running animation and starts from the saved pose, so the rotations
        // replace one another and do not add up.
        StopAllCoroutines();
        ResetRotations();
        if (animateRotation)
        {
            StartCoroutine(AnimateRotation(newA, newB, newC, 2f)); // Animate over 2 seconds
        }
        else
        {
            ApplyRotationInstantly(newA, newB, newC);
        }
    }

    private System.Collections.IEnumerator AnimateRotation(float newA, float newB, float newC, float duration)
    {
        float aX = newA;
        float aZ = 0;
        // B and C turn about directions 120 degrees apart in the x-z plane (cos and sin of 120 and
        // 240 degrees); for example, B = 2 gives (-1, 0, 1.732).
        float bX = -1f / 2f * newB;
        float bZ = 0.866f * newB;
        float cX = -1f / 2f * newC;
        float cZ = -0.866f * newC;

        Vector3 rotationToApply = new Vector3(aX, 0, aZ) +
                                  new Vector3(bX, 0, bZ) +
                                  new Vector3(cX, 0, cZ);

        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            // Each frame applies rotationToApply scaled by its share of the duration; the last
            // frame is cut to the time left, so the shares add up to the full angle.
            float step = Mathf.Min(Time.deltaTime, duration - elapsedTime);
            foreach (var obj in objectsToRotate)
            {
                if (obj != null)
                {
                    obj.transform.Rotate(rotationToApply * (step / duration));
                }
            }

            elapsedTime += Time.deltaTime;
            yield return null; // Wait for the next frame
        }
    }

    private void ApplyRotationInstantly(float newA, float newB, float newC)
    {
        float aX = newA;
        float aZ = 0;
        float bX = -1f / 2f * newB;
        float bZ = 0.866f * newB;
        float cX = -1f / 2f * newC;
        float cZ = -0.866f * newC;

        Vector3 rotationToApply = new Vector3(aX, 0, aZ) +
                                  new Vector3(bX, 0, bZ) +
                                  new Vector3(cX, 0, cZ);

        // Apply the calculated rotation to all objects
        foreach (var obj in objectsToRotate)
        {
            if (obj != null)
            {
                obj.transform.Rotate(rotationToApply);
            }
        }
    }

    void Update()
    {
        // Allow resetting rotations at any time using the R key
        if (Input.GetKeyDown(KeyCode.R))
        {
            StopAllCoroutines();
            ResetRotations();
        }

        // Allow applying new rotations at any time using the spacebar
        if (Input.GetKeyDown(KeyCode.Space))
        {
            ApplyNewRotations(A, B, C);
        }
    }
}
