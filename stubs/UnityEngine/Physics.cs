// Stand-in for UnityEngine.Collider, BoxCollider and Rigidbody: no physics runs; a box collider's
// bounds are its box carried into world space.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>The world-space box around the collider's eight corners.</summary>
        public override Bounds bounds
        {
            get
            {
                var half = size * 0.5f;
                var b = new Bounds(transform.TransformPoint(center - half), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) != 0 ? half.x : -half.x, (i & 2) != 0 ? half.y : -half.y, (i & 4) != 0 ? half.z : -half.z);
                    b.Encapsulate(transform.TransformPoint(center + corner));
                }
                return b;
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }
}
