// The example host: does Revit's part for one click on a ribbon button, and no more.
// mono Host.exe <model.xml> <full command class name> [<answers file>]
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: mono Host.exe <model.xml> <full command class name> [<answers file>]");
            return 2;
        }
        if (args.Length > 2)
            foreach (string line in File.ReadAllLines(args[2]).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
                StandIn.Answers.Enqueue(line);
        // 1. The model becomes the active document.
        UIApplication app = StandIn.Open(args[0]);
        // 2. Revit creates the button's command class by name and runs it.
        Assembly addin = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObbeBex.dll"));
        var command = (IExternalCommand)Activator.CreateInstance(addin.GetType(args[1], true));
        string message = "";
        Result result = command.Execute(new ExternalCommandData(app), ref message, new ElementSet());
        // 3. While a window of the add-in is open the user works in it; raised external events
        //    run on this loop, as Revit runs them when idle.
        if (Application.OpenForms.Count > 0) StandIn.AnswerMessageBoxes();
        while (Application.OpenForms.Count > 0)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        // 4. What Revit would show, and the changed model.
        Console.WriteLine("Result: " + result + (string.IsNullOrEmpty(message) ? "" : " (" + message + ")"));
        try { if (Clipboard.ContainsText()) Console.WriteLine("Clipboard: " + Clipboard.GetText()); } catch (Exception) { }
        string output = Path.ChangeExtension(args[0], null) + ".out.xml";
        app.ActiveUIDocument.Document.SaveAs(output);
        Console.WriteLine("Model written to " + output);
        return 0;
    }
}
