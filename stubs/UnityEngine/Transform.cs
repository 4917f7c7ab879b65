// Stand-in for the Unity engine: Transform, an object's place, turn and size and its place in the hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        protected Transform()
        {
        }

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
            set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        /// <summary>
        /// Multiplies scales axis by axis and ignores rotation; Unity takes it from the world
        /// matrix, so the two can differ under a rotated, non-uniformly scaled parent.
        /// </summary>
        public Vector3 lossyScale => parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale);

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 right => rotation * Vector3.right;

        public Vector3 up => rotation * Vector3.up;

        public Transform parent { get => parentValue; set => SetParent(value, true); }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.parentValue != null)
                    t = t.parentValue;
                return t;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>
        /// Moves this transform under <paramref name="parent"/> (null: to the top). With
        /// worldPositionStays the world position, rotation and scale are kept, else the local values.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent is not null && parent.destroyed)
                parent = null;
            var wasLive = Engine.IsLive(owner);
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            parentValue?.children.Remove(this);
            parentValue = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                localScale = parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
            }
            Engine.LiveChanged(owner, wasLive);
        }

        public void SetSiblingIndex(int index)
        {
            // A top-level transform keeps its place here, whereas Unity reorders it among the
            // scene's root objects.
            if (parentValue == null)
                return;
            parentValue.children.Remove(this);
            parentValue.children.Insert(System.Math.Clamp(index, 0, parentValue.children.Count), this);
        }

        /// <summary>
        /// Finds a descendant by a path of child names such as "Icon/Image"; null when a step is missing.
        /// </summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.Find(child => child.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        /// <summary>
        /// Walks a copy of the child list, so children added or removed inside the loop leave it
        /// unchanged; Unity's enumerator reads the live list by index.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var direction = worldPosition - position;
            if (direction.sqrMagnitude > 1e-12f)
                rotation = Quaternion.LookRotation(direction, worldUp);
        }

        // Turns about the transform's own axes.
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        // Moves along the transform's own axes.
        public void Translate(Vector3 translation) => position = position + rotation * translation;

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point) => Divide(Quaternion.Inverse(rotation) * (point - position), lossyScale);

        private static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);

        internal void CopyLocal(Transform source)
        {
            localPosition = source.localPosition;
            localRotation = source.localRotation;
            localScale = source.localScale;
        }

        // Takes the place of the Transform it replaces: local values, parent slot and children.
        internal void TakeOver(Transform replaced)
        {
            CopyLocal(replaced);
            parentValue = replaced.parentValue;
            if (parentValue != null)
                parentValue.children[parentValue.children.IndexOf(replaced)] = this;
            children.AddRange(replaced.children);
            foreach (var child in children)
                child.parentValue = this;
            replaced.children.Clear();
            replaced.parentValue = null;
        }
    }
}
