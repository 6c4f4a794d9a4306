using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio.Stations;

namespace ValleTia.ElementToolControls
{
    /// <summary>
    /// A value the user edits in a property grid as a list of numbers in display units (mm, deg);
    /// the tools read it back in SI units.
    /// </summary>
    [TypeConverter(typeof(DisplayValuesConverter))]
    public abstract class DisplayValuesWrapper
    {
        internal abstract double[] DisplayValues { get; set; }

        public string ToString(CultureInfo culture)
        {
            return string.Join(culture.TextInfo.ListSeparator + " ", DisplayValues.Select(v => Math.Round(v, 4).ToString(culture)));
        }

        public override string ToString() => ToString(CultureInfo.CurrentCulture);
    }

    /// <summary>Shows a wrapper as its numbers; text the user enters goes into the row's wrapper.</summary>
    public class DisplayValuesConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            DisplayValuesWrapper wrapper = value as DisplayValuesWrapper;
            if (destinationType == typeof(string) && wrapper != null)
            {
                return wrapper.ToString(culture ?? CultureInfo.CurrentCulture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            DisplayValuesWrapper wrapper = context?.PropertyDescriptor?.GetValue(context.Instance) as DisplayValuesWrapper;
            if (text == null || wrapper == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            culture = culture ?? CultureInfo.CurrentCulture;
            string[] parts = text.Split(new[] { culture.TextInfo.ListSeparator }, StringSplitOptions.None);
            if (parts.Length != wrapper.DisplayValues.Length)
            {
                throw new FormatException(string.Format("Enter {0} values separated by '{1}'.", wrapper.DisplayValues.Length, culture.TextInfo.ListSeparator));
            }
            wrapper.DisplayValues = parts.Select(p => double.Parse(p.Trim(), NumberStyles.Float, culture)).ToArray();
            return wrapper;
        }
    }

    /// <summary>A position (m), shown in mm.</summary>
    public class PositionWrapper : DisplayValuesWrapper
    {
        public PositionWrapper(Vector3 position) { Position = position; }

        public Vector3 Position { get; set; }

        internal override double[] DisplayValues
        {
            get { return new[] { Position.x * 1000, Position.y * 1000, Position.z * 1000 }; }
            set { Position = new Vector3(value[0], value[1], value[2]) / 1000; }
        }
    }

    /// <summary>An orientation (Z, Y, X Euler angles, rad), shown in degrees and edited in a drop-down.</summary>
    [Editor(typeof(OrientationEditor), typeof(UITypeEditor))]
    public class OrientationWrapper : DisplayValuesWrapper
    {
        public OrientationWrapper(Vector3 orientation) { Orientation = orientation; }

        public Vector3 Orientation { get; set; }

        internal override double[] DisplayValues
        {
            get { Vector3 d = Orientation * (180 / Math.PI); return new[] { d.x, d.y, d.z }; }
            set { Orientation = new Vector3(value[0], value[1], value[2]) * (Math.PI / 180); }
        }
    }

    /// <summary>Moments of inertia (kgm²) about the axes of moment.</summary>
    public class InertiaWrapper : DisplayValuesWrapper
    {
        public InertiaWrapper(Vector3 inertia) { Inertia = inertia; }

        public Vector3 Inertia { get; set; }

        internal override double[] DisplayValues
        {
            get { return new[] { Inertia.x, Inertia.y, Inertia.z }; }
            set { Inertia = new Vector3(value[0], value[1], value[2]); }
        }
    }

    /// <summary>The six robot axes of a joint target (rad), shown in degrees.</summary>
    public class RobotAxesWrapper : DisplayValuesWrapper
    {
        public RobotAxesWrapper(RobotAxisValues values) { Values = values; }

        public RobotAxisValues Values { get; set; }

        internal override double[] DisplayValues
        {
            get { return Values.GetAxisValues().Select(a => a * 180 / Math.PI).ToArray(); }
            set
            {
                RobotAxisValues values = new RobotAxisValues();
                RobotAxisValues.SetAxisValues(ref values, value.Select(d => d * Math.PI / 180).ToArray());
                Values = values;
            }
        }
    }

    /// <summary>The six external axes a to f of a target, shown as stored.</summary>
    public class ExternalAxesWrapper : DisplayValuesWrapper
    {
        public ExternalAxesWrapper(ExternalAxisValues values) { Values = values; }

        public ExternalAxisValues Values { get; set; }

        internal override double[] DisplayValues
        {
            get { ExternalAxisValues v = Values; return new[] { v.Eax_a, v.Eax_b, v.Eax_c, v.Eax_d, v.Eax_e, v.Eax_f }; }
            set { Values = new ExternalAxisValues { Eax_a = value[0], Eax_b = value[1], Eax_c = value[2], Eax_d = value[3], Eax_e = value[4], Eax_f = value[5] }; }
        }
    }

    /// <summary>
    /// The frame that a position and an orientation wrapper give, shown read-only as its three
    /// rows (rotation, and translation in mm).
    /// </summary>
    public class MatrixWrapper
    {
        private readonly PositionWrapper _position;
        private readonly OrientationWrapper _orientation;

        public MatrixWrapper(PositionWrapper position, OrientationWrapper orientation)
        {
            _position = position;
            _orientation = orientation;
        }

        public Matrix4 Matrix => new Matrix4(_position.Position, _orientation.Orientation);

        public override string ToString()
        {
            Matrix4 m = Matrix;
            Func<double, double, double, double, string> row = (a, b, c, t) =>
                string.Format(CultureInfo.CurrentCulture, "{0:0.###} {1:0.###} {2:0.###} {3:0.###}", a, b, c, t * 1000);
            return string.Join("; ", row(m.x.x, m.y.x, m.z.x, m.t.x), row(m.x.y, m.y.y, m.z.y, m.t.y), row(m.x.z, m.y.z, m.z.z, m.t.z));
        }
    }
}
