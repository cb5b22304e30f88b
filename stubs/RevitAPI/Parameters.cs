// Stand-in for Revit: the application, shared-parameter files, parameter bindings and extensible storage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        internal static readonly Application Instance = new Application();
        public string SharedParametersFilename { get; set; }
        public Creation.Application Create { get; } = new Creation.Application();
        /// <summary>Reads Revit's shared-parameter text file; null when there is none.</summary>
        public DefinitionFile OpenSharedParameterFile() =>
            string.IsNullOrEmpty(SharedParametersFilename) || !File.Exists(SharedParametersFilename) ? null : new DefinitionFile(SharedParametersFilename);
        /// <summary>
        /// The openOptions argument is ignored here, while Revit applies it when opening, for
        /// example to detach from central or to choose which worksets open.
        /// </summary>
        public Document OpenDocumentFile(ModelPath modelPath, OpenOptions openOptions) => Document.Open(modelPath.Path);
        /// <summary>
        /// The openFromCloudCallback argument is never called in this stub, while Revit uses it to
        /// settle conflicts while opening a cloud model.
        /// </summary>
        public Document OpenDocumentFile(ModelPath modelPath, OpenOptions openOptions, IOpenFromCloudCallback openFromCloudCallback)
        {
            if (!modelPath.CloudPath) throw new ArgumentException("The path is not a cloud path.");
            return Document.Open(modelPath.Path);
        }
    }
}

namespace Autodesk.Revit.DB
{
    public class DefinitionFile
    {
        public DefinitionGroups Groups { get; } = new DefinitionGroups();
        internal DefinitionFile(string path)
        {
            var groups = new Dictionary<string, DefinitionGroup>();
            foreach (var line in File.ReadAllLines(path))
            {
                var f = line.Split('\t');
                if (f[0] == "GROUP") Groups.items.Add(groups[f[1]] = new DefinitionGroup { Name = f[2] });
                else if (f[0] == "PARAM")
                    groups[f[5]].Definitions.items.Add(new ExternalDefinition { GUID = new Guid(f[1]), Name = f[2], DataType = f[3] });
            }
        }
    }

    public class DefinitionGroups : IEnumerable<DefinitionGroup>
    {
        internal readonly List<DefinitionGroup> items = new List<DefinitionGroup>();
        public DefinitionGroup this[string name] => items.FirstOrDefault(g => g.Name == name);
        public IEnumerator<DefinitionGroup> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DefinitionGroup
    {
        public string Name { get; internal set; }
        public Definitions Definitions { get; } = new Definitions();
    }

    public class Definitions : IEnumerable<Definition>
    {
        internal readonly List<Definition> items = new List<Definition>();
        public Definition this[string name] => items.FirstOrDefault(d => d.Name == name);
        public int Size => items.Count;
        public IEnumerator<Definition> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class Binding { }

    public abstract class ElementBinding : Binding
    {
        public CategorySet Categories { get; set; }
        protected ElementBinding(CategorySet categories) { Categories = categories; }
    }

    public class InstanceBinding : ElementBinding { public InstanceBinding(CategorySet categories) : base(categories) { } }
    public class TypeBinding : ElementBinding { public TypeBinding(CategorySet categories) : base(categories) { } }

    /// <summary>The document's parameter bindings. Binding a shared parameter gives it to the
    /// elements of the bound categories (their types for a type binding).</summary>
    public class BindingMap : IEnumerable
    {
        readonly List<(InternalDefinition def, ElementBinding binding, string dataType)> entries = new List<(InternalDefinition, ElementBinding, string)>();
        public int Size => entries.Count;
        public bool Contains(Definition key) => entries.Any(e => e.def.Name == key.Name);
        public Binding this[Definition key] => entries.FirstOrDefault(e => e.def.Name == key.Name).binding;
        public bool Insert(Definition key, Binding item) => Insert(key, item, BuiltInParameterGroup.PG_DATA);
        public bool Insert(Definition key, Binding item, BuiltInParameterGroup parameterGroup)
        {
            var ext = key as ExternalDefinition ?? throw new ArgumentException("Only shared parameters can be bound here.");
            var binding = (ElementBinding)item;
            if (Contains(key)) return false;
            Owner?.CheckModifiable();
            var def = new InternalDefinition { Name = ext.Name, Guid = ext.GUID, ParameterGroup = parameterGroup };
            entries.Add((def, binding, ext.DataType));
            if (Owner != null) Apply(Owner, def, binding, ext);
            return true;
        }
        internal Document Owner;

        static void Apply(Document doc, InternalDefinition def, ElementBinding binding, ExternalDefinition ext)
        {
            var names = binding.Categories.Cast<Category>().Select(c => c.Name).ToList();
            var hosts = doc.Elements.Where(e => !(e is ElementType) && e.Category != null && names.Contains(e.Category.Name)).ToList();
            if (binding is TypeBinding) hosts = hosts.Select(e => doc.GetElement(e.GetTypeId())).Where(t => t != null).Distinct().ToList();
            foreach (var e in hosts.Where(e => e.get_Parameter(def.Guid) == null))
                e.AddParameter(def.Name, ext.StorageType, ext.StorageType == StorageType.String ? "" : null, guid: def.Guid).def.ParameterGroup = def.ParameterGroup;
        }

        public DefinitionBindingMapIterator ForwardIterator() => new DefinitionBindingMapIterator(entries.Select(e => ((Definition)e.def, (Binding)e.binding)).ToList());
        public IEnumerator GetEnumerator() => entries.Select(e => e.binding).GetEnumerator();
        internal void Clear() => entries.Clear();

        internal void Read(XElement x, Document doc)
        {
            Owner = doc;
            var cats = new CategorySet();
            foreach (var n in ((string)x.Attribute("categories") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) cats.Insert(doc.GetCategory(n));
            var def = new InternalDefinition
            {
                Name = (string)x.Attribute("name"),
                Guid = x.Attribute("guid") == null ? Guid.Empty : new Guid((string)x.Attribute("guid")),
                ParameterGroup = (BuiltInParameterGroup)Enum.Parse(typeof(BuiltInParameterGroup), (string)x.Attribute("group") ?? "PG_DATA")
            };
            entries.Add((def, (string)x.Attribute("kind") == "Type" ? (ElementBinding)new TypeBinding(cats) : new InstanceBinding(cats), (string)x.Attribute("dataType") ?? "TEXT"));
        }
        internal IEnumerable<XElement> Write() => entries.Select(e => new XElement("Binding",
            new XAttribute("name", e.def.Name), new XAttribute("kind", e.binding is TypeBinding ? "Type" : "Instance"),
            new XAttribute("group", e.def.ParameterGroup), new XAttribute("dataType", e.dataType),
            new XAttribute("categories", string.Join(";", e.binding.Categories.Cast<Category>().Select(c => c.Name))),
            e.def.Guid == Guid.Empty ? null : new XAttribute("guid", e.def.Guid)));
    }

    public class DefinitionBindingMapIterator
    {
        readonly List<(Definition key, Binding value)> items;
        int index = -1;
        internal DefinitionBindingMapIterator(List<(Definition, Binding)> l) { items = l; }
        public bool MoveNext() => ++index < items.Count;
        public Definition Key => items[index].key;
        public object Current => items[index].value;
    }
}

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public class Field
    {
        public string FieldName { get; internal set; }
        public Schema Schema { get; internal set; }
    }

    /// <summary>Schemas are application-wide, registered when a model file that holds them is read.</summary>
    public class Schema
    {
        static readonly Dictionary<Guid, Schema> registry = new Dictionary<Guid, Schema>();
        readonly List<Field> fields = new List<Field>();
        public Guid GUID { get; private set; }
        public string SchemaName { get; private set; }
        public static Schema Lookup(Guid guid) => registry.TryGetValue(guid, out var s) ? s : null;
        public Field GetField(string name) => fields.FirstOrDefault(f => f.FieldName == name);
        public IList<Field> ListFields() => fields.ToList();

        internal static void Read(XElement x)
        {
            var guid = new Guid((string)x.Attribute("guid"));
            if (registry.ContainsKey(guid)) return;
            var s = new Schema { GUID = guid, SchemaName = (string)x.Attribute("name") };
            foreach (var f in x.Elements("Field")) s.fields.Add(new Field { FieldName = (string)f.Attribute("name"), Schema = s });
            registry[guid] = s;
        }
        internal XElement Write() => new XElement("Schema", new XAttribute("guid", GUID), new XAttribute("name", SchemaName),
            fields.Select(f => new XElement("Field", new XAttribute("name", f.FieldName))));
    }

    public class Entity
    {
        internal Dictionary<string, object> Values = new Dictionary<string, object>();
        public Schema Schema { get; }
        public Entity() { }
        public Entity(Schema schema) { Schema = schema; }
        public bool IsValid() => Schema != null;
        public void Set<FieldType>(Field field, FieldType value)
        {
            if (!IsValid() || field.Schema != Schema) throw new ArgumentException("The field does not belong to the entity's schema.");
            Values[field.FieldName] = value;
        }
        public FieldType Get<FieldType>(Field field) => Values.TryGetValue(field.FieldName, out var v) ? (FieldType)v : default;
        public FieldType Get<FieldType>(string fieldName) => Get<FieldType>(Schema.GetField(fieldName));
        internal Entity Copy() => new Entity(Schema) { Values = new Dictionary<string, object>(Values) };
    }
}
