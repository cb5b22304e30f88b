// Stand-in for Revit: points, vectors, transforms, curves, boxes and picked references.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>A point or vector in feet. == is reference equality, as in Revit.</summary>
    public class XYZ
    {
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public XYZ() { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public static XYZ Zero => new XYZ();
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);
        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator -(XYZ a) => a.Negate();
        public static XYZ operator *(XYZ a, double d) => a.Multiply(d);
        public static XYZ operator *(double d, XYZ a) => a.Multiply(d);
        public static XYZ operator /(XYZ a, double d) => a.Divide(d);
        public XYZ Multiply(double d) => new XYZ(X * d, Y * d, Z * d);
        public XYZ Divide(double d) => new XYZ(X / d, Y / d, Z / d);
        public XYZ Negate() => new XYZ(-X, -Y, -Z);
        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);
        public double DistanceTo(XYZ o) => (this - o).GetLength();
        public double DotProduct(XYZ o) => X * o.X + Y * o.Y + Z * o.Z;
        public XYZ CrossProduct(XYZ o) => new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);
        public XYZ Normalize() { double l = GetLength(); return l == 0 ? new XYZ() : Divide(l); }
        public bool IsAlmostEqualTo(XYZ o) => DistanceTo(o) < 1e-9 * Math.Max(1, GetLength()) + 1e-6;
        public bool IsAlmostEqualTo(XYZ o, double tolerance) => DistanceTo(o) <= tolerance;
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.######}, {1:0.######}, {2:0.######})", X, Y, Z);
    }

    public class Transform
    {
        public XYZ Origin { get; set; } = new XYZ();
        public XYZ BasisX { get; set; } = XYZ.BasisX;
        public XYZ BasisY { get; set; } = XYZ.BasisY;
        public XYZ BasisZ { get; set; } = XYZ.BasisZ;
        public static Transform Identity => new Transform();
        public static Transform CreateTranslation(XYZ v) => new Transform { Origin = v };
        /// <summary>Rotation by angle (radians) about an axis through the point.</summary>
        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ point)
        {
            XYZ a = axis.Normalize();
            Func<XYZ, XYZ> rot = v => v * Math.Cos(angle) + a.CrossProduct(v) * Math.Sin(angle) + a * (a.DotProduct(v) * (1 - Math.Cos(angle)));
            var t = new Transform { BasisX = rot(XYZ.BasisX), BasisY = rot(XYZ.BasisY), BasisZ = rot(XYZ.BasisZ) };
            t.Origin = point - t.OfVector(point);
            return t;
        }
        public XYZ OfVector(XYZ v) => BasisX * v.X + BasisY * v.Y + BasisZ * v.Z;
        public XYZ OfPoint(XYZ p) => Origin + OfVector(p);
        public Transform Multiply(Transform right) => new Transform
        {
            Origin = OfPoint(right.Origin),
            BasisX = OfVector(right.BasisX),
            BasisY = OfVector(right.BasisY),
            BasisZ = OfVector(right.BasisZ)
        };
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; } = new XYZ();
        public XYZ Max { get; set; } = new XYZ();
        public Transform Transform { get; set; } = Transform.Identity;
    }

    public class Outline
    {
        public XYZ MinimumPoint { get; set; }
        public XYZ MaximumPoint { get; set; }
        public Outline(XYZ min, XYZ max) { MinimumPoint = min; MaximumPoint = max; }
        public bool Intersects(Outline o, double tolerance) =>
            MinimumPoint.X <= o.MaximumPoint.X + tolerance && o.MinimumPoint.X <= MaximumPoint.X + tolerance &&
            MinimumPoint.Y <= o.MaximumPoint.Y + tolerance && o.MinimumPoint.Y <= MaximumPoint.Y + tolerance &&
            MinimumPoint.Z <= o.MaximumPoint.Z + tolerance && o.MinimumPoint.Z <= MaximumPoint.Z + tolerance;
    }

    public abstract class GeometryObject { }

    public abstract class Curve : GeometryObject
    {
        public abstract XYZ GetEndPoint(int index);
        public abstract double Length { get; }
        public abstract Curve CreateTransformed(Transform t);
    }

    public class Line : Curve
    {
        readonly XYZ p0, p1;
        Line(XYZ a, XYZ b) { p0 = a; p1 = b; }
        /// <summary>
        /// Unlike Revit, which throws when the two points are closer than its short-curve
        /// tolerance, this stub makes a line from any two points, even the same point twice.
        /// </summary>
        public static Line CreateBound(XYZ a, XYZ b) => new Line(a, b);
        /// <summary>
        /// Any index other than 0 gives the end point in this stub, whereas Revit throws for an
        /// index other than 0 or 1.
        /// </summary>
        public override XYZ GetEndPoint(int index) => index == 0 ? p0 : p1;
        public override double Length => p0.DistanceTo(p1);
        public override Curve CreateTransformed(Transform t) => new Line(t.OfPoint(p0), t.OfPoint(p1));
    }

    public class Edge : GeometryObject
    {
        readonly Curve curve;
        public Edge(Curve c) { curve = c; }
        public Curve AsCurve() => curve;
        public double ApproximateLength => curve.Length;
    }

    public abstract class Face : GeometryObject { }

    public class PlanarFace : Face
    {
        public XYZ Origin { get; }
        public XYZ FaceNormal { get; }
        public PlanarFace(XYZ origin, XYZ normal) { Origin = origin; FaceNormal = normal.Normalize(); }
    }

    public enum ElementReferenceType { REFERENCE_TYPE_NONE, REFERENCE_TYPE_LINEAR, REFERENCE_TYPE_SURFACE }

    /// <summary>A picked element, or a face or edge of it, or an element of a linked model.</summary>
    public class Reference
    {
        public ElementId ElementId { get; set; }
        public ElementId LinkedElementId { get; set; } = ElementId.InvalidElementId;
        public XYZ GlobalPoint { get; set; }
        public ElementReferenceType ElementReferenceType { get; set; }
        /// <summary>Index of the face or edge in the element's geometry.</summary>
        public int GeometryIndex { get; set; } = -1;
        public Reference() { }
        public Reference(Element e) { ElementId = e.Id; }
    }

    internal static class Num
    {
        public static string F(double d) => d.ToString("R", CultureInfo.InvariantCulture);
        public static double P(string s) => double.Parse(s, CultureInfo.InvariantCulture);
        public static double[] Ps(string s) => s.Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(P).ToArray();
        public static string Xyz(params XYZ[] ps) => string.Join(" ", ps.SelectMany(p => new[] { p.X, p.Y, p.Z }).Select(F));
        public static XYZ[] Pts(string s) { var d = Ps(s); return Enumerable.Range(0, d.Length / 3).Select(i => new XYZ(d[3 * i], d[3 * i + 1], d[3 * i + 2])).ToArray(); }
        public static string Tr(Transform t) => Xyz(t.Origin, t.BasisX, t.BasisY, t.BasisZ);
        public static Transform Tr(string s)
        {
            if (string.IsNullOrEmpty(s)) return Transform.Identity;
            var p = Pts(s);
            return p.Length == 1 ? Transform.CreateTranslation(p[0]) : new Transform { Origin = p[0], BasisX = p[1], BasisY = p[2], BasisZ = p[3] };
        }
    }
}

namespace Autodesk.Revit.DB
{
    public class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
    }

    /// <summary>Options for reading an element's geometry.</summary>
    public class Options { }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural, Beam, Brace, Column, Footing }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : Element { }
}
