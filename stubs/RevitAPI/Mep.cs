// Stand-in for Revit: connectors, MEP curves, family instances, systems and pipe segments.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace Autodesk.Revit.DB
{
    public enum ConnectorProfileType { Invalid, Round, Rectangular, Oval }

    public enum PartType { Undefined, Normal, Union, Elbow, Tee, Cross, Transition, Cap, Coupling }

    public class Connector
    {
        public Element Owner { get; internal set; }
        public int Id { get; internal set; }
        public ConnectorProfileType Shape { get; internal set; } = ConnectorProfileType.Round;
        internal XYZ origin, direction = XYZ.BasisZ;
        internal double radius, width, height;
        internal readonly List<Connector> refs = new List<Connector>();

        MEPCurve Curve => Owner as MEPCurve;
        public XYZ Origin => Curve != null ? ((LocationCurve)Curve.Location).Curve.GetEndPoint(Id) : origin;
        /// <summary>BasisZ points out of the element at this connector.</summary>
        public Transform CoordinateSystem
        {
            get
            {
                XYZ z = direction;
                if (Curve != null)
                {
                    var c = ((LocationCurve)Curve.Location).Curve;
                    z = (c.GetEndPoint(Id) - c.GetEndPoint(1 - Id)).Normalize();
                }
                XYZ x = Math.Abs(z.Z) > 0.99 ? XYZ.BasisX : XYZ.BasisZ.CrossProduct(z).Normalize();
                return new Transform { Origin = Origin, BasisZ = z, BasisX = x, BasisY = z.CrossProduct(x) };
            }
        }
        public double Radius
        {
            get => Curve != null ? Curve.Dbl("diameter") / 2 : radius;
            set { Owner.Document.CheckModifiable(); if (Curve != null) Curve.A["diameter"] = Num.F(value * 2); else radius = value; }
        }
        public double Width => Curve != null ? Curve.Dbl("width") : width;
        public double Height => Curve != null ? Curve.Dbl("height") : height;
        public ConnectorSet AllRefs => new ConnectorSet(refs);
        public bool IsConnected => refs.Count > 0;
        public bool IsConnectedTo(Connector other) => refs.Contains(other);
        public void ConnectTo(Connector other)
        {
            Owner.Document.CheckModifiable();
            if (other == this || refs.Contains(other)) throw new InvalidOperationException("The connectors are already connected.");
            refs.Add(other); other.refs.Add(this);
        }
        public void DisconnectFrom(Connector other)
        {
            Owner.Document.CheckModifiable();
            if (!refs.Contains(other)) throw new InvalidOperationException("The connectors are not connected.");
            refs.Remove(other); other.refs.Remove(this);
        }
        internal void Shift(XYZ v) { if (Curve == null) origin = origin + v; }
    }

    public class ConnectorSet : IEnumerable
    {
        readonly List<Connector> items;
        internal ConnectorSet(IEnumerable<Connector> c) { items = c.ToList(); }
        public int Size => items.Count;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class ConnectorManager
    {
        readonly Element owner;
        internal ConnectorManager(Element e) { owner = e; }
        public ConnectorSet Connectors => new ConnectorSet(owner.Connectors);
        public ConnectorSet UnusedConnectors => new ConnectorSet(owner.Connectors.Where(c => !c.IsConnected));
    }

    public class MEPModel
    {
        internal FamilyInstance owner;
        public ConnectorManager ConnectorManager => new ConnectorManager(owner);
    }

    public class FamilyInstance : Element
    {
        public MEPModel MEPModel => Connectors.Count == 0 ? null : A.ContainsKey("partType") ? new MechanicalFitting { owner = this } : new MEPModel { owner = this };
        public bool CanFlipWorkPlane => A.TryGetValue("canFlip", out var f) && f == "true";
        public bool IsWorkPlaneFlipped
        {
            get => A.TryGetValue("flipped", out var f) && f == "true";
            set
            {
                Document.CheckModifiable();
                if (!CanFlipWorkPlane) throw new InvalidOperationException("The work plane of this instance cannot be flipped.");
                A["flipped"] = value ? "true" : "false";
            }
        }
    }

    public abstract class MEPCurve : Element
    {
        public ConnectorManager ConnectorManager => new ConnectorManager(this);
        public double Diameter => Dbl("diameter");
        public MEPSystem MEPSystem => A.TryGetValue("system", out var s) ? Document.GetElement(new ElementId(int.Parse(s))) as MEPSystem : null;
        /// <summary>A new reference level keeps the offset, so the curve moves with the level.</summary>
        public Level ReferenceLevel
        {
            get => Document.GetElement(LevelId) as Level;
            set { Document.CheckModifiable(); double offset = LevelOffset; A["level"] = value.Id.ToString(); LevelOffset = offset; }
        }
        /// <summary>Offset from the reference level: the height of the curve's middle above the
        /// level's elevation, whether the curve was created, moved or dragged by a connection.</summary>
        public double LevelOffset
        {
            get
            {
                Curve c = ((LocationCurve)Location).Curve;
                return (c.GetEndPoint(0).Z + c.GetEndPoint(1).Z) / 2 - ((Document.GetElement(LevelId) as Level)?.Elevation ?? 0);
            }
            set { Document.CheckModifiable(); Translate(new XYZ(0, 0, value - LevelOffset)); }
        }

        internal override void Loaded()
        {
            if (Connectors.Count == 0)
                for (int i = 0; i < 2; i++) Connectors.Add(new Connector { Owner = this, Id = i, Shape = A.ContainsKey("width") ? ConnectorProfileType.Rectangular : ConnectorProfileType.Round });
            AddParameter("Length", StorageType.Double, null, BuiltInParameter.CURVE_ELEM_LENGTH, get: () => ((LocationCurve)Location).Curve.Length);
            AddParameter("Reference Level", StorageType.ElementId, null, BuiltInParameter.RBS_START_LEVEL_PARAM, get: () => LevelId, set: v => ReferenceLevel = (Level)Document.GetElement((ElementId)v));
            AddParameter("Offset", StorageType.Double, null, BuiltInParameter.RBS_OFFSET_PARAM, get: () => LevelOffset, set: v => LevelOffset = (double)v);
            foreach (var (name, key, bip) in SizeParameters)
                if (A.ContainsKey(key)) AddParameter(name, StorageType.Double, null, bip, get: () => Dbl(key), set: v => A[key] = Num.F((double)v));
        }
        internal virtual (string, string, BuiltInParameter)[] SizeParameters => new (string, string, BuiltInParameter)[0];

        internal static T Create<T>(Document doc, string category, ElementId typeId, ElementId levelId, XYZ p1, XYZ p2) where T : MEPCurve, new()
        {
            doc.CheckModifiable();
            var e = new T();
            e.A["category"] = category;
            e.A["type"] = typeId.ToString();
            e.A["level"] = levelId.ToString();
            e.A["name"] = doc.GetElement(typeId)?.Name ?? category;
            var lc = new LocationCurve { owner = e };
            lc.SetQuiet(Line.CreateBound(p1, p2));
            e.Location = lc;
            return e;
        }
        /// <summary>Creates a run between two connectors, sized by the first, and joins both ends.</summary>
        internal static T Between<T>(Document doc, string category, ElementId typeId, ElementId levelId, Connector c1, Connector c2) where T : MEPCurve, new()
        {
            var e = Create<T>(doc, category, typeId, levelId, c1.Origin, c2.Origin);
            if (c1.Shape == ConnectorProfileType.Round) e.A["diameter"] = Num.F(c1.Radius * 2);
            else { e.A["width"] = Num.F(c1.Width); e.A["height"] = Num.F(c1.Height); }
            if ((c1.Owner as MEPCurve)?.A.TryGetValue("system", out var s) == true) e.A["system"] = s;
            doc.Add(e);
            e.Connectors[0].ConnectTo(c1);
            e.Connectors[1].ConnectTo(c2);
            return e;
        }
    }

    public class MEPCurveType : ElementType { }

    public class MEPSize
    {
        public double NominalDiameter { get; internal set; }
    }

    public class Segment : Element
    {
        public ICollection<MEPSize> GetSizes() => Num.Ps(A["sizes"]).Select(d => new MEPSize { NominalDiameter = d }).ToList();
    }

    public class MEPSection
    {
        internal List<ElementId> ids;
        public IList<ElementId> GetElementIds() => ids.ToList();
    }

    public class MEPSystem : Element
    {
        internal List<List<int>> Sections = new List<List<int>>();
        public int SectionsCount => Sections.Count;
        public MEPSection GetSectionByIndex(int i) => new MEPSection { ids = Sections[i].Select(x => new ElementId(x)).ToList() };
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class PipeType : MEPCurveType { }
    public class PipingSystem : MEPSystem { }

    public class Pipe : MEPCurve
    {
        public Segment PipeSegment => A.TryGetValue("segment", out var s) ? Document.GetElement(new ElementId(int.Parse(s))) as Segment : null;
        internal override (string, string, BuiltInParameter)[] SizeParameters => new[] { ("Diameter", "diameter", BuiltInParameter.RBS_PIPE_DIAMETER_PARAM) };
        public static Pipe Create(Document doc, ElementId pipeTypeId, ElementId levelId, Connector startConnector, Connector endConnector)
        {
            var p = Between<Pipe>(doc, "Pipes", pipeTypeId, levelId, startConnector, endConnector);
            if ((startConnector.Owner as Pipe)?.A.TryGetValue("segment", out var s) == true) p.A["segment"] = s;
            return p;
        }
    }

    public static class PlumbingUtils
    {
        /// <summary>Splits the pipe at the point: the original keeps the part towards end 1 and
        /// the new pipe, from end 0 to the point, is returned with end 0's connections.</summary>
        public static ElementId BreakCurve(Document doc, ElementId pipeId, XYZ point)
        {
            // This stub splits at any point, even one off the pipe's line, whereas Revit throws
            // when the point does not lie on the curve.
            doc.CheckModifiable();
            var pipe = (MEPCurve)doc.GetElement(pipeId);
            var lc = (LocationCurve)pipe.Location;
            XYZ e0 = lc.Curve.GetEndPoint(0), e1 = lc.Curve.GetEndPoint(1);
            var copy = (MEPCurve)doc.Copy(pipe);
            ((LocationCurve)copy.Location).SetQuiet(Line.CreateBound(e0, point));
            lc.SetQuiet(Line.CreateBound(point, e1));
            foreach (var r in pipe.Connectors[0].refs.ToList())
            {
                pipe.Connectors[0].DisconnectFrom(r);
                copy.Connectors[0].ConnectTo(r);
            }
            return copy.Id;
        }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class MechanicalFitting : MEPModel
    {
        public PartType PartType => (PartType)Enum.Parse(typeof(PartType), owner.A["partType"]);
    }

    public class Duct : MEPCurve
    {
        internal override (string, string, BuiltInParameter)[] SizeParameters => new[] {
            ("Diameter", "diameter", BuiltInParameter.RBS_CURVE_DIAMETER_PARAM),
            ("Width", "width", BuiltInParameter.RBS_CURVE_WIDTH_PARAM),
            ("Height", "height", BuiltInParameter.RBS_CURVE_HEIGHT_PARAM) };
        public static Duct Create(Document doc, ElementId ductTypeId, ElementId levelId, Connector startConnector, Connector endConnector) =>
            Between<Duct>(doc, "Ducts", ductTypeId, levelId, startConnector, endConnector);
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    public class CableTray : MEPCurve
    {
        internal override (string, string, BuiltInParameter)[] SizeParameters => new[] {
            ("Width", "width", BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM),
            ("Height", "height", BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM) };
        public static CableTray Create(Document document, ElementId cableTrayType, XYZ startPoint, XYZ endPoint, ElementId levelId)
        {
            var t = Create<CableTray>(document, "Cable Trays", cableTrayType, levelId, startPoint, endPoint);
            // Width and height start at zero in this stub, whereas Revit gives a new cable tray
            // its size from its type.
            t.A["width"] = Num.F(0); t.A["height"] = Num.F(0);
            document.Add(t);
            return t;
        }
    }

    public class Conduit : MEPCurve
    {
        internal override (string, string, BuiltInParameter)[] SizeParameters => new[] { ("Diameter", "diameter", BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM) };
        public static Conduit Create(Document document, ElementId conduitType, XYZ startPoint, XYZ endPoint, ElementId levelId)
        {
            var c = Create<Conduit>(document, "Conduits", conduitType, levelId, startPoint, endPoint);
            c.A["diameter"] = Num.F(0);
            document.Add(c);
            return c;
        }
    }
    public class CableTrayType : MEPCurveType { }
    public class ConduitType : MEPCurveType { }
}
