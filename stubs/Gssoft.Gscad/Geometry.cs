// Stand-in for the CAD host's .NET API (Gssoft.Gscad.Geometry), written from the library's calls;
// a real plug-in build uses the host's own assemblies instead.
using System;

namespace Gssoft.Gscad.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public Point3d TransformBy(Matrix3d leftSide)
        {
            double[] m = leftSide.Elements;
            return new Point3d(m[0] * X + m[1] * Y + m[2] * Z + m[3],
                m[4] * X + m[5] * Y + m[6] * Z + m[7],
                m[8] * X + m[9] * Y + m[10] * Z + m[11]);
        }
    }

    public struct Scale3d
    {
        internal readonly double X, Y, Z;

        public Scale3d(double factor) : this(factor, factor, factor)
        {
        }

        public Scale3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    /// <summary>
    /// An affine 4×4 matrix, its 16 numbers row by row; points are columns multiplied on the right.
    /// </summary>
    public struct Matrix3d
    {
        private readonly double[] elements;

        public Matrix3d(double[] data)
        {
            elements = (double[])data.Clone();
        }

        public static Matrix3d Identity => new Matrix3d(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 });

        // A default Matrix3d has no numbers and stands for the identity.
        internal double[] Elements => elements ?? Identity.elements;

        public static Matrix3d operator *(Matrix3d left, Matrix3d right)
        {
            double[] a = left.Elements, b = right.Elements, product = new double[16];
            for (int i = 0; i < 16; i++)
            {
                for (int k = 0; k < 4; k++)
                {
                    product[i] += a[i / 4 * 4 + k] * b[k * 4 + i % 4];
                }
            }
            return new Matrix3d(product);
        }

        internal static Matrix3d Displacement(Point3d to)
        {
            return new Matrix3d(new double[] { 1, 0, 0, to.X, 0, 1, 0, to.Y, 0, 0, 1, to.Z, 0, 0, 0, 1 });
        }

        internal static Matrix3d RotationAboutZ(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new Matrix3d(new double[] { c, -s, 0, 0, s, c, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 });
        }

        internal static Matrix3d Scaling(Scale3d scale)
        {
            return new Matrix3d(new double[] { scale.X, 0, 0, 0, 0, scale.Y, 0, 0, 0, 0, scale.Z, 0, 0, 0, 0, 1 });
        }
    }
}
