// Stands in for the Unity engine: plain physics, with every collider a box aligned to the world.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        public bool isTrigger;
        public Rigidbody attachedRigidbody => (Rigidbody)GetComponent("Rigidbody");

        // Boxes overlap only when they overlap strictly on all three axes.
        internal bool Overlaps(Collider other)
        {
            Vector3 d = transform.position + center - other.transform.position - other.center;
            Vector3 s = (size + other.size) * 0.5f;
            return Mathf.Abs(d.x) < s.x && Mathf.Abs(d.y) < s.y && Mathf.Abs(d.z) < s.z;
        }

        // Moves one axis at a time; a move into a solid collider that this did not overlap before is
        // undone, and that collider is hit. Tells whether the downward part was undone.
        internal bool Sweep(Vector3 motion, List<Collider> hits)
        {
            bool downUndone = false;
            Vector3[] steps = { new Vector3(motion.x, 0, 0), new Vector3(0, motion.y, 0), new Vector3(0, 0, motion.z) };
            List<Collider> solid = Scene.Components<Collider>().FindAll(c => !c.isTrigger && c.gameObject != gameObject);
            foreach (Vector3 step in steps)
            {
                if (step.magnitude == 0)
                    continue;
                List<Collider> before = solid.FindAll(Overlaps);
                Vector3 from = transform.position;
                transform.position = from + step;
                List<Collider> hit = solid.FindAll(c => Overlaps(c) && !before.Contains(c));
                if (hit.Count > 0)
                {
                    transform.position = from;
                    hits.AddRange(hit);
                    downUndone |= step.y < 0;
                }
            }
            return downUndone;
        }
    }

    public class CharacterController : Collider
    {
        public bool isGrounded;

        public void Move(Vector3 motion)
        {
            var hits = new List<Collider>();
            isGrounded = Sweep(motion, hits);
            foreach (Collider c in hits)
                Scene.Send(gameObject, "OnControllerColliderHit", new ControllerColliderHit { collider = c, moveDirection = motion.normalized });
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public Vector3 moveDirection;
    }

    internal static class Physics
    {
        private const float gravity = 9.81f;
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // One step: bodies fall and move, resting where their fall is undone; then triggers that
        // begin to overlap are told on both sides.
        internal static void Step()
        {
            foreach (Rigidbody body in Scene.Components<Rigidbody>().FindAll(b => !b.isKinematic))
            {
                body.velocity.y -= gravity * Time.deltaTime;
                Collider box = body.gameObject.components.OfType<Collider>().First();
                if (box.Sweep(body.velocity * Time.deltaTime, new List<Collider>()))
                    body.velocity = new Vector3(0, 0, 0);
            }

            List<Collider> all = Scene.Components<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; ++i)
                for (int j = i + 1; j < all.Count; ++j)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].Overlaps(all[j]) && now.Add((all[i], all[j])) && !touching.Contains((all[i], all[j])))
                    {
                        Scene.Send(all[i].gameObject, "OnTriggerEnter", all[j]);
                        Scene.Send(all[j].gameObject, "OnTriggerEnter", all[i]);
                    }
            touching = now;
        }
    }
}
