/*
 * ML-Agents agent that forwards each received action to the base Agent.
 */
using Unity.MLAgents.Actuators;
using Unity.MLAgents;


public class PlayerAgent : Agent
{
    public override void OnActionReceived(ActionBuffers actions)
    {
        base.OnActionReceived(actions);
    }
}
