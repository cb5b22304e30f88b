// The example host: does Revit's part for clicks on ribbon buttons in one session, and no more.
// mono Host.exe <model.xml> <full command class name> [<answers file>]
// Later clicks come from standard input, one a line: <full command class name> [<answers file>].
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
        // 1. The model becomes the active document.
        UIApplication app = StandIn.Open(args[0]);
        Assembly addin = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObbeBex.dll"));
        Click(app, addin, args.Skip(1).ToArray());
        // 4. Later clicks of the same session, whose statics Revit keeps.
        string line;
        while (Console.IsInputRedirected && !string.IsNullOrWhiteSpace(line = Console.ReadLine()))
            Click(app, addin, line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries));
        // 5. What Revit would show, and the changed model.
        try { if (Clipboard.ContainsText()) Console.WriteLine("Clipboard: " + Clipboard.GetText()); } catch (Exception) { }
        string output = Path.ChangeExtension(args[0], null) + ".out.xml";
        app.ActiveUIDocument.Document.SaveAs(output);
        Console.WriteLine("Model written to " + output);
        return 0;
    }

    /// <summary>One click: the command class and its answers file.</summary>
    static void Click(UIApplication app, Assembly addin, string[] click)
    {
        StandIn.Answers.Clear();
        if (click.Length > 1)
            foreach (string line in File.ReadAllLines(click[1].Trim()).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
                StandIn.Answers.Enqueue(line);
        // 2. Revit creates the button's command class by name and runs it; a pick cancelled with
        //    Esc that the command lets out ends it as Cancelled.
        var command = (IExternalCommand)Activator.CreateInstance(addin.GetType(click[0], true));
        string message = "";
        Result result;
        try { result = command.Execute(new ExternalCommandData(app), ref message, new ElementSet()); }
        catch (Autodesk.Revit.Exceptions.OperationCanceledException) { result = Result.Cancelled; }
        // 3. While a window of the add-in is open the user works in it; raised external events
        //    run on this loop, as Revit runs them when idle.
        if (Application.OpenForms.Count > 0) StandIn.AnswerMessageBoxes();
        while (Application.OpenForms.Count > 0)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        Console.WriteLine("Result: " + result + (string.IsNullOrEmpty(message) ? "" : " (" + message + ")"));
    }
}
