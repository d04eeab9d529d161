using UnityEngine;
using Unity.MLAgents;
using Unity.MLAgents.Actuators;
using Unity.MLAgents.Sensors;

/// <summary>
/// Learns nine joint values that move the arm toward a target; a new sphere is spawned for each
/// episode.
/// </summary>
public class RobotAgent : Agent
{
    public Transform startObject; // Reference to the start object
    public SphereCreator sphereCreator; // Reference to the SphereCreator script
    public Transform targetObject; // Reference to the target object
    public Rotater2 rotater;

    private GameObject sphereInstance; // Instance of the sphere created by SphereCreator

    public override void Initialize()
    {
       
    }

    public override void OnEpisodeBegin()
    {
        rotater.ResetRotations();
        // Destroy the previous sphere instance if it exists
        if (sphereInstance != null)
        {
            Destroy(sphereInstance);
        }

        // Instantiate a new sphere using the SphereCreator script
        sphereInstance = sphereCreator.CreateSphere();
    }

    public void ResetAgent()
    {
        // Destroy the previous sphere instance if it exists
        if (sphereInstance != null)
        {
            Destroy(sphereInstance);
        }

        // Instantiate a new sphere using the SphereCreator script
        sphereInstance = sphereCreator.CreateSphere();
    }

    public override void CollectObservations(VectorSensor sensor)
    {
        // Add the sphere's position as an observation
        sensor.AddObservation(sphereInstance.transform.position - startObject.position);
    }

    public override void OnActionReceived(ActionBuffers actions)
    {
        // Use the continuous actions as rotation values
        float[] rotationValues = actions.ContinuousActions.Array;
        // map the values to be between 0 and 15
        for (int i = 0; i < rotationValues.Length; i++)
        {
            // Maps actions from [-1, 1] to [0, 15]; for example, -1 becomes 0, 0 becomes 7.5 and 1
            // becomes 15.
            rotationValues[i] = (rotationValues[i] + 1) * 7.5f;
        }
        // Call the rotater2's apply new rotations method
        rotater.ApplyNewRotations(rotationValues[0], rotationValues[1], rotationValues[2], rotationValues[3], rotationValues[4], rotationValues[5], rotationValues[6], rotationValues[7], rotationValues[8]);

        // Give a reward based on the distance to the target
        float distanceToTarget = Vector3.Distance(sphereInstance.transform.position, targetObject.position);
        // The reward grows without limit as the distance nears 0, and is infinite at exactly 0.
        float reward = 1.0f / distanceToTarget;
        AddReward(reward);


    }
    
    public override void Heuristic(in ActionBuffers actionsOut)
    {
          }
}
