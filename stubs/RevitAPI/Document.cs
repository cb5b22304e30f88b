// Stand-in for Revit: the document, its model file, transactions, collectors and editing utilities.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;

namespace Autodesk.Revit.DB
{
    public class Document
    {
        readonly Dictionary<int, Element> elements = new Dictionary<int, Element>();
        readonly Dictionary<string, Category> categories = new Dictionary<string, Category>();
        readonly Dictionary<string, int> parameterIds = new Dictionary<string, int>();
        internal Dictionary<string, string> RootA = new Dictionary<string, string>();
        internal List<(int a, int b)> Joins = new List<(int, int)>();
        internal Transaction ActiveTransaction;
        int nextId = 1;

        /// <summary>The model's title; a local copy of a central model is titled by its file name.</summary>
        public string Title => Central != null && Path.GetFullPath(Central) != Path.GetFullPath(PathName) || !RootA.TryGetValue("title", out var t)
            ? Path.GetFileNameWithoutExtension(PathName) : t;
        public string PathName { get; internal set; }
        internal string Folder => Path.GetDirectoryName(Path.GetFullPath(PathName));
        internal IEnumerable<Element> Elements => elements.Values;
        public View ActiveView
        {
            get => RootA.TryGetValue("activeView", out var v) ? GetElement(new ElementId(int.Parse(v))) as View : null;
            internal set => RootA["activeView"] = value.Id.ToString();
        }
        public Application Application => Application.Instance;
        public Creation.Document Create => new Creation.Document(this);
        public BindingMap ParameterBindings { get; }
        internal Document() { ParameterBindings = new BindingMap { Owner = this }; }
        public bool IsWorkshared => Central != null;
        internal string Central => RootA.TryGetValue("central", out var c) ? Path.Combine(Folder, c) : null;

        public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id.IntegerValue, out var e) ? e : null;
        public Element GetElement(Reference r) => r == null ? null : GetElement(r.ElementId);

        internal void CheckModifiable()
        {
            if (ActiveTransaction == null)
                throw new InvalidOperationException("Attempt to modify the model outside of a transaction.");
        }

        internal Category GetCategory(string name)
        {
            if (!categories.TryGetValue(name, out var c))
                categories[name] = c = new Category { Name = name, Id = new ElementId(-2000000 - categories.Count) };
            return c;
        }

        /// <summary>The id of a project or shared parameter of this name.</summary>
        internal int ParameterElementId(string name)
        {
            var pe = Elements.OfType<ParameterElement>().FirstOrDefault(p => p.Name == name);
            if (pe != null) return pe.Id.IntegerValue;
            if (!parameterIds.TryGetValue(name, out var id)) parameterIds[name] = id = 900000 + parameterIds.Count;
            return id;
        }

        internal void Add(Element e)
        {
            if (e.Id == null) e.Id = new ElementId(nextId);
            nextId = Math.Max(nextId, e.Id.IntegerValue + 1);
            e.Document = this;
            if (e.Location is LocationCurve lc) lc.owner = e;
            elements[e.Id.IntegerValue] = e;
            e.Loaded();
        }

        internal Element Copy(Element e)
        {
            var x = WriteElement(e);
            x.SetAttributeValue("id", null);
            var c = ReadElement(x);
            Add(c);
            return c;
        }

        public ICollection<ElementId> Delete(ElementId id)
        {
            CheckModifiable();
            var e = GetElement(id) ?? throw new ArgumentException("The element does not exist.");
            foreach (var c in e.Connectors) foreach (var r in c.refs.ToList()) c.DisconnectFrom(r);
            elements.Remove(id.IntegerValue);
            Joins.RemoveAll(j => j.a == id.IntegerValue || j.b == id.IntegerValue);
            // Returns only the given id; Revit's Delete also removes dependent elements, such as
            // hosted ones, and returns their ids as well.
            return new List<ElementId> { id };
        }

        public ModelPath GetWorksharingCentralModelPath() =>
            Central != null ? new ModelPath(Central) : throw new InvalidOperationException("The document is not workshared.");
        public ModelPath GetCloudModelPath() => throw new InvalidOperationException("The document is not a cloud model.");
        /// <summary>
        /// Only writes this model over the central file and ignores both options; Revit also
        /// reloads other users' changes from central and relinquishes as the options say.
        /// </summary>
        public void SynchronizeWithCentral(TransactWithCentralOptions transactOptions, SynchronizeWithCentralOptions syncOptions)
        {
            if (ActiveTransaction != null) throw new InvalidOperationException("A transaction is open.");
            SaveAs(GetWorksharingCentralModelPath().Path);
        }
        public bool Close(bool saveModified)
        {
            if (saveModified) SaveAs(PathName);
            return true;
        }

        #region Model file
        static readonly Dictionary<string, Type> classes = typeof(Element).Assembly.GetTypes()
            .Where(t => t.Namespace != null && t.Namespace.StartsWith("Autodesk.Revit.DB") && typeof(Element).IsAssignableFrom(t) && !t.IsAbstract).ToDictionary(t => t.Name);

        internal static Document Open(string path)
        {
            var doc = new Document { PathName = path };
            doc.Read(XElement.Load(path));
            return doc;
        }

        void Read(XElement root)
        {
            RootA = root.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value);
            if (RootA.TryGetValue("sharedParameterFile", out var sp)) Application.SharedParametersFilename = Path.Combine(Folder, sp);
            foreach (var s in root.Elements("Schema")) Schema.Read(s);
            foreach (var x in root.Elements("Element")) Add(ReadElement(x));
            Func<string, Connector> conn = s => { var p = s.Split(':'); return elements[int.Parse(p[0])].Connectors[int.Parse(p[1])]; };
            foreach (var x in root.Elements("Connection"))
            {
                Connector a = conn((string)x.Attribute("a")), b = conn((string)x.Attribute("b"));
                a.refs.Add(b); b.refs.Add(a);
            }
            foreach (var x in root.Elements("Join")) Joins.Add(((int)x.Attribute("a"), (int)x.Attribute("b")));
            foreach (var x in root.Elements("Binding")) ParameterBindings.Read(x, this);
        }

        Element ReadElement(XElement x)
        {
            var e = (Element)Activator.CreateInstance(classes[(string)x.Attribute("class") ?? "Element"]);
            foreach (var a in x.Attributes()) e.A[a.Name.LocalName] = a.Value;
            if (e.A.TryGetValue("id", out var id)) e.Id = new ElementId(int.Parse(id));
            if (e.A.TryGetValue("curve", out var cv)) { var p = Num.Pts(cv); var lc = new LocationCurve(); lc.SetQuiet(Line.CreateBound(p[0], p[1])); e.Location = lc; }
            if (e.A.TryGetValue("location", out var lo)) e.Location = new LocationPoint { Point = Num.Pts(lo)[0] };
            if (e.A.TryGetValue("bbox", out var bb)) { var p = Num.Pts(bb); e.Box = new BoundingBoxXYZ { Min = p[0], Max = p[1] }; }
            foreach (var k in new[] { "id", "class", "curve", "location", "bbox" }) e.A.Remove(k);
            foreach (var p in x.Elements("Param"))
            {
                var st = (StorageType)Enum.Parse(typeof(StorageType), (string)p.Attribute("storage") ?? "String");
                string v = (string)p.Attribute("value");
                object val = v == null ? null : st == StorageType.Double ? Num.P(v) : st == StorageType.Integer ? int.Parse(v) : st == StorageType.ElementId ? (object)new ElementId(int.Parse(v)) : v;
                var bip = p.Attribute("builtIn") == null ? BuiltInParameter.INVALID : (BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), (string)p.Attribute("builtIn"));
                var par = e.AddParameter((string)p.Attribute("name"), st, val, bip, p.Attribute("guid") == null ? Guid.Empty : new Guid((string)p.Attribute("guid")));
                if (p.Attribute("group") != null) par.def.ParameterGroup = (BuiltInParameterGroup)Enum.Parse(typeof(BuiltInParameterGroup), (string)p.Attribute("group"));
            }
            foreach (var c in x.Elements("Connector"))
                e.Connectors.Add(new Connector
                {
                    Owner = e,
                    Id = e.Connectors.Count,
                    origin = Num.Pts((string)c.Attribute("origin"))[0],
                    direction = Num.Pts((string)c.Attribute("direction") ?? "0 0 1")[0],
                    radius = Num.P((string)c.Attribute("radius") ?? "0"),
                    width = Num.P((string)c.Attribute("width") ?? "0"),
                    height = Num.P((string)c.Attribute("height") ?? "0"),
                    Shape = (ConnectorProfileType)Enum.Parse(typeof(ConnectorProfileType), (string)c.Attribute("shape") ?? "Round")
                });
            foreach (var f in x.Elements("Face")) e.Geometry.Add(new PlanarFace(Num.Pts((string)f.Attribute("origin"))[0], Num.Pts((string)f.Attribute("normal"))[0]));
            foreach (var f in x.Elements("Edge")) { var p = Num.Pts((string)f.Attribute("points")); e.Geometry.Add(new Edge(Line.CreateBound(p[0], p[1]))); }
            foreach (var en in x.Elements("Entity"))
            {
                var ent = new Entity(Schema.Lookup(new Guid((string)en.Attribute("schema"))));
                foreach (var v in en.Elements("Value")) ent.Values[(string)v.Attribute("field")] = (string)v.Attribute("value");
                e.Entities[ent.Schema.GUID] = ent;
            }
            if (e is MEPSystem sys) foreach (var s in x.Elements("Section")) sys.Sections.Add(Num.Ps((string)s.Attribute("elements")).Select(d => (int)d).ToList());
            if (e is ViewSchedule vs) foreach (var c in x.Elements("Column")) vs.Columns.Add(((string)c.Attribute("heading"), (int)c.Attribute("param")));
            return e;
        }

        XElement WriteElement(Element e)
        {
            var x = new XElement("Element", new XAttribute("id", e.Id.IntegerValue), new XAttribute("class", e.GetType().Name));
            foreach (var kv in e.A) x.SetAttributeValue(kv.Key, kv.Value);
            if (e.Location is LocationCurve lc) x.SetAttributeValue("curve", Num.Xyz(lc.Curve.GetEndPoint(0), lc.Curve.GetEndPoint(1)));
            if (e is MEPCurve mc) x.SetAttributeValue("offset", Num.F(mc.LevelOffset));
            if (e.Location is LocationPoint lp) x.SetAttributeValue("location", Num.Xyz(lp.Point));
            if (e.Box != null) x.SetAttributeValue("bbox", Num.Xyz(e.Box.Min, e.Box.Max));
            foreach (var p in e.Params.Where(p => p.get == null))
                x.Add(new XElement("Param", new XAttribute("name", p.Definition.Name), new XAttribute("storage", p.StorageType),
                    p.value == null ? null : new XAttribute("value", p.value is double d ? Num.F(d) : p.value.ToString()),
                    p.def.BuiltInParameter == BuiltInParameter.INVALID ? null : new XAttribute("builtIn", p.def.BuiltInParameter),
                    p.IsShared ? new XAttribute("guid", p.GUID) : null,
                    p.def.ParameterGroup == BuiltInParameterGroup.PG_DATA ? null : new XAttribute("group", p.def.ParameterGroup)));
            if (!(e is MEPCurve))
                foreach (var c in e.Connectors)
                    x.Add(new XElement("Connector", new XAttribute("origin", Num.Xyz(c.origin)), new XAttribute("direction", Num.Xyz(c.direction)),
                        new XAttribute("radius", Num.F(c.radius)), new XAttribute("width", Num.F(c.width)), new XAttribute("height", Num.F(c.height)), new XAttribute("shape", c.Shape)));
            foreach (var g in e.Geometry)
                x.Add(g is PlanarFace f ? new XElement("Face", new XAttribute("origin", Num.Xyz(f.Origin)), new XAttribute("normal", Num.Xyz(f.FaceNormal)))
                    : new XElement("Edge", new XAttribute("points", Num.Xyz(((Edge)g).AsCurve().GetEndPoint(0), ((Edge)g).AsCurve().GetEndPoint(1)))));
            foreach (var en in e.Entities.Values)
                x.Add(new XElement("Entity", new XAttribute("schema", en.Schema.GUID), en.Values.Select(v => new XElement("Value", new XAttribute("field", v.Key), new XAttribute("value", v.Value?.ToString() ?? "")))));
            if (e is MEPSystem sys) foreach (var s in sys.Sections) x.Add(new XElement("Section", new XAttribute("elements", string.Join(" ", s))));
            if (e is ViewSchedule vs) foreach (var c in vs.Columns) x.Add(new XElement("Column", new XAttribute("heading", c.heading), new XAttribute("param", c.param)));
            return x;
        }

        internal XElement ToXml()
        {
            var root = new XElement("Model", RootA.Select(kv => new XAttribute(kv.Key, kv.Value)));
            foreach (var s in Elements.SelectMany(e => e.Entities.Values).Select(en => en.Schema).Distinct()) root.Add(s.Write());
            foreach (var e in Elements) root.Add(WriteElement(e));
            var done = new HashSet<Connector>();
            foreach (var c in Elements.SelectMany(e => e.Connectors))
            {
                foreach (var r in c.refs.Where(r => !done.Contains(r)))
                    root.Add(new XElement("Connection", new XAttribute("a", c.Owner.Id + ":" + c.Id), new XAttribute("b", r.Owner.Id + ":" + r.Id)));
                done.Add(c);
            }
            foreach (var j in Joins) root.Add(new XElement("Join", new XAttribute("a", j.a), new XAttribute("b", j.b)));
            root.Add(ParameterBindings.Write());
            return root;
        }

        /// <summary>Writes the model file; a central model names itself, a local copy its central.</summary>
        public void SaveAs(string path)
        {
            var x = ToXml();
            if (Central != null) x.SetAttributeValue("central", Path.GetFullPath(Central) == Path.GetFullPath(path) ? Path.GetFileName(path) : Path.GetFullPath(Central));
            x.Save(path);
        }

        internal void Restore(XElement snapshot)
        {
            elements.Clear(); Joins.Clear(); ParameterBindings.Clear();
            Read(snapshot);
        }
        #endregion
    }

    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed, Error }

    /// <summary>A transaction really starts, commits, and rolls back to the state at its start.</summary>
    public class Transaction : IDisposable
    {
        readonly Document doc;
        XElement snapshot;
        TransactionStatus status;
        public Transaction(Document document, string name) { doc = document; Name = name; }
        public Transaction(Document document) : this(document, "") { }
        public string Name { get; }
        public TransactionStatus Start()
        {
            if (doc.ActiveTransaction != null) throw new InvalidOperationException("Another transaction is already open.");
            snapshot = doc.ToXml();
            doc.ActiveTransaction = this;
            return status = TransactionStatus.Started;
        }
        public TransactionStatus Commit()
        {
            if (status != TransactionStatus.Started) throw new InvalidOperationException("The transaction has not been started.");
            doc.ActiveTransaction = null;
            return status = TransactionStatus.Committed;
        }
        public TransactionStatus RollBack()
        {
            if (status != TransactionStatus.Started) throw new InvalidOperationException("The transaction has not been started.");
            doc.ActiveTransaction = null;
            doc.Restore(snapshot);
            return status = TransactionStatus.RolledBack;
        }
        public void Dispose() { if (status == TransactionStatus.Started) RollBack(); }
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        IEnumerable<Element> q;
        /// <summary>
        /// Enumerating here works with no filter applied; Revit throws InvalidOperationException
        /// when an unfiltered collector is enumerated or converted, so a filter such as OfClass or
        /// WhereElementIsNotElementType must come first.
        /// </summary>
        public FilteredElementCollector(Document document) { q = document.Elements.ToList(); }
        public FilteredElementCollector(Document document, ElementId viewId) { q = ((View)document.GetElement(viewId)).Shown.ToList(); }
        /// <summary>
        /// Accepts any type in this stub; Revit's OfClass throws ArgumentException for classes it
        /// cannot filter directly, such as Room.
        /// </summary>
        public FilteredElementCollector OfClass(Type type) { q = q.Where(type.IsInstanceOfType); return this; }
        public FilteredElementCollector WhereElementIsNotElementType() { q = q.Where(e => !(e is ElementType)); return this; }
        public IList<Element> ToElements() => q.ToList();
        public IEnumerator<Element> GetEnumerator() => q.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class ElementFilter
    {
        public abstract bool PassesFilter(Element element);
    }

    public class BoundingBoxIntersectsFilter : ElementFilter
    {
        readonly Outline outline;
        public BoundingBoxIntersectsFilter(Outline outline) { this.outline = outline; }
        public override bool PassesFilter(Element element)
        {
            var b = element.get_BoundingBox(null);
            return b != null && outline.Intersects(new Outline(b.Min, b.Max), 0);
        }
    }

    public static class ElementTransformUtils
    {
        public static void MoveElement(Document document, ElementId id, XYZ translation) => MoveElements(document, new[] { id }, translation);
        /// <summary>Moves the elements; a connected curve end that is not moved itself follows.</summary>
        public static void MoveElements(Document document, ICollection<ElementId> ids, XYZ translation)
        {
            document.CheckModifiable();
            var moved = ids.Select(document.GetElement).ToList();
            foreach (var e in moved) e.Translate(translation);
            foreach (var c in moved.SelectMany(e => e.Connectors))
                foreach (var r in c.refs.Where(r => r.Owner is MEPCurve && !moved.Contains(r.Owner)))
                {
                    var lc = (LocationCurve)r.Owner.Location;
                    XYZ keep = lc.Curve.GetEndPoint(1 - r.Id);
                    lc.SetQuiet(r.Id == 0 ? Line.CreateBound(c.Origin, keep) : Line.CreateBound(keep, c.Origin));
                }
        }
    }

    public static class JoinGeometryUtils
    {
        public static bool AreElementsJoined(Document document, Element first, Element second) =>
            document.Joins.Any(j => (j.a == first.Id.IntegerValue && j.b == second.Id.IntegerValue) || (j.b == first.Id.IntegerValue && j.a == second.Id.IntegerValue));
        public static void JoinGeometry(Document document, Element first, Element second)
        {
            document.CheckModifiable();
            // Any pair is accepted here; Revit also throws when the two elements cannot be joined.
            if (AreElementsJoined(document, first, second)) throw new ArgumentException("The elements are already joined.");
            document.Joins.Add((first.Id.IntegerValue, second.Id.IntegerValue));
        }
    }

    public class ModelPath
    {
        internal string Path;
        internal ModelPath(string p) { Path = p; }
        /// <summary>
        /// Always false in this stub; Revit reports true for a path to a cloud model.
        /// </summary>
        public bool CloudPath => false;
    }

    public static class ModelPathUtils
    {
        public static ModelPath ConvertUserVisiblePathToModelPath(string path) => new ModelPath(path);
    }

    public static class WorksharingUtils
    {
        /// <summary>Copies the central model to a new local file that names its central.</summary>
        public static void CreateNewLocal(ModelPath sourcePath, ModelPath targetPath)
        {
            var x = XElement.Load(sourcePath.Path);
            x.SetAttributeValue("central", System.IO.Path.GetFullPath(sourcePath.Path));
            x.Save(targetPath.Path);
        }
    }

    public enum WorksetConfigurationOption { OpenAllWorksets, CloseAllWorksets, OpenLastViewed }
    public class WorksetConfiguration { public WorksetConfiguration(WorksetConfigurationOption option) { } }
    public class OpenOptions
    {
        /// <summary>
        /// Ignores the configuration; in Revit it decides which worksets open.
        /// </summary>
        public void SetOpenWorksetsConfiguration(WorksetConfiguration config) { }
    }
    public class TransactWithCentralOptions { }
    public class RelinquishOptions
    {
        /// <summary>
        /// Ignores relinquishEverything and leaves every flag false; Revit's constructor sets all
        /// of them to that value.
        /// </summary>
        public RelinquishOptions(bool relinquishEverything) { }
        public bool StandardWorksets { get; set; }
        public bool ViewWorksets { get; set; }
        public bool FamilyWorksets { get; set; }
        public bool UserWorksets { get; set; }
        public bool CheckedOutElements { get; set; }
    }
    public class SynchronizeWithCentralOptions
    {
        /// <summary>
        /// Ignores the options; in Revit they decide what is relinquished on synchronizing.
        /// </summary>
        public void SetRelinquishOptions(RelinquishOptions options) { }
        public bool SaveLocalBefore { get; set; }
        public bool SaveLocalAfter { get; set; }
    }
    public enum OpenConflictScenario { Rollback, Relinquished, OutOfDate }
    public enum OpenConflictResult { KeepLocalChanges, DiscardLocalChangesAndOpenLatestVersion, Abort, DetachFromCentral }
    public interface IOpenFromCloudCallback { OpenConflictResult OnOpenConflict(OpenConflictScenario scenario); }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public class Document
    {
        readonly DB.Document doc;
        internal Document(DB.Document d) { doc = d; }
        /// <summary>Places a union where two pipe ends meet and joins it to both.</summary>
        public FamilyInstance NewUnionFitting(Connector connector1, Connector connector2)
        {
            doc.CheckModifiable();
            if (!connector1.Origin.IsAlmostEqualTo(connector2.Origin)) throw new InvalidOperationException("The connectors do not meet.");
            var u = new FamilyInstance { Location = new LocationPoint { Point = connector1.Origin } };
            u.A["category"] = "Pipe Fittings"; u.A["name"] = "Union"; u.A["partType"] = "Union";
            foreach (var c in new[] { connector1, connector2 })
                u.Connectors.Add(new Connector { Owner = u, Id = u.Connectors.Count, origin = c.Origin, direction = c.CoordinateSystem.BasisZ.Negate(), radius = c.Radius });
            doc.Add(u);
            u.Connectors[0].ConnectTo(connector1);
            u.Connectors[1].ConnectTo(connector2);
            return u;
        }
    }

    public class Application
    {
        public InstanceBinding NewInstanceBinding(CategorySet categorySet) => new InstanceBinding(categorySet);
        public TypeBinding NewTypeBinding(CategorySet categorySet) => new TypeBinding(categorySet);
        public CategorySet NewCategorySet() => new CategorySet();
    }
}
