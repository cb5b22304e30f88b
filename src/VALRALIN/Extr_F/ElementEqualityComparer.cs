/*
 * Treats two Revit elements as equal when their integer id and their document title both match,
 * keyed as "id@title", so elements with the same id in different documents stay distinct.
 */
using Autodesk.Revit.DB;
using ObbeBex.VALRALIN.VALRALINHelp;

namespace ObbeBex.VALRALIN.Extr_F
{
    public class ElementEqualityComparer : System.Collections.Generic.IEqualityComparer<Autodesk.Revit.DB.Element>
    {
        public bool Equals(Autodesk.Revit.DB.Element x, Autodesk.Revit.DB.Element y)
        {
            if (x.Id.IntegerValue.ToString() + "@" + x.Document.Title == y.Id.IntegerValue.ToString() + "@" + y.Document.Title)
            {
                return true;
            }
            else 
            {
                return false;
            }
        }
        public int GetHashCode(Autodesk.Revit.DB.Element obj)
        {
            // Hashes the same key that Equals compares, so elements that are equal always share a
            // hash code.
            return (obj.Id.IntegerValue.ToString() + "@" + obj.Document.Title).GetHashCode();
        }
    }
}
