// Stand-in of the host's geometry: a coedge is one edge of a wire or of a face's boundary, taken in
// a direction. Its edge is a line segment or a circular arc, held in the coordinates of its part;
// points and tangents are given in world coordinates.
using System;
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations
{
    using Math = System.Math;

    public partial class Coedge : ProjectObject
    {
        private Vector3 _start, _end, _center, _normal;
        private double _sweep;

        /// <summary>A line segment from start to end.</summary>
        public static Coedge Line(Vector3 start, Vector3 end) => new Coedge { Name = "Edge", _start = start, _end = end };

        /// <summary>An arc about center from start, turning sweep radians about normal (right hand).</summary>
        public static Coedge Arc(Vector3 center, Vector3 start, Vector3 normal, double sweep) =>
            new Coedge { Name = "Edge", _center = center, _start = start, _normal = normal.Normalized(), _sweep = sweep };

        public bool IsArc => _sweep != 0;
        public double Radius => IsArc ? (_start - _center).Length() : 0;
        public double Length => IsArc ? Radius * Math.Abs(_sweep) : (_end - _start).Length();
        /// <summary>True when the coedge runs against its edge.</summary>
        public bool Reversed { get; internal set; }
        /// <summary>The coedge of the wire or face this one was taken from (itself for an original).</summary>
        internal Coedge Source { get; private set; }

        public Vector3 StartPoint => PointAt(0);
        public Vector3 EndPoint => PointAt(Length);

        internal Coedge Copy() => new Coedge
        {
            Name = Name, Parent = Parent, _start = _start, _end = _end, _center = _center, _normal = _normal,
            _sweep = _sweep, Reversed = Reversed, Source = Source ?? this,
        };

        private Matrix4 PartMatrix => GetInternalParentOfType<Part>()?.Transform.GlobalMatrix ?? Matrix4.Identity;

        /// <summary>Position on the edge for a travel s of local coordinates (0 = start of the edge).</summary>
        private double EdgeParameter(double s) => Reversed ? Length - s : s;

        /// <summary>The world point at distance s along the coedge.</summary>
        public Vector3 PointAt(double s)
        {
            double u = EdgeParameter(Math.Max(0, Math.Min(Length, s)));
            if (!IsArc)
                return PartMatrix.MultiplyPoint(Length == 0 ? _start : _start + (_end - _start) * (u / Length));
            double phi = Math.Sign(_sweep) * u / Radius;
            Vector3 v = _start - _center;
            return PartMatrix.MultiplyPoint(_center + v * Math.Cos(phi) + _normal.Cross(v) * Math.Sin(phi) + _normal * (_normal.Dot(v) * (1 - Math.Cos(phi))));
        }

        /// <summary>The world direction of travel at distance s along the coedge.</summary>
        public Vector3 TangentAt(double s)
        {
            double u = EdgeParameter(Math.Max(0, Math.Min(Length, s)));
            Vector3 d;
            if (!IsArc)
                d = _end - _start;
            else
            {
                double phi = Math.Sign(_sweep) * u / Radius;
                Vector3 v = _start - _center;
                d = (_normal.Cross(v) * Math.Cos(phi) - v * Math.Sin(phi)) * Math.Sign(_sweep);
            }
            return PartMatrix.MultiplyVector(Reversed ? -d : d).Normalized();
        }

        /// <summary>Distance along the coedge of the point nearest to a world point, and how far that is.</summary>
        internal double Nearest(Vector3 world, out double distance)
        {
            double lo = 0, hi = Length, best = 0, step = Length / 64;
            for (double s = 0; s <= Length + 1e-12; s += Math.Max(step, 1e-12))
                if (PointAt(s).Distance(world) < PointAt(best).Distance(world)) best = s;
            lo = Math.Max(0, best - step);
            hi = Math.Min(Length, best + step);
            for (int i = 0; i < 60; i++)
            {
                if (PointAt(lo + (hi - lo) / 3).Distance(world) < PointAt(hi - (hi - lo) / 3).Distance(world)) hi -= (hi - lo) / 3; else lo += (hi - lo) / 3;
            }
            distance = PointAt((lo + hi) / 2).Distance(world);
            return (lo + hi) / 2;
        }
    }
}
