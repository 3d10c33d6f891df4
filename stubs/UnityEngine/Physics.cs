// Stand-in for the Unity engine (UnityEngine): 2D colliders as hit areas for picking, and a spinning Rigidbody2D.
using System;

namespace UnityEngine
{
    // The collider's area is a box in the object's local space (turned, scaled and moved with it): the sprite's
    // box by default.
    public class Collider2D : Behaviour
    {
        internal virtual Bounds LocalBox()
        {
            SpriteRenderer r = go.GetComponent<SpriteRenderer>();
            return r != null && r.sprite != null ? r.sprite.LocalBounds : new Bounds(Vector3.zero, new Vector3(1, 1, 0));
        }

        public Bounds bounds
        {
            get
            {
                Bounds b = LocalBox();
                var corners = new Vector3[4];
                for (int i = 0; i < 4; i++)
                    corners[i] = transform.TransformPoint(new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, 0));
                Bounds w = Bounds.FromPoints(corners);
                w.center = new Vector3(w.center.x, w.center.y, transform.position.z);
                return w;
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = LocalBox();
            Vector3 p = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
        }
    }

    // Fitted to the sprite when added, or when it first runs if the sprite came later (as the editor fits a box
    // added to a sprite); until then, or with no sprite, it follows the sprite (else 1 x 1). Set size to change it.
    public class BoxCollider2D : Collider2D
    {
        Vector2? size0, offset0;

        internal override void OnAdded() { Fit(); }

        internal override void OnRunning(bool on)
        {
            if (on) Fit();
        }

        void Fit()
        {
            SpriteRenderer r = go.GetComponent<SpriteRenderer>();
            if (size0 != null || r == null || r.sprite == null) return;
            size0 = size;
            offset0 = offset;
        }

        public Vector2 size
        {
            get { return size0 ?? (Vector2)base.LocalBox().size; }
            set { size0 = value; }
        }

        public Vector2 offset
        {
            get { return offset0 ?? (Vector2)base.LocalBox().center; }
        }

        internal override Bounds LocalBox() { return new Bounds(offset, size); }
    }

    public class PolygonCollider2D : Collider2D { }

    // Mass 1: AddTorque turns into angular speed, which turns the object each fixed step.
    public class Rigidbody2D : Component
    {
        float angularVelocity;

        public void AddTorque(float torque) { angularVelocity += torque * Time.deltaTime * 180 / (float)Math.PI; }

        internal void Simulate()
        {
            if (go.InHierarchy && angularVelocity != 0) transform.Rotate(0, 0, angularVelocity * Time.deltaTime);
        }
    }

    public static class Physics2D
    {
        // The enabled collider on an active object that holds the point, nearest the camera: smallest z, then
        // the higher SpriteRenderer.sortingOrder, then the later created.
        public static Collider2D OverlapPoint(Vector2 point)
        {
            Collider2D best = null;
            float bestZ = 0;
            int bestOrder = 0;
            foreach (Collider2D c in Engine.colliders)
            {
                if (!c.IsOn || !c.OverlapPoint(point)) continue;
                float z = c.transform.position.z;
                SpriteRenderer r = c.go.GetComponent<SpriteRenderer>();
                int order = r != null ? r.sortingOrder : 0;
                if (best == null || z < bestZ || (z == bestZ && (order > bestOrder || (order == bestOrder && c.go.serial >= best.go.serial))))
                {
                    best = c;
                    bestZ = z;
                    bestOrder = order;
                }
            }
            return best;
        }
    }
}
