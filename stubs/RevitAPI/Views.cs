// Stand-in for Revit: views, 3D views with section box and orientation, and schedules.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Imitates Revit views, 3D view orientation and section box, and schedule tables, keeping each
    /// value as a text entry read back on demand; schedule rows are computed from the elements the
    /// view shows.
    /// </summary>
    public enum ViewType { Undefined, FloorPlan, CeilingPlan, Elevation, Section, ThreeD, Schedule, DrawingSheet, Legend }
    public enum ViewFamily { Invalid, FloorPlan, CeilingPlan, Section, ThreeDimensional, Schedule }
    public enum SectionType { None, Header, Body, Summary, Footer }

    public class View : Element
    {
        public virtual ViewType ViewType => A.TryGetValue("viewType", out var t) ? (ViewType)Enum.Parse(typeof(ViewType), t) : ViewType.Undefined;
        public bool IsTemplate => A.TryGetValue("template", out var t) && t == "true";
        /// <summary>The elements the view shows; all model elements when the file names none.</summary>
        internal IEnumerable<Element> Shown => A.TryGetValue("elements", out var ids)
            ? Num.Ps(ids).Select(i => Document.GetElement(new ElementId((int)i))).Where(e => e != null)
            : Document.Elements.Where(e => !(e is ElementType) && !(e is View) && e.Category != null);
    }

    public class ViewPlan : View
    {
        public override ViewType ViewType => A.ContainsKey("viewType") ? base.ViewType : ViewType.FloorPlan;
    }

    public class ViewSection : View
    {
        public override ViewType ViewType => ViewType.Section;
    }

    public class ViewFamilyType : ElementType
    {
        public ViewFamily ViewFamily => (ViewFamily)Enum.Parse(typeof(ViewFamily), A["viewFamily"]);
    }

    public class ViewOrientation3D
    {
        public XYZ EyePosition { get; }
        public XYZ UpDirection { get; }
        public XYZ ForwardDirection { get; }
        public ViewOrientation3D(XYZ eyePosition, XYZ upDirection, XYZ forwardDirection) { EyePosition = eyePosition; UpDirection = upDirection; ForwardDirection = forwardDirection; }
    }

    public class View3D : View
    {
        public override ViewType ViewType => ViewType.ThreeD;
        public bool IsSectionBoxActive => A.ContainsKey("sectionBox");
        public BoundingBoxXYZ GetSectionBox()
        {
            if (!IsSectionBoxActive) return new BoundingBoxXYZ();
            var p = Num.Pts(A["sectionBox"]);
            return new BoundingBoxXYZ { Min = p[0], Max = p[1], Transform = Num.Tr(A.TryGetValue("sectionBoxTransform", out var t) ? t : null) };
        }
        public void SetSectionBox(BoundingBoxXYZ box)
        {
            Document.CheckModifiable();
            A["sectionBox"] = Num.Xyz(box.Min, box.Max);
            A["sectionBoxTransform"] = Num.Tr(box.Transform);
        }
        public ViewOrientation3D GetOrientation()
        {
            if (!A.ContainsKey("eye")) return new ViewOrientation3D(new XYZ(-1, -1, 1) * 100, new XYZ(1, 1, 2).Normalize(), new XYZ(1, 1, -1).Normalize());
            return new ViewOrientation3D(Num.Pts(A["eye"])[0], Num.Pts(A["up"])[0], Num.Pts(A["forward"])[0]);
        }
        public void SetOrientation(ViewOrientation3D o)
        {
            Document.CheckModifiable();
            if (Math.Abs(o.UpDirection.DotProduct(o.ForwardDirection)) > 1e-6) throw new ArgumentException("The up direction must be perpendicular to the forward direction.");
            A["eye"] = Num.Xyz(o.EyePosition); A["up"] = Num.Xyz(o.UpDirection); A["forward"] = Num.Xyz(o.ForwardDirection);
        }
        public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId)
        {
            document.CheckModifiable();
            if (!(document.GetElement(viewFamilyTypeId) is ViewFamilyType vft) || vft.ViewFamily != ViewFamily.ThreeDimensional)
                throw new ArgumentException("The view family type is not a 3D view type.");
            var v = new View3D();
            v.A["name"] = "{3D} " + (document.Elements.OfType<View3D>().Count() + 1);
            v.A["type"] = viewFamilyTypeId.ToString();
            document.Add(v);
            return v;
        }
    }

    /// <summary>A schedule: a heading row, then one row for each element of the view, each
    /// column showing one parameter (the instance's, else its type's).</summary>
    public class ViewSchedule : View
    {
        public override ViewType ViewType => ViewType.Schedule;
        internal List<(string heading, int param)> Columns = new List<(string, int)>();
        public TableData GetTableData() => new TableData(this);
        /// <summary>
        /// The section argument is ignored in this stub, unlike Revit, where the cell is read from
        /// the named table section.
        /// </summary>
        public string GetCellText(SectionType section, int row, int column) => new TableSectionData(this).GetCellText(row, column);

        internal string Cell(int row, int col)
        {
            if (row == 0) return Columns[col].heading;
            var e = Shown.ElementAt(row - 1);
            int pid = Columns[col].param;
            Func<Element, Parameter> find = x => x == null ? null : pid < 0 ? x.get_Parameter((BuiltInParameter)pid)
                : x.Params.FirstOrDefault(p => p.Id.IntegerValue == pid);
            var par = find(e) ?? find(Document.GetElement(e.GetTypeId()));
            return par == null ? "" : par.StorageType == StorageType.String ? par.AsString() ?? "" : par.AsValueString();
        }
    }

    public class TableData
    {
        readonly ViewSchedule schedule;
        internal TableData(ViewSchedule s) { schedule = s; }
        /// <summary>
        /// The section argument is ignored here, so header, body and footer give the same rows;
        /// Revit returns each section's own data.
        /// </summary>
        public TableSectionData GetSectionData(SectionType section) => new TableSectionData(schedule);
    }

    public class TableSectionData
    {
        readonly ViewSchedule schedule;
        internal TableSectionData(ViewSchedule s) { schedule = s; }
        public int NumberOfRows => schedule.Shown.Count() + 1;
        public int NumberOfColumns => schedule.Columns.Count;
        public string GetCellText(int row, int column) => schedule.Cell(row, column);
        public ElementId GetCellParamId(int row, int column)
        {
            if (row < 0 || row >= NumberOfRows || column < 0 || column >= NumberOfColumns) throw new ArgumentOutOfRangeException(nameof(row));
            return new ElementId(schedule.Columns[column].param);
        }
    }
}
