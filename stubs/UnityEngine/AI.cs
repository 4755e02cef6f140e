// Stand-in for the Unity engine: UnityEngine.AI (NavMeshAgent moves straight to its destination; NavMeshObstacle holds values).
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float acceleration = 8f;
        public float stoppingDistance;
        public float radius = 0.5f;
        public float height = 2f;
        public bool updatePosition = true;
        public bool updateRotation = true;
        public bool autoBraking = true;
        private Vector3 m_Destination;
        private bool m_HasPath;
        private bool m_IsStopped;
        private Vector3 m_Velocity;

        public Vector3 destination
        {
            get { return m_HasPath ? m_Destination : transform.position; }
            set { SetDestination(value); }
        }

        public bool hasPath { get { return m_HasPath; } }
        public bool pathPending { get { return false; } }
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }

        public bool isStopped
        {
            get { return m_IsStopped; }
            set { m_IsStopped = value; }
        }

        // Flat distance left to the destination; 0 without a path.
        public float remainingDistance
        {
            get { return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public void ResetPath()
        {
            m_HasPath = false;
            m_Velocity = Vector3.zero;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            m_HasPath = false;
            return true;
        }

        public void Stop() { m_IsStopped = true; }
        public void Resume() { m_IsStopped = false; }

        // Each frame: a straight step toward the destination at speed, stopping at stoppingDistance.
        private void Update()
        {
            m_Velocity = Vector3.zero;
            if (!m_HasPath || m_IsStopped || !updatePosition)
                return;
            Vector3 pos = transform.position;
            Vector3 to = m_Destination - pos;
            float dist = to.magnitude;
            if (dist <= stoppingDistance || dist < 1e-4f)
                return;
            float step = Mathf.Min(speed * Time.deltaTime, dist - stoppingDistance);
            Vector3 dir = to / dist;
            transform.position = pos + dir * step;
            if (Time.deltaTime > 0f)
                m_Velocity = dir * (step / Time.deltaTime);
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (updateRotation && flat.sqrMagnitude > 1e-6f)
                transform.rotation = Quaternion.LookRotation(flat);
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public bool carving;
        public float carvingMoveThreshold = 0.1f;
        public float carvingTimeToStationary = 0.5f;
    }
}
