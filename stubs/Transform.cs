// Stand-in for the Unity engine's Transform and RectTransform (not Unity's code): a 2D hierarchy of position, turn about z and scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField] Vector3 pos;
        [SerializeField] float angle;
        [SerializeField] Vector3 scale = Vector3.one;
        internal Transform parentTrans;
        internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTrans; }
            set { SetParent(value); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t is null)
                {
                    return null;
                }
            }
            return t;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position, ws = lossyScale;
            float wa = worldAngle;
            bool wasActive = gameObject.activeInHierarchy;
            if (!(parentTrans is null))
            {
                parentTrans.children.Remove(this);
            }
            parentTrans = p;
            if (!(p is null))
            {
                p.children.Add(this);
                gameObject.SetScene(p.gameObject.inScene);
            }
            if (worldPositionStays)
            {
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                pos = p is null ? wp : p.InverseTransformPoint(wp);
                angle = wa - (p is null ? 0 : p.worldAngle);
                scale = new Vector3(ws.x / ps.x, ws.y / ps.y, ws.z / ps.z);
            }
            gameObject.ActiveChanged(wasActive);
        }

        internal float worldAngle { get { return parentTrans is null ? angle : parentTrans.worldAngle + angle; } }

        public Vector3 localPosition
        {
            get { return pos; }
            set { pos = value; }
        }

        public Vector3 position
        {
            get { return parentTrans is null ? pos : parentTrans.TransformPoint(pos); }
            set { pos = parentTrans is null ? value : parentTrans.InverseTransformPoint(value); }
        }

        public Vector3 localScale
        {
            get { return scale; }
            set { scale = value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = parentTrans is null ? Vector3.one : parentTrans.lossyScale;
                return new Vector3(p.x * scale.x, p.y * scale.y, p.z * scale.z);
            }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0, 0, worldAngle); }
            set { angle += value.z - worldAngle; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            // Only the turn about z is kept, so x and y are dropped, whereas Unity keeps all three
            // angles.
            set { rotation = Quaternion.Euler(0, 0, value.z); }
        }

        public Vector3 right
        {
            get { return Turn(Vector3.right, worldAngle); }
            set { rotation = Quaternion.Euler(0, 0, (float)Math.Atan2(value.y, value.x) * Mathf.Rad2Deg); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = pos + Turn(new Vector3(p.x * scale.x, p.y * scale.y, p.z * scale.z), angle);
            return parentTrans is null ? local : parentTrans.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = parentTrans is null ? p : parentTrans.InverseTransformPoint(p);
            Vector3 v = Turn(local - pos, -angle);
            return new Vector3(v.x / scale.x, v.y / scale.y, v.z / scale.z);
        }

        static Vector3 Turn(Vector3 v, float degrees)
        {
            double a = degrees * Math.PI / 180.0;
            float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        internal void CopyFrom(Transform t)
        {
            pos = t.pos;
            angle = t.angle;
            scale = t.scale;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// This field is not tied to position here; in Unity, setting anchoredPosition moves the
        /// transform relative to its anchors.
        /// </summary>
        public Vector2 anchoredPosition;
    }
}
