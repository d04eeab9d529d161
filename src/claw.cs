using UnityEngine;

public class claw : MonoBehaviour
{
    [System.Serializable]
    public class ClawSegment
    {
        public Transform joint;
        public Vector3 localAxis = Vector3.right; // Local axis for rotation
        public float minAngle;
        public float maxAngle = 90f;
        public float currentAngle;
    }

    public ClawSegment[] segments;

    [Range(0, 100)]
    public float globalClawValue;

    /// <summary>
    /// Runs in LateUpdate so the claw pose is set after animations and other Update code for the
    /// frame.
    /// </summary>
    void LateUpdate()
    {
        foreach (var segment in segments)
        {
            if (segment.joint == null) continue;

            // Calculate the target angle using global claw value
            float t = Mathf.InverseLerp(0f, 100f, globalClawValue);
            // For example, with minAngle 0, maxAngle 90 and globalClawValue 50, t is 0.5 and the
            // target is 45 degrees.
            float targetAngle = Mathf.Lerp(segment.minAngle, segment.maxAngle, t);

            // Calculate the rotation delta based on previous angle
            float previousAngle = segment.currentAngle;
            // Only the change since the last frame is applied, so currentAngle must stay in step
            // with the joint; editing either one alone offsets the claw.
            float deltaAngle = targetAngle - previousAngle;
            segment.currentAngle = targetAngle;

            // Create the rotation delta quaternion
            Quaternion deltaRotation = Quaternion.AngleAxis(deltaAngle, segment.localAxis);

            // Apply the delta rotation to preserve chaining
            segment.joint.localRotation *= deltaRotation;
        }
    }
}
