// Stand-in of the Unity engine for this project, not the real engine: the transform hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal List<Transform> kids = new List<Transform>();
        Transform par;
        Vector3 lp;
        Quaternion lr = Quaternion.identity;
        Vector3 ls = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return par ? par.TransformPoint(lp) : lp; }
            set { lp = par ? par.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return par ? par.rotation * lr : lr; }
            set { lr = par ? Quaternion.Inverse(par.rotation) * value : value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return par ? Vector3.Scale(par.lossyScale, ls) : ls; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Transform parent
        {
            get { return par; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                Vector3 s = lossyScale;
                if (par)
                {
                    par.kids.Remove(this);
                }
                par = value;
                if (value)
                {
                    value.kids.Add(this);
                    Vector3 ps = value.lossyScale;
                    s = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
                }
                ls = s;
                rotation = r;
                position = p;
            }
        }

        internal void Attach(Transform p)
        {
            par = p;
            p.kids.Add(this);
        }

        public Transform root { get { return par ? par.root : this; } }
        public int childCount { get { return kids.Count; } }

        public Transform GetChild(int index)
        {
            return kids[index];
        }

        /// <summary>
        /// This walks a copy of the child list, so children added or removed during the loop don't
        /// change it. Unity's enumerator reads the live children by index.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(kids).GetEnumerator();
        }

        public bool IsChildOf(Transform p)
        {
            return this == p || (par && par.IsChildOf(p));
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = lp + lr * Vector3.Scale(ls, p);
            return par ? par.TransformPoint(q) : q;
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = Quaternion.Inverse(lr) * ((par ? par.InverseTransformPoint(p) : p) - lp);
            return new Vector3(q.x / ls.x, q.y / ls.y, q.z / ls.z);
        }

        public Vector3 TransformDirection(Vector3 d)
        {
            return rotation * d;
        }

        public void Translate(Vector3 v, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? v : TransformDirection(v);
        }

        public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulerAngles);
            if (relativeTo == Space.Self)
            {
                lr = lr * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void Rotate(float x, float y, float z)
        {
            Rotate(new Vector3(x, y, z));
        }

        public void Rotate(Vector3 axis, float angle)
        {
            lr = lr * Quaternion.AngleAxis(angle, axis);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(d, worldUp);
            }
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }
    }
}
