// Stands in for the Unity engine's navigation agent. There is no navmesh: every point is on it,
// and the agent walks straight to its destination.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        bool hasDestination;

        public Vector3 destination { get; private set; }
        public bool isOnNavMesh => isActiveAndEnabled;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }

        void Update()
        {
            if (hasDestination && !isStopped)
                transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
        }
    }
}
