// Stand-in for Unity's Transform: a parent chain whose position, rotation and scale compose
// through the parents.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Quaternion localRotationValue = Quaternion.identity;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // The world position, rotation and scale are kept, as in Unity.
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Vector3 worldScale = lossyScale;
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                    worldScale = Vector3.Divide(worldScale, value.lossyScale);
                }
                localScale = worldScale;
                rotation = worldRotation;
                position = worldPosition;
            }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            // An all-zero quaternion, as from new Quaternion(), counts as no rotation.
            set { localRotationValue = value.x == 0 && value.y == 0 && value.z == 0 && value.w == 0 ? Quaternion.identity : value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            return Vector3.Divide(Quaternion.Inverse(localRotation) * (inParent - localPosition), localScale);
        }

        /// <summary>
        /// Finds a child, active or not, by name or by a path such as "Operations/Summation".
        /// </summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found.children.FirstOrDefault(c => c.gameObject.name == part);
                if (found == null)
                {
                    return null;
                }
            }
            return found;
        }

        internal bool IsChildOf(Transform ancestor)
        {
            return this == ancestor || parentTransform != null && parentTransform.IsChildOf(ancestor);
        }

        public void Translate(float x, float y, float z, Space relativeTo)
        {
            Vector3 translation = new Vector3(x, y, z);
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Quaternion turn = Quaternion.Euler(xAngle, yAngle, zAngle);
            rotation = relativeTo == Space.World ? turn * rotation : rotation * turn;
        }
    }
}
