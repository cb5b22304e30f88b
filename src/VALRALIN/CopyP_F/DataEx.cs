/*
 * Holds a type code, set name, ID, storage kind and a list of Revit parameters; the constructor
 * starts that list empty, so it is not null after construction.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace ObbeBex.VALRALIN.CopyP_F
{
    public class DataEx
    {
        public int Type { get; set; }
        public string SetName { get; set; }
        public string ID { get; set; }
        public List<Parameter> NParameterL { get; set; }
        public StorageType StorageKind { get; set; }

        public DataEx()
        {
            NParameterL = new List<Parameter>();
        }
    }
}
