// Stand-in of the host's path generator: it keeps a chain of coedges picked from wires and faces
// and walks it to make frames for a path. A frame has its position on the curve, its Z axis into
// the surface (against the face's or reference surface's normal; for a wire the fixed world -Z)
// and its Y axis along the travel, X = Y x Z; all in world coordinates.
using System;
using System.Collections.Generic;
using System.Linq;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio.Stations;

namespace RobotStudio.API.Internal
{
    public partial class PathGenerator
    {
        private const double JoinTolerance = 1e-5;
        private const double PickTolerance = 1e-3;

        private readonly List<Coedge> _chain = new List<Coedge>();
        private List<Matrix4> _matrices = new List<Matrix4>();
        private List<RsPointType> _types = new List<RsPointType>();
        private double _startOffset, _endOffset;

        /// <summary>The coedge the last preview showed (null when cleared).</summary>
        public Coedge PreviewCoedge { get; private set; }
        /// <summary>Linear points closer than this to the previous one are left out.</summary>
        public double MinDistance { get; set; } = 0.003;
        /// <summary>Largest distance of a chord from the arc it replaces.</summary>
        public double CordaFault { get; set; } = 0.005;
        /// <summary>Arcs up to this radius become circular moves in circular mode.</summary>
        public double MaxRadius { get; set; } = 100;
        public double ConstantDistance { get; set; } = 0.01;
        public bool Circular { get; set; }
        public bool ConstantLength { get; set; }
        public Face ReferenceSurface { get; set; }
        public bool UseReferenceSurface { get; set; }

        public bool IsEmpty => _chain.Count == 0;
        public double Length => _chain.Sum(c => c.Length);
        public IEnumerable<Coedge> GetCoedges() => _chain.ToArray();

        /// <summary>Where the path starts, as a length from the start of the chain (0 up to what the end offset leaves).</summary>
        public double StartOffsetLength
        {
            get { return _startOffset; }
            set { _startOffset = Math.Max(0, Math.Min(value, Length - _endOffset)); }
        }

        /// <summary>Where the path ends, as a length back from the end of the chain.</summary>
        public double EndOffsetLength
        {
            get { return _endOffset; }
            set { _endOffset = Math.Max(0, Math.Min(value, Length - _startOffset)); }
        }

        /// <summary>Adds the wire's coedges in order, each joined on to the end of the chain.</summary>
        public void AddWire(Wire wire)
        {
            foreach (Coedge coedge in wire.Coedges) Add(coedge);
        }

        /// <summary>Adds the wire's edge nearest the picked point; null when it does not join the chain's end.</summary>
        public IEnumerable<Coedge> AddWireEdge(Wire wire, Vector3 pickedPosition, bool extend) => Add(NearestCoedge(wire.Coedges, pickedPosition));

        /// <summary>Adds the boundary edge of the face nearest the picked point; null when it does not join.</summary>
        public IEnumerable<Coedge> AddFaceEdge(Face face, Vector3 pickedPosition, bool extend) => Add(NearestCoedge(face.Coedges, pickedPosition));

        /// <summary>Shows the edge a pick would add; false when it could not be added.</summary>
        public bool Preview(Wire wire, Vector3 pickedPosition, bool extend) => ShowPreview(NearestCoedge(wire.Coedges, pickedPosition));
        public bool Preview(Face face, Vector3 pickedPosition, bool extend) => ShowPreview(NearestCoedge(face.Coedges, pickedPosition));

        public void ClearPreview() => PreviewCoedge = null;

        /// <summary>Shows a start or end point; false when the point is not on the chain.</summary>
        public bool PreviewStartEnd(Vector3 position, bool start)
        {
            ClearPreview();
            NearestOnChain(position, out double distance);
            return distance <= PickTolerance;
        }

        public void SetStartOffsetPoint(Vector3 position) => StartOffsetLength = NearestOnChain(position, out double _);
        public void SetEndOffsetPoint(Vector3 position) => EndOffsetLength = Length - NearestOnChain(position, out double _);

        /// <summary>Runs the chain the other way: last coedge first, each one turned.</summary>
        public void Reverse()
        {
            _chain.Reverse();
            foreach (Coedge coedge in _chain) coedge.Reversed = !coedge.Reversed;
        }

        public void RemoveFirst() => Remove(0);
        public void RemoveLast() => Remove(_chain.Count - 1);

        public void Clear()
        {
            _chain.Clear();
            _startOffset = _endOffset = 0;
            ClearPreview();
        }

        /// <summary>Redraws the path: its frames are made again.</summary>
        public void UpdateGraphics() => GenerateMatrices();

        public List<Matrix4> GetMatrices()
        {
            GenerateMatrices();
            return _matrices;
        }

        public List<RsPointType> GetMatrixTypeInPath()
        {
            GenerateMatrices();
            return _types;
        }

        /// <summary>
        /// Walks the chain between the offsets. The start is a linear point. A line segment gives its
        /// end point. An arc is cut into chords no farther than CordaFault from it; in circular mode an
        /// arc up to MaxRadius gives instead a Cir1 (middle) and Cir2 (end) pair per half turn or less.
        /// Linear points closer than MinDistance to the previous one are left out (the last point of
        /// the path is kept, in place of the previous one). With ConstantLength, linear points every
        /// ConstantDistance along the chain, and its end.
        /// </summary>
        public void GenerateMatrices()
        {
            _matrices = new List<Matrix4>();
            _types = new List<RsPointType>();
            if (IsEmpty) return;

            double from = Math.Min(_startOffset, Length), to = Math.Max(from, Length - _endOffset);
            if (ConstantLength)
            {
                for (double g = from; g < to - JoinTolerance; g += Math.Max(ConstantDistance, JoinTolerance))
                    AddAt(g, RsPointType.Linear);
                AddAt(to, RsPointType.Linear);
                return;
            }

            Coedge lastCoedge = null;
            double lastS = 0, start = 0;
            bool skippedLast = false;
            foreach (Coedge c in _chain)
            {
                double a = Math.Max(from - start, 0), b = Math.Min(to - start, c.Length);
                start += c.Length;
                if (b - a <= JoinTolerance) continue;
                if (_matrices.Count == 0) Add(c, a, RsPointType.Linear);
                double sweep = (b - a) / Math.Max(c.Radius, JoinTolerance);

                if (!c.IsArc)
                    skippedLast = !AddLinear(c, b);
                else if (Circular && c.Radius <= MaxRadius)
                {
                    int pieces = Math.Max(1, (int)Math.Ceiling(sweep / Math.PI - 1e-9));
                    for (int i = 0; i < pieces; i++)
                    {
                        double s0 = a + (b - a) * i / pieces, s1 = a + (b - a) * (i + 1) / pieces;
                        if (c.PointAt(s0).Distance(c.PointAt(s1)) < MinDistance)
                        {
                            skippedLast = !AddLinear(c, s1);
                            continue;
                        }
                        Add(c, (s0 + s1) / 2, RsPointType.Cir1);
                        Add(c, s1, RsPointType.Cir2);
                        skippedLast = false;
                    }
                }
                else
                {
                    double step = 2 * Math.Acos(1 - Math.Min(CordaFault / c.Radius, 1));
                    int n = Math.Max(1, (int)Math.Ceiling(sweep / step - 1e-9));
                    while (n > 1 && 2 * c.Radius * Math.Sin(sweep / (2 * n)) < MinDistance) n--;
                    for (int i = 1; i <= n; i++) skippedLast = !AddLinear(c, a + (b - a) * i / n);
                }
                lastCoedge = c;
                lastS = b;
            }

            if (_matrices.Count == 0) AddAt(from, RsPointType.Linear);

            // The end of the path is kept: it takes the place of the linear point before it.
            if (skippedLast && lastCoedge != null)
            {
                if (_matrices.Count > 1 && _types[_types.Count - 1] == RsPointType.Linear)
                {
                    _matrices.RemoveAt(_matrices.Count - 1);
                    _types.RemoveAt(_types.Count - 1);
                }
                Add(lastCoedge, lastS, RsPointType.Linear);
            }
        }

        private bool AddLinear(Coedge c, double s)
        {
            if (_matrices[_matrices.Count - 1].Translation.Distance(c.PointAt(s)) < MinDistance) return false;
            Add(c, s, RsPointType.Linear);
            return true;
        }

        /// <summary>Adds the frame at length g from the start of the chain.</summary>
        private void AddAt(double g, RsPointType type)
        {
            foreach (Coedge c in _chain)
            {
                if (g <= c.Length + JoinTolerance || c == _chain[_chain.Count - 1])
                {
                    Add(c, Math.Min(g, c.Length), type);
                    return;
                }
                g -= c.Length;
            }
        }

        private void Add(Coedge c, double s, RsPointType type)
        {
            Face surface = UseReferenceSurface && ReferenceSurface != null ? ReferenceSurface : c.Parent as Face;
            Vector3 z = surface != null ? -surface.GlobalNormal : -Vector3.ZVector;
            Vector3 travel = c.TangentAt(s);
            Vector3 y = travel - z * travel.Dot(z);
            if (y.Length() < 1e-9) y = Vector3.XVector - z * z.x;
            y.Normalize();
            Vector3 x = y.Cross(z);
            _matrices.Add(new Matrix4(new Vector4(x, 0), new Vector4(y, 0), new Vector4(z, 0), new Vector4(c.PointAt(s), 1)));
            _types.Add(type);
        }

        /// <summary>Joins a copy of the coedge on to the end of the chain; null when it does not join.</summary>
        private IEnumerable<Coedge> Add(Coedge source)
        {
            Coedge copy = Joinable(source);
            if (copy == null) return null;
            _chain.Add(copy);
            return new[] { copy };
        }

        /// <summary>A copy of the coedge, turned if its end meets the chain's end; null when it is already in the chain or meets it nowhere.</summary>
        private Coedge Joinable(Coedge source)
        {
            if (source == null || _chain.Any(c => c.Source == source)) return null;
            Coedge copy = source.Copy();
            if (IsEmpty) return copy;
            Vector3 end = _chain[_chain.Count - 1].EndPoint;
            if (copy.StartPoint.Distance(end) <= JoinTolerance) return copy;
            if (copy.EndPoint.Distance(end) > JoinTolerance) return null;
            copy.Reversed = !copy.Reversed;
            return copy;
        }

        private bool ShowPreview(Coedge source) => (PreviewCoedge = Joinable(source)) != null;

        private static Coedge NearestCoedge(IEnumerable<Coedge> coedges, Vector3 position) =>
            coedges.OrderBy(c => { c.Nearest(position, out double distance); return distance; }).FirstOrDefault();

        /// <summary>Length from the start of the chain to the point of it nearest to position.</summary>
        private double NearestOnChain(Vector3 position, out double distance)
        {
            double start = 0, best = 0;
            distance = double.MaxValue;
            foreach (Coedge c in _chain)
            {
                double s = c.Nearest(position, out double d);
                if (d < distance) { distance = d; best = start + s; }
                start += c.Length;
            }
            return best;
        }

        private void Remove(int index)
        {
            if (index < 0 || index >= _chain.Count) return;
            _chain.RemoveAt(index);
            _startOffset = Math.Min(_startOffset, Length);
            _endOffset = Math.Min(_endOffset, Length - _startOffset);
        }
    }
}
