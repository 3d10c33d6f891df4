// Stand-in for the Unity engine (UnityEngine): Transform (hierarchy, local and world space) and RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return lp; }
            set { lp = value; }
        }

        public Quaternion localRotation
        {
            get { return lr; }
            set { lr = value; }
        }

        public Vector3 localScale
        {
            get { return ls; }
            set { ls = value; }
        }

        public Vector3 position
        {
            get { return parentT == null ? lp : parentT.TransformPoint(lp); }
            set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? lr : parentT.rotation * lr; }
            set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        internal Vector3 lossyScale
        {
            get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); }
        }

        /// <summary>
        /// Read-only in this stub; in Unity, parent also has a setter that works like
        /// SetParent(value) and keeps the world position.
        /// </summary>
        public Transform parent { get { return parentT; } }

        internal Transform root { get { return parentT == null ? this : parentT.root; } }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lp + lr * Vector3.Scale(ls, p);
            return parentT == null ? v : parentT.TransformPoint(v);
        }

        internal Vector3 InverseTransformPoint(Vector3 w)
        {
            if (parentT != null) w = parentT.InverseTransformPoint(w);
            return Vector3.Unscale(Quaternion.Inverse(lr) * (w - lp), ls);
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        // worldPositionStays keeps the world position, rotation and scale; else the local values are kept.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position, wsc = lossyScale;
            Quaternion wr = rotation;
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                ls = p == null ? wsc : Vector3.Unscale(wsc, p.lossyScale);
            }
            Engine.Refresh(go);
        }

        // Space.Self: along the object's own axes.
        public void Translate(Vector3 translation) { position += rotation * translation; }

        public void Rotate(float xAngle, float yAngle, float zAngle) { lr = lr * Quaternion.Euler(xAngle, yAngle, zAngle); }
        public void Rotate(Vector3 eulers) { Rotate(eulers.x, eulers.y, eulers.z); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        // A direct child by name, or a path "a/b".
        public Transform FindChild(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.Find(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }

        // Puts another Transform (a RectTransform) in this one's place, keeping the values and the hierarchy.
        internal void ReplaceWith(Transform t)
        {
            t.lp = lp; t.lr = lr; t.ls = ls; t.parentT = parentT; t.children = children;
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = t;
            foreach (Transform c in children) c.parentT = t;
            t.go = go;
            go.components[0] = t;
            Engine.Register(t);
            destroyed = true;
        }

        internal override Component CloneComponent()
        {
            var t = (Transform)base.CloneComponent();
            t.parentT = null;
            t.children = new List<Transform>();
            return t;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Only stored in this stub and changes nothing else; in Unity, setting sizeDelta resizes
        /// the rect relative to its anchors.
        /// </summary>
        public Vector2 sizeDelta { get; set; }

        // Taken as the local position (anchors and pivot at the parent's centre).
        public Vector2 anchoredPosition
        {
            get { return lp; }
            set { lp = new Vector3(value.x, value.y, lp.z); }
        }
    }
}
