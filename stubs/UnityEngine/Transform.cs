// Stand-in for Unity's Transform and RectTransform: a real parent/child hierarchy with its math.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();
        internal Vector3 _lp, _ls = Vector3.one;
        internal Quaternion _lr = Quaternion.identity;
        internal Transform() { }

        public bool hasChanged { get; set; } = true;
        void Changed() { hasChanged = true; foreach (var c in _children) c.Changed(); }

        public Vector3 localPosition { get => _lp; set { _lp = value; Changed(); } }
        public Quaternion localRotation { get => _lr; set { _lr = value; Changed(); } }
        public Vector3 localScale { get => _ls; set { _ls = value; Changed(); } }
        public Vector3 position
        {
            get => _parent == null ? _lp : _parent.localToWorldMatrix.MultiplyPoint(_lp);
            set => localPosition = _parent == null ? value : _parent.worldToLocalMatrix.MultiplyPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? _lr : _parent.rotation * _lr;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale
        {
            // Scales multiply axis by axis and ignore parent rotation; Unity derives lossyScale
            // from the full matrix, so rotated, non-uniform parents give other values.
            get { if (_parent == null) return _ls; var p = _parent.lossyScale; return new Vector3(p.x * _ls.x, p.y * _ls.y, p.z * _ls.z); }
        }
        public Matrix4x4 localToWorldMatrix
        {
            get { var m = Matrix4x4.TRS(_lp, _lr, _ls); return _parent == null ? m : _parent.localToWorldMatrix * m; }
        }
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;
        public Vector3 InverseTransformPoint(Vector3 position) => worldToLocalMatrix.MultiplyPoint(position);

        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.Self ? rotation * translation : translation;
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => Turn(Quaternion.Euler(eulers), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) => Turn(Quaternion.AngleAxis(angle, axis), relativeTo);
        void Turn(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = _lr * q;
            else rotation = q * rotation;
        }

        public Transform parent { get => _parent; set => SetParent(value); }
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            for (var a = p; a != null; a = a._parent) if (ReferenceEquals(a, this)) return;
            Vector3 pos = position, sc = lossyScale;
            Quaternion rot = rotation;
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(sc.x, ps.x), Div(sc.y, ps.y), Div(sc.z, ps.z));
            }
            Changed();
            Host.RefreshTree(_go);
        }
        static float Div(float a, float b) => b == 0 ? a : a / b;

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        /// <summary>
        /// Walks a snapshot of the children, so reparenting inside the loop skips none, unlike
        /// Unity, whose enumerator reads the live list by index.
        /// </summary>
        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
                if ((t = t._children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }

        internal void ReplaceWith(Transform t)
        {
            t._go = _go; t._parent = _parent; t._children = _children; t._lp = _lp; t._lr = _lr; t._ls = _ls;
            foreach (var c in _children) c._parent = t;
            if (_parent != null) _parent._children[_parent._children.IndexOf(this)] = t;
            _go._comps[0] = t;
            _go._t = t;
            _destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        internal RectTransform() { }
        public Vector2 anchoredPosition
        {
            get => new Vector2(_lp.x, _lp.y);
            set => localPosition = new Vector3(value.x, value.y, _lp.z);
        }
        public Vector2 sizeDelta { get; set; }
        /// <summary>
        /// Always centred and equal to sizeDelta, unlike Unity, where pivot and anchors shape the
        /// rect.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
