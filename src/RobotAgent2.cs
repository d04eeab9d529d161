using UnityEngine;
using Unity.MLAgents;
using Unity.MLAgents.Actuators;
using Unity.MLAgents.Sensors;

/// <summary>
/// Same action mapping and reward as RobotAgent, but it observes a sphere that already exists in
/// the scene and spawns nothing.
/// </summary>
public class RobotAgent2 : Agent
{
    public Transform startObject; // Reference to the start object
    public Transform sphere; // Reference to the sphere
    public Transform targetObject; // Reference to the target object
    public Rotater2 rotater;

   

    public override void Initialize()
    {

    }

    public override void OnEpisodeBegin()
    {
    }

    public void ResetAgent()
    {
    }

    public override void CollectObservations(VectorSensor sensor)
    {
        // Add the sphere's position as an observation
        sensor.AddObservation(sphere.position - startObject.position);
        // Debug the distance to the start object
        Debug.Log($"Distance to start object: {sphere.position - startObject.position}");
    }

    public override void OnActionReceived(ActionBuffers actions)
    {
        // Use the continuous actions as rotation values
        float[] rotationValues = actions.ContinuousActions.Array;
        // map the values to be between 0 and 15
        for (int i = 0; i < rotationValues.Length; i++)
        {
            // Maps actions from [-1, 1] to [0, 15], the same range as the random rotations in
            // Agent1.
            rotationValues[i] = (rotationValues[i] + 1) * 7.5f;
        }
        // Call the rotater2's apply new rotations method
        rotater.ApplyNewRotations(rotationValues[0], rotationValues[1], rotationValues[2], rotationValues[3], rotationValues[4], rotationValues[5], rotationValues[6], rotationValues[7], rotationValues[8]);

        // Give a reward based on the distance to the target
        float distanceToTarget = Vector3.Distance(sphere.position, targetObject.position);
        // The reward rises sharply near the target and is infinite when the distance is zero.
        float reward = 1.0f / distanceToTarget;
        AddReward(reward);


    }
    
    public override void Heuristic(in ActionBuffers actionsOut)
    {
          }
}
