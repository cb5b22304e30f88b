/*
 * Helpers that play the host for the tests. Each test calls Open first, which resets the scripted
 * answers and open forms, and then runs commands and clicks handlers. Dir, the answer queue and
 * the log hook are static and shared, and the form list is process-wide, so the assembly turns off
 * parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObbeBex.Tests
{
    /// <summary>Does the host's part: opens a copy of a test model with scripted answers, runs a
    /// command as Revit does, and clicks in the add-in's windows.</summary>
    static class Run
    {
        public static string Dir;

        public static UIApplication Open(string model, params string[] answers)
        {
            // Each call gets a fresh folder, so one test's saved or written files never meet
            // another's. Every file of the output data folder is copied in, not just the model.
            Dir = Path.Combine(Path.GetTempPath(), "toolbox-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            foreach (string f in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data")))
                File.Copy(f, Path.Combine(Dir, Path.GetFileName(f)));
            // Forms left open by an earlier test are disposed so that Window<T> cannot return one
            // of them.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
            StandIn.Answers.Clear();
            foreach (string a in answers) StandIn.Answers.Enqueue(a);
            return StandIn.Open(Path.Combine(Dir, model));
        }

        public static Result Command(IExternalCommand command, UIApplication app)
        {
            string message = "";
            return command.Execute(new ExternalCommandData(app), ref message, new ElementSet());
        }

        public static void Answer(params string[] answers)
        {
            foreach (string a in answers) StandIn.Answers.Enqueue(a);
        }

        public static T Window<T>() where T : Form => Application.OpenForms.OfType<T>().Last();

        public static T Control<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        /// <summary>Clicks a button (its handler), then lets raised external events run.</summary>
        public static void Click(object form, string handler)
        {
            // The handler gets a null sender and empty EventArgs, so it must not depend on either.
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
            Idle();
        }

        /// <summary>What a run shows the user: picks, task dialogs, zooms.</summary>
        public static string Logged(Action run)
        {
            string log = "";
            StandIn.Log = s => log += s + "\n";
            try { run(); } finally { StandIn.Log = Console.WriteLine; }
            return log;
        }

        public static void Idle()
        {
            // Five rounds of message pumping with 5 ms pauses, about 25 ms in all; work that needs
            // longer is not waited for.
            for (int i = 0; i < 5; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(5); }
        }

        public static XYZ End(Document doc, int id, int end) => ((LocationCurve)doc.GetElement(new ElementId(id)).Location).Curve.GetEndPoint(end);

        public static Connector Conn(Document doc, int id, int index) =>
            (doc.GetElement(new ElementId(id)) is MEPCurve c ? c.ConnectorManager : ((FamilyInstance)doc.GetElement(new ElementId(id))).MEPModel.ConnectorManager)
            .Connectors.Cast<Connector>().First(x => x.Id == index);

        /// <summary>
        /// Revit keeps lengths in feet, and multiplying by 304.8 gives millimetres, so 5 ft reads
        /// 1524.
        /// </summary>
        public static double Length(Document doc, int id) => doc.GetElement(new ElementId(id)).LookupParameter("Length").AsDouble() * 304.8;
    }
}
