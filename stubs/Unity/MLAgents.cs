// Stand-in for the Unity ML-Agents package (Unity.MLAgents, .Actuators, .Sensors), written from the
// calls that the project's scripts make. There is no trainer: each continuous action is picked at
// random in [-1, 1], and each decision is printed on one line.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Unity.MLAgents.Actuators;
using Unity.MLAgents.Sensors;
using UnityEngine;

namespace Unity.MLAgents
{
    public class Agent : MonoBehaviour
    {
        /// <summary>The number of continuous actions, set where the scene is built, as Behavior Parameters would be.</summary>
        public int continuousActions;
        float cumulativeReward;

        public virtual void Initialize() { }
        public virtual void OnEpisodeBegin() { }
        public virtual void CollectObservations(VectorSensor sensor) { }
        public virtual void OnActionReceived(ActionBuffers actions) { }
        public virtual void Heuristic(in ActionBuffers actionsOut) { }

        public void AddReward(float increment) => cumulativeReward += increment;

        public float GetCumulativeReward() => cumulativeReward;

        void Start()
        {
            Initialize();
            OnEpisodeBegin();
        }

        public void RequestDecision()
        {
            VectorSensor sensor = new VectorSensor();
            CollectObservations(sensor);
            float[] actions = Enumerable.Range(0, continuousActions).Select(i => Random.Range(-1f, 1f)).ToArray();
            string picked = VectorSensor.Format(actions);
            OnActionReceived(new ActionBuffers(actions));
            Debug.Log($"{name} decision: observations {sensor}, actions {picked}, reward {cumulativeReward.ToString(CultureInfo.InvariantCulture)}");
        }
    }

    /// <summary>Requests a decision of the agent on its GameObject every DecisionPeriod frames.</summary>
    public class DecisionRequester : MonoBehaviour
    {
        public int DecisionPeriod = 5;
        int frames;

        void Update()
        {
            if (++frames % DecisionPeriod == 0) GetComponent<Agent>().RequestDecision();
        }
    }
}

namespace Unity.MLAgents.Actuators
{
    public struct ActionSegment<T> where T : struct
    {
        public T[] Array;
    }

    public struct ActionBuffers
    {
        public ActionSegment<float> ContinuousActions;

        public ActionBuffers(float[] continuousActions) => ContinuousActions = new ActionSegment<float> { Array = continuousActions };
    }
}

namespace Unity.MLAgents.Sensors
{
    public class VectorSensor
    {
        readonly List<float> observations = new List<float>();

        public void AddObservation(Vector3 observation) => observations.AddRange(new[] { observation.x, observation.y, observation.z });

        internal static string Format(IEnumerable<float> values) => "[" + string.Join(", ", values.Select(v => v.ToString("F2", CultureInfo.InvariantCulture))) + "]";

        public override string ToString() => Format(observations);
    }
}
