// Stand-in for the Unity engine: the hierarchy and the geometry of UI objects. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each object keeps its pivot's place measured from its parent's lower-left corner (its
    /// anchors), so a change of the parent's pivot moves the parent, not its children in it.
    /// Only the angle about z is kept.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] private Transform _parent;
        [NonSerialized] internal readonly List<Transform> children = new();
        internal Vector2 anchored;
        private float _angle;

        public Transform parent => _parent;
        public int childCount => children.Count;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// Measured from the parent's pivot.
        /// </summary>
        public Vector3 localPosition
        {
            get => anchored - (_parent?.PivotOffset ?? new Vector2(0, 0));
            set => anchored = (Vector2)value + (_parent?.PivotOffset ?? new Vector2(0, 0));
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(0, 0, Angle);
            set => _angle = value.z - (_parent?.Angle ?? 0);
        }

        internal virtual Vector2 PivotOffset => new(0, 0);

        internal float Angle => ((_parent?.Angle ?? 0) + _angle) % 360;

        internal Vector2 Scale => _parent == null ? localScale : Scaled(localScale, _parent.Scale);

        /// <summary>
        /// The pivot's place on screen, and the lower-left corner's.
        /// </summary>
        internal Vector2 Position => _parent == null ? anchored : _parent.Corner + Scaled(anchored, _parent.Scale);

        internal Vector2 Corner => Position - Scaled(PivotOffset, Scale);

        private static Vector2 Scaled(Vector2 a, Vector2 b) => new(a.x * b.x, a.y * b.y);

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            _angle = (_angle + zAngle) % 360;
        }

        /// <summary>
        /// Keeps the world position, scale and rotation, as the engine does by default.
        /// </summary>
        public void SetParent(Transform parent)
        {
            var position = Position;
            var scale = Scale;
            var angle = Angle;
            Attach(parent);
            var parentCorner = parent?.Corner ?? new Vector2(0, 0);
            var parentScale = parent?.Scale ?? Vector2.one;
            anchored = new Vector2((position.x - parentCorner.x) / parentScale.x, (position.y - parentCorner.y) / parentScale.y);
            localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, 1);
            _angle = angle - (parent?.Angle ?? 0);
        }

        internal void Attach(Transform parent)
        {
            Detach();
            _parent = parent;
            if (parent == null)
                GameObject.roots.Add(gameObject);
            else
                parent.children.Add(this);
        }

        internal void Detach()
        {
            if (_parent == null)
                GameObject.roots.Remove(gameObject);
            else
                _parent.children.Remove(this);
            _parent = null;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new(100, 100);
        public Vector2 pivot { get; set; } = Vector2.one / 2;

        internal override Vector2 PivotOffset => new(pivot.x * sizeDelta.x, pivot.y * sizeDelta.y);

        public Vector2 anchoredPosition
        {
            get => anchored;
            set => anchored = value;
        }

        /// <summary>
        /// The rectangle on screen, y up, rotation left out.
        /// </summary>
        internal Rect ScreenRect
        {
            get
            {
                var corner = Corner;
                var scale = Scale;
                return new Rect(corner.x, corner.y, sizeDelta.x * scale.x, sizeDelta.y * scale.y);
            }
        }
    }
}
