/*
 * Copies queued parameter values into the active document and into other loaded documents, with a
 * small progress window shown while it runs. The queue comes from CopyP's static lists. Entry i
 * pairs PrimaryDataList[i] (the target) with SecondaryDataList[i] (the source), or with Vals[i] as
 * a plain string when the source is null. Operation groups IDS by owning document. The active
 * document is edited in place. Each other document is opened as a new local copy of its central
 * model, or as a cloud model if that route throws. The queue is applied there in one transaction,
 * then synchronized with central and closed. Afterwards the matching link types are reloaded and
 * the queue is cleared.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;
using Color = Autodesk.Revit.DB.Color;
using WinApp = System.Windows.Forms.Application;
using WinCol = System.Drawing.Color;
using ObbeBex.VALRALIN.VALRALINHelp;


namespace ObbeBex.VALRALIN.CopyP_F
{
	/// <summary>
	/// Runs the copy from an external event. The form built here with the parameterless constructor
	/// only forwards to Execute, which builds a second, fully initialised form.
	/// </summary>
	public class CopyParameterEventHandler : IExternalEventHandler
	{
		public void Execute(UIApplication app)
		{
			ParCopy form = new ParCopy();

			form.Execute( app);
		}


		public string GetName()
		{
			return "CopyParameterOperation";
		}
	}

	public class ElementIdentityComparer : IEqualityComparer<Element>
	{
		/// <summary>
		/// Elements are the same when their ids and owning document titles match; id 12 in "Block"
		/// keys as "12@Block".
		/// </summary>
		public bool Equals(Element x, Element y)
		{
			if ((x.Id.IntegerValue.ToString() + "@" + x.Document.Title) == (y.Id.IntegerValue.ToString() + "@" + y.Document.Title))
			{
				return true;
			}
			else
			{
				return false;
			}
			
		}
		/// <summary>
		/// Hashes the same "id@title" key that Equals compares, so elements that are equal also
		/// hash alike.
		/// </summary>
		public int GetHashCode(Element obj)
		{
			return (obj.Id.IntegerValue.ToString() + "@" + obj.Document.Title).GetHashCode();
		}
	}

	[Transaction(TransactionMode.Manual)]
	public class ParCopy : System.Windows.Forms.Form, IExternalCommand
	{
		private System.ComponentModel.IContainer components;
		private ProgressBar progressBar1;

		public UIApplication app { get; set; }
		public UIDocument uidoc { get; set; }
		/// <summary>
		/// Static, so it holds the active document of the most recently constructed ParCopy;
		/// Operation and its helpers all read it.
		/// </summary>
		public static Document doc { get; set; }
		public Result CommandResult { get; set; }
		public List<Element> IDS { get; set; }
		public List<DataEx> SecondaryDataList { get; set; }
		public List<DataEx> PrimaryDataList { get; set; }
		public List<string> Vals { get; set; }

		public ParCopy()
		{
			InitializeComponent();
		}
		public ParCopy(UIApplication uiapp)
		{
			WinApp.EnableVisualStyles();
			InitializeComponent();
			StartPosition = FormStartPosition.Manual;

			CenterToScreen();

			Width = 370;
			Height = 100;
			Text = "Copying To Revit";
			progressBar1.Value = 0;

			app = uiapp;
			uidoc = app.ActiveUIDocument;
			doc = uidoc.Document;

			// Reads the queue from CopyP's static members; Operation clears these lists at the
			// end.
			IDS = CopyP.IDS;
			SecondaryDataList = CopyP.SourceData;
			PrimaryDataList = CopyP.TargetData;
			Vals = CopyP.Vals;


		}
		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			return Execute(commandData.Application);
		}
		public Result Execute(UIApplication uiapp)
		{
			ParCopy form = new ParCopy(uiapp);
			return form.Operation();
		}
		public Result Operation()
		{
			Show();
			#region External Files Copy
			// Link instances in the active document, used after copying to find and reload the
			// link type of each edited file.
			FilteredElementCollector ColLinks = new FilteredElementCollector(doc);

			var Links = ColLinks.OfClass(typeof(RevitLinkInstance)).WhereElementIsNotElementType().ToElements().ToList().Cast<RevitLinkInstance>().ToList();

			// The documents of the selected elements decide which files are written. Below, each
			// group is told apart from the active document only by Title.
			var GL = IDS.GroupBy(x => x.Document);

			// OO opens all worksets. swc relinquishes every kind of workset and checked-out
			// element and saves the local file before and after syncing.
			OpenOptions OO = new OpenOptions();
			CallBack Cb = new CallBack();

			// All worksets are opened, so elements on user worksets are loaded and take the values.
			WorksetConfiguration wc = new WorksetConfiguration(WorksetConfigurationOption.OpenAllWorksets);

			TransactWithCentralOptions T = new TransactWithCentralOptions();
			RelinquishOptions rel = new RelinquishOptions(false);
			SynchronizeWithCentralOptions swc = new SynchronizeWithCentralOptions();

			OO.SetOpenWorksetsConfiguration(wc);

			rel.StandardWorksets = true;
			rel.ViewWorksets = true;
			rel.FamilyWorksets = true;
			rel.UserWorksets = true;
			rel.CheckedOutElements = true;

			swc.SetRelinquishOptions(rel);
			swc.SaveLocalBefore = true;
			swc.SaveLocalAfter = true;

			foreach (var L in GL)
			{
				// A loaded document whose title equals the active document's title takes the
				// in-place branch, even if it is a different file.
				if(L.Key.Title != doc.Title)
				{
					#region Workshare
					try
					{
						ModelPath MP1 = L.Key.GetWorksharingCentralModelPath();
						// The local copy goes in the user's Personal folder as "X" plus the title,
						// for example ".../XBlock.rvt" for title "Block". Any file already at that
						// path is deleted first.
						string PF = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/X" + L.Key.Title + ".rvt";
						if (File.Exists(PF))
						{
							File.Delete(PF);
						}
						ModelPath MP2 = ModelPathUtils.ConvertUserVisiblePathToModelPath(PF);
						WorksharingUtils.CreateNewLocal(MP1, MP2);

						Document D = L.Key.Application.OpenDocumentFile(MP2, OO);

						using (Transaction t = new Transaction(D, "Copy Values"))
						{
							t.Start();
							for(int i = 0; i < PrimaryDataList.Count; i++)
							{
								// L.Key is the document the queued parameters belong to; D is the
								// freshly opened copy, where the same elements are looked up again
								// by id.
								CopyParameters(L.Key,D, i);
							}
							t.Commit();
						}

						// Pushes the committed values to central. Close(true) then saves the local
						// copy.
						D.SynchronizeWithCentral(T, swc);

						D.Close(true);
					} 
					catch(Exception e)
					{
						#region Cloud
						// Reached when the workshared route throws; if the cloud route throws too,
						// the error is shown and this document is skipped.
						try
						{
							{
								ModelPath MP1 = L.Key.GetCloudModelPath();
								// Cb settles open conflicts according to the static CallBack.Res.
								Document D = L.Key.Application.OpenDocumentFile(MP1, OO, Cb);
								using (Transaction t = new Transaction(D, "Copy Values"))
								{
									t.Start();
									for (int i = 0; i < PrimaryDataList.Count; i++)
									{
										CopyParameters(L.Key, D, i);
									}
									t.Commit();
								}

								D.SynchronizeWithCentral(T, swc);

								D.Close(true);
							}
						} catch(Exception g)
						{
							// Only this group is abandoned; the loop continues with the next
							// document, and the command reports Failed.
							TaskDialog.Show("Warning", g.Message);
							CommandResult = Result.Failed;
						}
						#endregion
					}
					#endregion
				}
				else
				{
					using (Transaction t = new Transaction(doc, "Copy Values"))
					{
						t.Start();
						for (int i = 0; i < PrimaryDataList.Count; i++)
						{
							// The same document is passed as both source and target, so the
							// collected parameters are written directly without being looked up
							// again.
							CopyParameters(L.Key, L.Key, i);
						}
						t.Commit();
					}
				}
			}

			foreach(var G in GL)
			{
				if(G.Key.Title != doc.Title)
				{
					// Matches by the title of the loaded link document; a link that isn't loaded
					// returns null from GetLinkDocument and is passed over.
					RevitLinkInstance I = Links.Where(x => x.GetLinkDocument() != null && x.GetLinkDocument().Title == G.Key.Title).FirstOrDefault();
					if(I != null)
					{
						(doc.GetElement(I.GetTypeId()) as RevitLinkType).Reload();
					} 

				}
			}
			#endregion
			// The queue is applied, so a later Yes applies only what is queued after it.
			PrimaryDataList.Clear();
			SecondaryDataList.Clear();
			Vals.Clear();
			Close();
			return CommandResult;
		}
		/// <summary>
		/// D is the document whose title filters each entry's parameters, and d is the document
		/// that is written. When the two differ, the parameters are found again in d by element id.
		/// </summary>
		public void CopyParameters(Document D,Document d, int i)
		{
			#region Copying Data To File

			var P2 = PrimaryDataList[i];
			var P1 = SecondaryDataList[i];
			var Set = Vals[i];

			List<Parameter> PL1 = new List<Parameter>();
			List<Parameter> PL2 = new List<Parameter>();

			// Only target parameters whose element belongs to a document titled like D are kept;
			// the rest of the entry is left for other groups.
			List <Parameter> par2e = P2.NParameterL.Where(x => x != null).Where(x => x.Element.Document.Title == D.Title).ToList();

			progressBar1.Value = 0;

			if (P1 != null)
			{
				List<Parameter> par1e = P1.NParameterL.Where(x => x != null).Where(x => x.Element.Document.Title == D.Title).ToList();
				if (D.Title != d.Title)
				{
					PL1 = GetParametersFor(d,par2e, P2);
					PL2 = GetParametersFor(d,par1e, P1);
				} else
				{
					PL1 = par2e;
					PL2 = par1e;
				}

				// The source list PL2 is passed first, so values flow from the SecondaryDataList
				// entry into the PrimaryDataList entry.
				PartoPar(PL2,PL1);
			} else
			{
				if (D.Title != d.Title)
				{
					PL1 = GetParametersFor(d,par2e, P2);
				} else
				{
					PL1 = par2e;
				}

				// With no source entry, Vals[i] is written to every string-storage target
				// parameter.
				SetStringParameters(Set, PL1);
			}
			#endregion
		}

		/// <summary>
		/// Values go from PL1 to PL2. The target is matched by equal element id, then as every element
		/// whose type is the source, then as the source's type.
		/// </summary>
		public void PartoPar(List<Parameter>PL1,List<Parameter>PL2)
		{
			progressBar1.Maximum = PL1.Count + PL2.Count;
			foreach(var p in PL1)
			{
				int EID = p.Element.Id.IntegerValue;
				int TEID = p.Element.GetTypeId().IntegerValue;

				// First match: a target on the very same element. For example, a source on element
				// 12 goes to the target on element 12.
				Parameter P2 = PL2.Where(x => x.Element.Id.IntegerValue == EID).FirstOrDefault();

				if (P2 != null)
				{
					try
					{
						// The target's storage type chooses how the source is read; strings use
						// GetVal. A failing Set is swallowed and skipped, while finally still
						// advances the bar.
						if (P2.StorageType == StorageType.String)
						{
							P2.Set(GetVal(p));
						}
						if (P2.StorageType == StorageType.Double)
						{
							P2.Set(p.AsDouble());
						}
						if (P2.StorageType == StorageType.Integer)
						{
							P2.Set(p.AsInteger());
						}
						if (P2.StorageType == StorageType.ElementId)
						{
							P2.Set(p.AsElementId());
						}
					}
					catch (Exception e)
					{
						continue;
					}
					finally
					{
						progressBar1.Increment(1);
					}
				}
				else
				{
					// Second match: the source element is a type. Every target whose element has
					// that type receives the value, so type 12 copies to instances 30 and 31 if
					// both are of type 12.
					P2 = PL2.Where(x => x.Element.GetTypeId().IntegerValue == EID).FirstOrDefault();
					if (P2 != null)
					{
						// Every target whose type is the source takes the value.
						foreach (Parameter P3 in PL2.Where(x => x.Element.GetTypeId().IntegerValue == EID))
						{
							try
							{
								if (P3.StorageType == StorageType.String)
								{
									P3.Set(GetVal(p));
								}
								if (P3.StorageType == StorageType.Double)
								{
									P3.Set(p.AsDouble());
								}
								if (P3.StorageType == StorageType.Integer)
								{
									P3.Set(p.AsInteger());
								}
								if (P3.StorageType == StorageType.ElementId)
								{
									P3.Set(p.AsElementId());
								}
							}
							catch (Exception e)
							{
								continue;
							}
							finally
							{
								progressBar1.Increment(1);
							}
						}
					}
					else
					{
						// Third match: the target sits on the source element's own type. A source
						// with none of the three matches is skipped.
						P2 = PL2.Where(x => x.Element.Id.IntegerValue == TEID).FirstOrDefault();
						if (P2 != null)
						{
							try
							{
								if (P2.StorageType == StorageType.String)
								{
									P2.Set(GetVal(p));
								}
								if (P2.StorageType == StorageType.Double)
								{
									P2.Set(p.AsDouble());
								}
								if (P2.StorageType == StorageType.Integer)
								{
									P2.Set(p.AsInteger());
								}
								if (P2.StorageType == StorageType.ElementId)
								{
									P2.Set(p.AsElementId());
								}
							}
							catch (Exception e)
							{
								continue;
							}
							finally
							{
								progressBar1.Increment(1);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Non-string parameters are passed over without being set, but each one still advances the
		/// progress bar.
		/// </summary>
		public void SetStringParameters(string val, List<Parameter> PL2)
		{
			progressBar1.Maximum = PL2.Count;
			foreach (var P2 in PL2)
			{
				try
				{
					if (P2.StorageType == StorageType.String)
					{
						P2.Set(val);
					}
				}
				catch (Exception e)
				{
					continue;
				}
				finally
				{
					progressBar1.Increment(1);
				}
			}

		}

		/// <summary>
		/// Relies on the element ids in d being the same as in the document the parameters came
		/// from, which holds for a local or cloud copy of the same model.
		/// </summary>
		public List<Parameter>GetParametersFor(Document d, List<Parameter> PL, DataEx L)
		{
			List<Parameter> PL1 = new List<Parameter>();
			foreach(var P in PL)
			{
				ElementId ei = P.Element.Id;
				Element e = d.GetElement(ei);
				// An element not found in d, or without the parameter, is passed over.
				Parameter p = e == null ? null : FindParameter(e, L);
				if (p != null) PL1.Add(p);
			}
			return PL1;
		}

		/// <summary>
		/// A negative integer ID is cast to a BuiltInParameter, for example "-5" becomes
		/// (BuiltInParameter)(-5). A non-negative integer is looked up by SetName. Anything else is
		/// parsed as a shared-parameter Guid, and Guid's constructor throws if the text is not a
		/// GUID.
		/// </summary>
		public Parameter FindParameter(Element E, DataEx L)
		{
			int i = 0;
			if (int.TryParse(L.ID, out i))
			{
				if (i < 0)
				{
					return E.get_Parameter((BuiltInParameter)i);
				}
				else
				{
					return E.LookupParameter(L.SetName);
				}
			}
			else
			{
				return E.get_Parameter(new Guid(L.ID));
			}
		}

		/// <summary>
		/// Uses the raw string when it is non-empty, otherwise the formatted display value. A
		/// length parameter, for example, has no AsString value, so its value string is copied.
		/// </summary>
		public string GetVal(Parameter P)
		{
			if (!String.IsNullOrEmpty(P.AsString()))
			{
				return P.AsString();
			}
			else
			{
				return P.AsValueString();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ParCopy));
			progressBar1 = new ProgressBar();
			SuspendLayout();
			// 
			// progressBar1
			// 
			progressBar1.BackColor = SystemColors.ButtonHighlight;
			progressBar1.Cursor = Cursors.WaitCursor;
			progressBar1.Location = new System.Drawing.Point(17, 14);
			progressBar1.Margin = new Padding(3, 2, 3, 2);
			progressBar1.Name = "progressBar1";
			progressBar1.Size = new System.Drawing.Size(271, 19);
			progressBar1.Step = 1;
			progressBar1.Style = ProgressBarStyle.Continuous;
			progressBar1.TabIndex = 1;
			// 
			// ParCopy
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(302, 45);
			ControlBox = false;
			Controls.Add(progressBar1);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			Margin = new Padding(3, 2, 3, 2);
			MaximizeBox = false;
			Name = "ParCopy";
			Text = "Copying To Revit";
			ResumeLayout(false);
		}
	}

	public class CallBack : IOpenFromCloudCallback
	{

		/// <summary>
		/// Static, so one value governs every CallBack. True discards local changes and opens the
		/// latest version; false keeps local changes.
		/// </summary>
		public static bool Res {get;set;}
		public OpenConflictResult OnOpenConflict(OpenConflictScenario scenario)
		{
			if (Res)
			{
				return OpenConflictResult.DiscardLocalChangesAndOpenLatestVersion;
			}
			else
			{
				return OpenConflictResult.KeepLocalChanges;
			}
		}
	}
}
