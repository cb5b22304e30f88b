/*
 * Plain holder for an integer kind, a set name, an id, a storage type and a list of parameters;
 * the constructor starts the list empty.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace ObbeBex.VALRALIN.VALRALINHelp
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
