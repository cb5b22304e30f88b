/*
 * Holds one extracted record: a type code, set name, ID, storage type and Revit parameters.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace ObbeBex.VALRALIN.Extr_F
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
            // The list starts empty, never null, so callers can add parameters straight away.
            NParameterL = new List<Parameter>();
        }
    }
}
