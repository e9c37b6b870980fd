// Stand-in for the Unity engine, written for this project: Transform and RectTransform. Rotations are
// quaternions; Euler angles follow Unity's order (z, then x, then y, in degrees).
using System;
using System.Collections.Generic;
using NQ = System.Numerics.Quaternion;
using NV = System.Numerics.Vector3;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Vector3 localPos;
        private NQ localRot = NQ.Identity;
        private Vector3 localScl = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => ToEuler(localRot); set => localRot = FromEuler(value); }
        public Vector3 lossyScale => parentTransform == null ? localScl : Scale(parentTransform.lossyScale, localScl);
        public Vector3 up => Rotate(Rotation, Vector3.up);
        public Vector3 forward => Rotate(Rotation, Vector3.forward);

        public Vector3 position
        {
            get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Vector3 eulerAngles { get => ToEuler(Rotation); set => Rotation = FromEuler(value); }

        /// <summary>
        /// Setting it turns the transform the shortest way so that its local x axis points along the value.
        /// </summary>
        public Vector3 right { get => Rotate(Rotation, Vector3.right); set => Rotation = FromTo(Vector3.right, value); }

        internal NQ Rotation
        {
            get => parentTransform == null ? localRot : parentTransform.Rotation * localRot;
            set => localRot = NQ.Normalize(parentTransform == null ? value : NQ.Inverse(parentTransform.Rotation) * value);
        }

        /// <summary>
        /// A bad index throws the list's ArgumentOutOfRangeException here; Unity throws its own
        /// UnityException, "Transform child out of bounds".
        /// </summary>
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            NQ rot = Rotation;
            Attach(parent);
            if (worldPositionStays)
            {
                Rotation = rot;
                position = pos;
                localScale = parent == null ? scale : Divide(scale, parent.lossyScale);
            }
            Engine.Refresh(gameObject);
        }

        internal void Attach(Transform parent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
        }

        internal void CopyLocal(Transform other)
        {
            localPos = other.localPos;
            localRot = other.localRot;
            localScl = other.localScl;
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPos + Rotate(localRot, Scale(localScl, p));
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            return Divide(Rotate(NQ.Inverse(localRot), inParent - localPos), localScl);
        }

        private static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        private static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        private static Vector3 Rotate(NQ q, Vector3 v)
        {
            NV r = NV.Transform(new NV(v.x, v.y, v.z), q);
            return new Vector3(r.X, r.Y, r.Z);
        }

        private static NQ FromEuler(Vector3 e)
        {
            const float rad = MathF.PI / 180;
            return NQ.CreateFromYawPitchRoll(e.y * rad, e.x * rad, e.z * rad);
        }

        /// <summary>
        /// Reads the angles back from the rotation matrix, which is Ry * Rx * Rz.
        /// </summary>
        private static Vector3 ToEuler(NQ q)
        {
            double qx = q.X, qy = q.Y, qz = q.Z, qw = q.W;
            double m00 = 1 - 2 * (qy * qy + qz * qz), m02 = 2 * (qx * qz + qy * qw), m10 = 2 * (qx * qy + qz * qw);
            double m11 = 1 - 2 * (qx * qx + qz * qz), m12 = 2 * (qy * qz - qx * qw), m20 = 2 * (qx * qz - qy * qw);
            double m22 = 1 - 2 * (qx * qx + qy * qy);
            double cosX = Math.Sqrt(m02 * m02 + m22 * m22);
            double x = Math.Atan2(-m12, cosX), y = 0, z = 0;
            if (cosX > 1e-6)
            {
                y = Math.Atan2(m02, m22);
                z = Math.Atan2(m10, m11);
            }
            else
            {
                y = Math.Atan2(-m20, m00);
            }
            return new Vector3(Degrees(x), Degrees(y), Degrees(z));
        }

        private static float Degrees(double radians)
        {
            float d = (float)(radians * 180 / Math.PI % 360);
            d = d < 0 ? d + 360 : d;
            return d >= 360 ? 0 : d;
        }

        private static NQ FromTo(Vector3 from, Vector3 to)
        {
            if (to.magnitude < 1e-6f)
                return NQ.Identity;
            NV a = NV.Normalize(new NV(from.x, from.y, from.z)), b = NV.Normalize(new NV(to.x, to.y, to.z));
            NV axis = NV.Cross(a, b);
            float angle = MathF.Acos(Math.Clamp(NV.Dot(a, b), -1f, 1f));
            if (axis.LengthSquared() < 1e-12f)
            {
                if (angle < 1)
                    return NQ.Identity;
                axis = NV.Cross(a, NV.UnitY).LengthSquared() > 1e-12f ? NV.Cross(a, NV.UnitY) : NV.Cross(a, NV.UnitZ);
            }
            return NQ.CreateFromAxisAngle(NV.Normalize(axis), angle);
        }
    }

    public class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        /// <summary>
        /// Here this is just the x and y of localPosition, with z kept on set and no anchors or
        /// pivot; in Unity it is the pivot's offset from the anchor reference point, so it differs
        /// from localPosition whenever the anchors are not at the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
