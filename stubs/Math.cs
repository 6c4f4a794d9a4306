// Stand-in for the host SDK's math library: vectors, 4x4 frames (columns x, y, z, t) and
// quaternions, computed for real. Only the members the plug-in calls.
using System;

namespace ABB.Robotics.Math
{
    public partial struct Vector3
    {
        public double x, y, z;

        public Vector3(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(Vector4 v) { x = v.x; y = v.y; z = v.z; }

        public static Vector3 XVector => new Vector3(1, 0, 0);
        public static Vector3 YVector => new Vector3(0, 1, 0);
        public static Vector3 ZVector => new Vector3(0, 0, 1);

        public double Length() => System.Math.Sqrt(x * x + y * y + z * z);
        public double Dot(Vector3 o) => x * o.x + y * o.y + z * o.z;
        public Vector3 Cross(Vector3 o) => new Vector3(y * o.z - z * o.y, z * o.x - x * o.z, x * o.y - y * o.x);
        public double Distance(Vector3 o) => (this - o).Length();
        public void Normalize() { double l = Length(); if (l > 0) { x /= l; y /= l; z /= l; } }
        public Vector3 Normalized() { Vector3 v = this; v.Normalize(); return v; }
        /// <summary>Angle to another vector, radians.</summary>
        public double Angle(Vector3 o)
        {
            double l = Length() * o.Length();
            return l == 0 ? 0 : System.Math.Acos(System.Math.Max(-1, System.Math.Min(1, Dot(o) / l)));
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, double s) => new Vector3(a.x * s, a.y * s, a.z * s);
        public static Vector3 operator /(Vector3 a, double s) => new Vector3(a.x / s, a.y / s, a.z / s);

        public override string ToString() => string.Format("[{0},{1},{2}]", x, y, z);
    }

    public partial struct Vector4
    {
        public double x, y, z, w;

        public Vector4(double x, double y, double z, double w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public Vector4(Vector3 v, double w) : this(v.x, v.y, v.z, w) { }

        public void Normalize() { double l = System.Math.Sqrt(x * x + y * y + z * z); if (l > 0) { x /= l; y /= l; z /= l; } }
        public override string ToString() => string.Format("[{0},{1},{2},{3}]", x, y, z, w);
    }

    public partial struct Quaternion
    {
        /// <summary>q1 is the scalar part, q2..q4 the vector part.</summary>
        public double q1, q2, q3, q4;

        public Quaternion(double q1, double q2, double q3, double q4) { this.q1 = q1; this.q2 = q2; this.q3 = q3; this.q4 = q4; }

        public double Dot(Quaternion o) => q1 * o.q1 + q2 * o.q2 + q3 * o.q3 + q4 * o.q4;

        public void Normalize()
        {
            double l = System.Math.Sqrt(Dot(this));
            if (l > 0) { q1 /= l; q2 /= l; q3 /= l; q4 /= l; }
        }

        /// <summary>Spherical linear interpolation towards q, t in [0, 1], along the shorter arc.</summary>
        public Quaternion Interpolate(Quaternion q, double t)
        {
            double d = Dot(q);
            if (d < 0) { q = new Quaternion(-q.q1, -q.q2, -q.q3, -q.q4); d = -d; }
            double a = 1 - t, b = t;
            if (d < 0.9999999)
            {
                double th = System.Math.Acos(d), s = System.Math.Sin(th);
                a = System.Math.Sin((1 - t) * th) / s;
                b = System.Math.Sin(t * th) / s;
            }
            Quaternion r = new Quaternion(a * q1 + b * q.q1, a * q2 + b * q.q2, a * q3 + b * q.q3, a * q4 + b * q.q4);
            r.Normalize();
            return r;
        }

        public override string ToString() => string.Format("[{0},{1},{2},{3}]", q1, q2, q3, q4);
    }

    public partial struct Matrix4
    {
        /// <summary>Columns: the x, y and z axes and the translation t.</summary>
        public Vector4 x, y, z, t;

        public Matrix4(Vector4 x, Vector4 y, Vector4 z, Vector4 t) { this.x = x; this.y = y; this.z = z; this.t = t; }

        /// <summary>A frame at pos with Z, Y, X Euler angles (radians).</summary>
        public Matrix4(Vector3 pos, Vector3 eulerZYX) : this()
        {
            EulerZYX = eulerZYX;
            Translation = pos;
        }

        public static Matrix4 Identity =>
            new Matrix4(new Vector4(1, 0, 0, 0), new Vector4(0, 1, 0, 0), new Vector4(0, 0, 1, 0), new Vector4(0, 0, 0, 1));

        double Get(int r, int c)
        {
            Vector4 col = c == 0 ? x : c == 1 ? y : c == 2 ? z : t;
            return r == 0 ? col.x : r == 1 ? col.y : r == 2 ? col.z : col.w;
        }

        static Matrix4 FromRows(Func<int, int, double> f) =>
            new Matrix4(new Vector4(f(0, 0), f(1, 0), f(2, 0), f(3, 0)), new Vector4(f(0, 1), f(1, 1), f(2, 1), f(3, 1)),
                        new Vector4(f(0, 2), f(1, 2), f(2, 2), f(3, 2)), new Vector4(f(0, 3), f(1, 3), f(2, 3), f(3, 3)));

        public Vector3 Translation
        {
            get { return new Vector3(t.x, t.y, t.z); }
            set { t = new Vector4(value, 1.0); }
        }

        public Vector3 GetAxisVector(Axis axis) => new Vector3(axis == Axis.X ? x : axis == Axis.Y ? y : z);

        /// <summary>Z, Y, X Euler angles (radians): R = Rz(z) * Ry(y) * Rx(x).</summary>
        public Vector3 EulerZYX
        {
            get
            {
                double cy = System.Math.Sqrt(x.x * x.x + x.y * x.y);
                double ry = System.Math.Atan2(-x.z, cy);
                double rz, rx;
                if (cy > 1e-12)
                {
                    rz = System.Math.Atan2(x.y, x.x);
                    rx = System.Math.Atan2(y.z, z.z);
                }
                else
                {
                    rz = System.Math.Atan2(-y.x, y.y);
                    rx = 0;
                }
                return new Vector3(rx, ry, rz);
            }
            set
            {
                double cx = System.Math.Cos(value.x), sx = System.Math.Sin(value.x);
                double cy = System.Math.Cos(value.y), sy = System.Math.Sin(value.y);
                double cz = System.Math.Cos(value.z), sz = System.Math.Sin(value.z);
                x = new Vector4(cz * cy, sz * cy, -sy, 0);
                y = new Vector4(cz * sy * sx - sz * cx, sz * sy * sx + cz * cx, cy * sx, 0);
                z = new Vector4(cz * sy * cx + sz * sx, sz * sy * cx - cz * sx, cy * cx, 0);
                if (t.w == 0) t.w = 1;
            }
        }

        public Quaternion Quaternion
        {
            get
            {
                double m00 = x.x, m11 = y.y, m22 = z.z, tr = m00 + m11 + m22;
                Quaternion q;
                if (tr > 0)
                {
                    double s = System.Math.Sqrt(tr + 1.0) * 2;
                    q = new Quaternion(0.25 * s, (y.z - z.y) / s, (z.x - x.z) / s, (x.y - y.x) / s);
                }
                else if (m00 > m11 && m00 > m22)
                {
                    double s = System.Math.Sqrt(1.0 + m00 - m11 - m22) * 2;
                    q = new Quaternion((y.z - z.y) / s, 0.25 * s, (y.x + x.y) / s, (z.x + x.z) / s);
                }
                else if (m11 > m22)
                {
                    double s = System.Math.Sqrt(1.0 + m11 - m00 - m22) * 2;
                    q = new Quaternion((z.x - x.z) / s, (y.x + x.y) / s, 0.25 * s, (z.y + y.z) / s);
                }
                else
                {
                    double s = System.Math.Sqrt(1.0 + m22 - m00 - m11) * 2;
                    q = new Quaternion((x.y - y.x) / s, (z.x + x.z) / s, (z.y + y.z) / s, 0.25 * s);
                }
                if (q.q1 < 0) q = new Quaternion(-q.q1, -q.q2, -q.q3, -q.q4);
                q.Normalize();
                return q;
            }
            set
            {
                Quaternion q = value; q.Normalize();
                double w = q.q1, a = q.q2, b = q.q3, c = q.q4;
                x = new Vector4(1 - 2 * (b * b + c * c), 2 * (a * b + c * w), 2 * (a * c - b * w), 0);
                y = new Vector4(2 * (a * b - c * w), 1 - 2 * (a * a + c * c), 2 * (b * c + a * w), 0);
                z = new Vector4(2 * (a * c + b * w), 2 * (b * c - a * w), 1 - 2 * (a * a + b * b), 0);
                if (t.w == 0) t.w = 1;
            }
        }

        public static Matrix4 operator *(Matrix4 a, Matrix4 b) =>
            FromRows((r, c) => a.Get(r, 0) * b.Get(0, c) + a.Get(r, 1) * b.Get(1, c) + a.Get(r, 2) * b.Get(2, c) + a.Get(r, 3) * b.Get(3, c));

        public Vector3 MultiplyPoint(Vector3 p) =>
            new Vector3(x.x * p.x + y.x * p.y + z.x * p.z + t.x, x.y * p.x + y.y * p.y + z.y * p.z + t.y, x.z * p.x + y.z * p.y + z.z * p.z + t.z);

        public Vector3 MultiplyVector(Vector3 v) =>
            new Vector3(x.x * v.x + y.x * v.y + z.x * v.z, x.y * v.x + y.y * v.y + z.y * v.z, x.z * v.x + y.z * v.y + z.z * v.z);

        /// <summary>Inverse of a rigid frame (rotation and translation), in place.</summary>
        public void InvertRigid()
        {
            Matrix4 m = this;
            Matrix4 r = FromRows((i, j) => i < 3 && j < 3 ? m.Get(j, i) : (i == 3 && j == 3 ? 1 : 0));
            Vector3 tr = r.MultiplyVector(m.Translation);
            r.t = new Vector4(-tr.x, -tr.y, -tr.z, 1);
            this = r;
        }

        public Matrix4 Inverse()
        {
            Matrix4 m = this;
            m.InvertRigid();
            return m;
        }

        /// <summary>Rotates the frame by angle (radians) about the axis through point, in world terms.</summary>
        public void Rotate(Vector3 point, Vector3 axis, double angle)
        {
            Vector3 a = axis.Normalized();
            double h = System.Math.Sin(angle / 2);
            Matrix4 rot = Identity;
            rot.Quaternion = new Quaternion(System.Math.Cos(angle / 2), a.x * h, a.y * h, a.z * h);
            Matrix4 toPoint = Identity; toPoint.Translation = point;
            Matrix4 fromPoint = Identity; fromPoint.Translation = -point;
            this = toPoint * rot * fromPoint * this;
        }

        /// <summary>Moves the frame by a world vector.</summary>
        public void Translate(Vector3 v) => Translation = Translation + v;

        /// <summary>Moves the frame along its own axes.</summary>
        public void TranslateLocal(Vector3 v) => Translation = MultiplyPoint(v);
        public void TranslateLocal(double dx, double dy, double dz) => TranslateLocal(new Vector3(dx, dy, dz));

        public override string ToString() => Translation + " " + EulerZYX;
    }

    public enum Axis { X, Y, Z, None }
}
