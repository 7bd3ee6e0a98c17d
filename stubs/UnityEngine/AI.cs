// Plain stand-in for UnityEngine.AI, written from this project's calls: a NavMeshAgent moves
// straight toward its destination at its speed; NavMesh.SamplePosition answers the point itself.
namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public class NavMeshPath
    {
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathComplete;
        public Vector3[] corners { get; internal set; } = new Vector3[0];
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public bool hit { get; set; }
        public float distance { get; set; }
    }

    public static class NavMesh
    {
        /// <summary>
        /// This always hits at the source point itself and ignores maxDistance and the area mask,
        /// where Unity finds the nearest point on the NavMesh or returns false.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = true, distance = 0 };
            return true;
        }
        public static int GetAreaFromName(string areaName) => areaName == "Walkable" ? 0 : areaName == "Not Walkable" ? 1 : areaName == "Jump" ? 2 : -1;
    }

    public class NavMeshAgent : Behaviour, Engine.IEngineTick
    {
        Vector3 target;
        bool hasTarget;
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public float baseOffset { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool isStopped { get; set; }
        public bool updateRotation { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public Vector3 velocity { get; set; }
        public bool isOnOffMeshLink => false;
        /// <summary>
        /// The path is the straight line from the agent to its target, with status always
        /// PathComplete.
        /// </summary>
        public NavMeshPath path => new NavMeshPath { corners = hasTarget ? new[] { transform.position, target } : new Vector3[0] };
        public float remainingDistance => hasTarget ? Vector3.Distance(Flat(transform.position), Flat(target)) : 0f;
        public Vector3 destination
        {
            get => hasTarget ? target : transform.position;
            set => SetDestination(value);
        }

        internal override void OnAttached() => Engine.tickers.Add(this);
        internal override void OnRemoved() => Engine.tickers.Remove(this);

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        public bool SetDestination(Vector3 d)
        {
            if (!isActiveAndEnabled) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
            target = d; hasTarget = true;
            return true;
        }
        public void ResetPath() { hasTarget = false; velocity = Vector3.zero; }
        public void Move(Vector3 offset) { transform.position += new Vector3(offset.x, 0, offset.z); }

        /// <summary>
        /// The agent moves in a straight line at full speed, with no acceleration, turning limit or
        /// obstacles, unlike Unity's agent, which follows a NavMesh path.
        /// </summary>
        void Engine.IEngineTick.Tick(float dt)
        {
            if (!hasTarget || isStopped || dt <= 0) { velocity = Vector3.zero; return; }
            var pos = transform.position;
            var to = new Vector3(target.x - pos.x, 0, target.z - pos.z);
            float dist = to.magnitude;
            if (dist <= Mathf.Max(stoppingDistance, 0.01f)) { velocity = Vector3.zero; return; }
            float step = Mathf.Min(speed * dt, dist - stoppingDistance);
            if (step <= 0) { velocity = Vector3.zero; return; }
            var dir = to / dist;
            velocity = dir * speed;
            if (updatePosition) transform.position = pos + dir * step;
            if (updateRotation) transform.rotation = Quaternion.LookRotation(dir);
        }
    }

}
