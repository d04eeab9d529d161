using UnityEngine;

public class AgentController : MonoBehaviour
{
    public RobotAgent myAgent; // Assign in the Inspector or dynamically

    void Start()
    {
        if (myAgent == null)
        {
            Debug.LogError("MyAgent reference is not set!");
        }
    }

    void Update()
    {
        // Pressing M re-initialises the agent, respawns its sphere, and asks for a decision
        // outside the normal decision schedule.
        if (Input.GetKeyDown(KeyCode.M))
        {
            // myAgent is not null-checked here, so an unset reference throws on the first M press.
            myAgent.Initialize();
            myAgent.ResetAgent(); // Recreate the sphere
            myAgent.RequestDecision(); // Request a decision from the agent
            Debug.Log("Agent decision requested.");
        }
    }
}
