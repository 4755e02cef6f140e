// Stand-in for the Unity engine: UnityEngine.AI (NavMeshAgent moves straight to its destination; NavMeshObstacle holds values).
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        private Vector3 m_Destination;
        private bool m_HasPath;
        private bool m_IsStopped;

        public bool isStopped
        {
            get { return m_IsStopped; }
            set { m_IsStopped = value; }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("SetDestination: the agent is not active and enabled.");
                return false;
            }
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public void ResetPath()
        {
            m_HasPath = false;
        }

        // Each frame: a straight step toward the destination at speed, stopping at stoppingDistance, facing the motion.
        private void Update()
        {
            if (!m_HasPath || m_IsStopped)
                return;
            Vector3 pos = transform.position;
            Vector3 to = m_Destination - pos;
            float dist = to.magnitude;
            if (dist <= stoppingDistance || dist < 1e-4f)
                return;
            // Each frame the agent steps in a straight line toward the destination, with no path
            // search, acceleration or avoidance, unlike Unity's agent, which follows a path over
            // the baked NavMesh.
            float step = Mathf.Min(speed * Time.deltaTime, dist - stoppingDistance);
            Vector3 dir = to / dist;
            transform.position = pos + dir * step;
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (flat.sqrMagnitude > 1e-6f)
                transform.rotation = Quaternion.LookRotation(flat);
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public float radius = 0.5f;
        public float carvingMoveThreshold = 0.1f;
    }
}
