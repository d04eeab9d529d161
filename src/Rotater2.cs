using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rotates three lists of parts by angle triples. Each triple maps onto the X and Z axes along
/// three directions 120 degrees apart; Y is never used.
/// </summary>
public class Rotater2 : MonoBehaviour
{
    public List<GameObject> group1Objects;
    public List<GameObject> group2Objects;
    public List<GameObject> group3Objects;

    public GameObject tipObject;

    /// <summary>
    /// These nine public fields are never read by this class; the angles always come in through
    /// ApplyNewRotations.
    /// </summary>
    public float A1;
    public float B1;
    public float C1;
    public float A2;
    public float B2;
    public float C2;
    public float A3;
    public float B3;
    public float C3;

    /// <summary>
    /// Starting world rotations, filled once in Start and reused by ResetRotations.
    /// </summary>
    private List<Quaternion> initialRotationsGroup1 = new List<Quaternion>();
    private List<Quaternion> initialRotationsGroup2 = new List<Quaternion>();
    private List<Quaternion> initialRotationsGroup3 = new List<Quaternion>();

    public bool animateRotation = false;

    void Start()
    {
        initialRotationsGroup1 = StoreInitialRotations(group1Objects);
        initialRotationsGroup2 = StoreInitialRotations(group2Objects);
        initialRotationsGroup3 = StoreInitialRotations(group3Objects);
    }

    /// <summary>
    /// Null entries get a placeholder, so list indices stay in step with the object list.
    /// </summary>
    private List<Quaternion> StoreInitialRotations(List<GameObject> objects)
    {
        List<Quaternion> initialRotations = new List<Quaternion>();
        foreach (var obj in objects)
        {
            if (obj != null)
            {
                initialRotations.Add(obj.transform.rotation);
            }
            else
            {
                initialRotations.Add(Quaternion.identity);
            }
        }
        return initialRotations;
    }

    public void ResetRotations()
    {
        ResetGroupRotations(group1Objects, initialRotationsGroup1);
        ResetGroupRotations(group2Objects, initialRotationsGroup2);
        ResetGroupRotations(group3Objects, initialRotationsGroup3);

        // Reset previous rotations to zero to ensure consistency
        previousRotationGroup1 = Vector3.zero;
        previousRotationGroup2 = Vector3.zero;
        previousRotationGroup3 = Vector3.zero;
    }

    public void ResetRotations2()
    {
        ApplyNewRotations(0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f);
    }

    public void ResetRotationsHigh()
    {
        ApplyNewRotations(10f, 0f, 0f, 10f, 0f, 0f, 0f, 10f, 10f);
    }

    private void ResetGroupRotations(List<GameObject> objects, List<Quaternion> initialRotations)
    {
        for (int i = 0; i < objects.Count; i++)
        {
            // The bounds check stops an index error when the stored list is shorter than the
            // object list, as happens when objects are added after Start.
            if (objects[i] != null && i < initialRotations.Count)
            {
                objects[i].transform.rotation = initialRotations[i];
            }
        }
    }

    /// <summary>
    /// Instant mode stops running animations and resets to the start pose first, so the result does
    /// not depend on earlier calls.
    /// Animated mode instead stacks the new rotation with an undo of the previous one, running both
    /// together over two seconds.
    /// </summary>
    public void ApplyNewRotations(float newA1, float newB1, float newC1,
                                  float newA2, float newB2, float newC2,
                                  float newA3, float newB3, float newC3)
    {
        if (animateRotation)
        {
            StartCoroutine(AnimateRotation(group1Objects, newA1, newB1, newC1, 2f));
            StartCoroutine(AnimateRotation(group2Objects, newA2, newB2, newC2, 2f));
            StartCoroutine(AnimateRotation(group3Objects, newA3, newB3, newC3, 2f));

            // These undo coroutines run at the same time as the ones above. Both add to the same
            // transforms each frame, so the net change is new minus previous.
            StartCoroutine(AnimateRotation(group1Objects, -previousRotationGroup1.x, -previousRotationGroup1.y, -previousRotationGroup1.z, 2f));
            StartCoroutine(AnimateRotation(group2Objects, -previousRotationGroup2.x, -previousRotationGroup2.y, -previousRotationGroup2.z, 2f));
            StartCoroutine(AnimateRotation(group3Objects, -previousRotationGroup3.x, -previousRotationGroup3.y, -previousRotationGroup3.z, 2f));
           
        }
        else
        {
            StopAllCoroutines();
            ResetRotations();
            ApplyRotationInstantly(group1Objects, newA1, newB1, newC1);
            ApplyRotationInstantly(group2Objects, newA2, newB2, newC2);
            ApplyRotationInstantly(group3Objects, newA3, newB3, newC3);
        }

        // Update previous rotations for the next call
        previousRotationGroup1 = new Vector3(newA1, newB1, newC1);
        previousRotationGroup2 = new Vector3(newA2, newB2, newC2);
        previousRotationGroup3 = new Vector3(newA3, newB3, newC3);
    }

    private Vector3 previousRotationGroup1 = Vector3.zero;
    private Vector3 previousRotationGroup2 = Vector3.zero;
    private Vector3 previousRotationGroup3 = Vector3.zero;

    /// <summary>
    /// Spreads the full rotation over duration using per-frame deltaTime fractions. The last frame
    /// is cut to the time left, so the fractions add up to the full rotation.
    /// </summary>
    System.Collections.IEnumerator AnimateRotation(List<GameObject> objects, float newA, float newB, float newC, float duration)
    {
        // Calculate the rotation vector based on the inputs
        float aX = newA;
        float aZ = 0;
        // B and C point 120 degrees from A, using cos 120 = -0.5 and sin 120 ≈ 0.866. For example,
        // A=0, B=10, C=10 gives (-10, 0, 0), because the two Z parts cancel.
        float bX = -0.5f * newB;
        float bZ = 0.866f * newB;
        float cX = -0.5f * newC;
        float cZ = -0.866f * newC;
        Vector3 rotationToApply = new Vector3(aX, 0f, aZ) + new Vector3(bX, 0f, bZ) + new Vector3(cX, 0f, cZ);

        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            float step = Mathf.Min(Time.deltaTime, duration - elapsedTime);
            foreach (var obj in objects)
            {
                if (obj != null)
                {
                    // Apply rotation incrementally
                    obj.transform.Rotate(rotationToApply * (step / duration));
                }
            }

            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Uses the same axis mapping as AnimateRotation, applied in one step with no reset of its own.
    /// </summary>
    private void ApplyRotationInstantly(List<GameObject> objects, float newA, float newB, float newC)
    {
        // Calculate the rotation vector based on the inputs
        float aX = newA;
        float aZ = 0;
        float bX = -0.5f * newB;
        float bZ = 0.866f * newB;
        float cX = -0.5f * newC;
        float cZ = -0.866f * newC;
        Vector3 rotationToApply = new Vector3(aX, 0f, aZ) + new Vector3(bX, 0f, bZ) + new Vector3(cX, 0f, cZ);

        foreach (var obj in objects)
        {
            if (obj != null)
            {
                // Apply rotation instantly
                obj.transform.Rotate(rotationToApply);
            }
        }
    }

    void Update()
    {
        
    }
}
