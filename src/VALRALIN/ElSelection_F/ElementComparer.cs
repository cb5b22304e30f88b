/*
 * Treats two Revit elements as equal when their integer id followed by their document title gives
 * the same string, so equal ids from different open documents stay distinct.
 */
using Autodesk.Revit.UI;
using System.Collections.Generic;

using System.Windows.Forms;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

using OfficeOpenXml;

namespace ObbeBex.VALRALIN.ElSelection_F
{
    #region Overrides
    public class ElementComparer : IEqualityComparer<Element>
    {
        public bool Equals(Element x, Element y)
        {
            // Null elements are not handled and throw on the Id access.
            if ((x.Id.IntegerValue.ToString() + x.Document.Title) == (y.Id.IntegerValue.ToString() + y.Document.Title))
            { return (true); }
            return (false);
        }
        public int GetHashCode(Element obj)
        {
            // Hashes the same joined string Equals compares, so equal elements share a hash.
            return ((obj.Id.IntegerValue.ToString() + obj.Document.Title).GetHashCode());
        }
    }

    #endregion
}
