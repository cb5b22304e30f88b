/*
 * Copies the string value of a named parameter into an extensible-storage field on each duct
 * fitting or accessory the user picks by rectangle. The value comes from the element itself, or
 * from its type when the element lacks the parameter. Schema, field and ParName are static and are
 * read here but never assigned, so they must hold valid values before Operation runs. All writes
 * happen in one transaction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Collections.Generic;
using System.Linq;
using System;

namespace ObbeBex.VALRALIN.Num_F
{
	[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
	public class AshraeParameterCommand : Autodesk.Revit.UI.IExternalCommand
	{
		public Autodesk.Revit.UI.UIApplication app { get; set; }
		public Autodesk.Revit.UI.UIDocument uidoc { get; set; }
		public static Document doc { get; set; }
		public Autodesk.Revit.UI.Result CommandResult { get; set; }
		public static string ParName { get; set; }

		public static Schema schema { get; set; }
		public static Field field { get; set; }


		public AshraeParameterCommand()
		{
		}
		public AshraeParameterCommand(UIApplication uiapp)
		{
			app = uiapp;
			uidoc = app.ActiveUIDocument;
			doc = uidoc.Document;
		}
		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			return Execute(commandData.Application);
		}
		public Result Execute(UIApplication uiapp)
		{
			AshraeParameterCommand command = new AshraeParameterCommand(uiapp);

			return command.Operation();
		}
		public Result Operation()
		{
			try
			{
				List<Element> fittings = uidoc.Selection.PickElementsByRectangle(new DuctFittingSelectionFilter(), "Select All Duct Fittings/Accessories").ToList();

				using (Transaction t = new Transaction(doc, "ASHRAE"))
				{
					t.Start();
					foreach (Element E in fittings)
					{
						try
						{
							// GetEntity already needs schema to be set; a null schema throws, and
							// that element is counted as failed.
							Entity ent = E.GetEntity(schema);
							// An element without an entity of this schema gets a new one.
							if (!ent.IsValid()) ent = new Entity(schema);

							// The instance parameter wins over the type parameter. An element with
							// neither is left unchanged, and this doesn't count as a failure.
							if (E.LookupParameter(ParName) == null)
							{
								if (doc.GetElement(E.GetTypeId())?.LookupParameter(ParName) != null)
								{
									string val = doc.GetElement(E.GetTypeId()).LookupParameter(ParName).AsString();
									ent.Set(field, val);
									E.SetEntity(ent);
								}
							}
							else
							{
								string val = E.LookupParameter(ParName).AsString();
								ent.Set(field, val);
								E.SetEntity(ent);
							}
						}
						catch (Exception e)
						{
							// One element failing marks the command Failed, but the loop goes on
							// and the transaction still commits the other elements.
							CommandResult = Result.Failed;
						}
					}
					t.Commit();
					if (CommandResult != Result.Failed) CommandResult = Result.Succeeded;

				}
			}
			catch (Exception e)
			{
				// Any exception outside the per-element loop ends the command as Succeeded. This
				// includes the one PickElementsByRectangle throws when the user cancels.
				CommandResult = Result.Succeeded;
			}
			return CommandResult;
		}

	}
	public class DuctFittingSelectionFilter : ISelectionFilter
	{
		public bool AllowElement(Element elem)
		{
			// Matches by the category's display name, so only categories named exactly "Duct
			// Fittings" or "Duct Accessories" pass. An element with no category throws here.
			if(elem.Category.Name == "Duct Fittings" || elem.Category.Name == "Duct Accessories")
			{
				return true;
			} else
			{
				return false;
			}
		}
		public bool AllowReference(Reference reference, XYZ position)
		{
			// References are never selectable, so picking yields whole elements only.
			return false;
		}
	}
}
