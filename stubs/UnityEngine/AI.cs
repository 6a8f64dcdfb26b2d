// Stand-in for the game engine's navigation agent (UnityEngine.AI.NavMeshAgent), plain: there
// is no navigation mesh; an agent with a destination moves straight toward it at its speed each
// frame while it is enabled and not stopped, and faces where it goes. Paths are found at once.
using System.Linq;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        bool hasPath;
        Vector3 target;

        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        public int avoidancePriority = 50;

        /// <summary>The last step's movement per second; setting it holds until the agent moves again.</summary>
        public Vector3 velocity { get; set; }

        /// <summary>Always false: the stand-in finds a path the moment it is asked for.</summary>
        public bool pathPending { get { return false; } }

        public Vector3 destination
        {
            get { return hasPath ? target : transform.position; }
            set { SetDestination(value); }
        }

        /// <summary>Straight-line distance left to the destination; 0 without a path.</summary>
        public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, target) : 0; } }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
            velocity = Vector3.zero;
        }

        /// <summary>Puts the agent at the position at once, dropping its path.</summary>
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        void Step(float dt)
        {
            if (!hasPath || isStopped || dt <= 0)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 from = transform.position, to = target - from;
            float left = to.magnitude - stoppingDistance;
            if (left <= 0)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 move = to.normalized * System.Math.Min(speed * dt, left);
            transform.position = from + move;
            velocity = move / dt;
            var flat = new Vector3(move.x, 0, move.z);
            if (flat.sqrMagnitude > 1e-10f) transform.rotation = Quaternion.LookRotation(flat);
        }

        /// <summary>Run by the host once per frame: every enabled agent on an active object moves.</summary>
        internal static void StepAll()
        {
            foreach (var go in Host.Objects.ToList())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var agent in go.components.OfType<NavMeshAgent>().ToList())
                        if (!agent.destroyed && agent.enabled) agent.Step(Time.deltaTime);
        }
    }
}
