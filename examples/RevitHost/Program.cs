// Does Revit's part for the library: starts a stand-in session with one open document and runs the
// external command whose class name is given, as Revit does when its button is pressed.
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

static class Program
{
    static int Main(string[] args)
    {
        var commands = typeof(JALNENIA.BIM.RevitCommonLib.RevitCommandBase).Assembly.GetTypes()
            .Where(t => typeof(IExternalCommand).IsAssignableFrom(t) && !t.IsAbstract).ToList();
        Type type = commands.FirstOrDefault(t => args.Length == 1 && (t.Name == args[0] || t.FullName == args[0]));
        if (type == null)
        {
            Console.Error.WriteLine("usage: RevitHost <command>, one of: " + string.Join(", ", commands.Select(t => t.Name)));
            return 2;
        }
        var app = new Autodesk.Revit.ApplicationServices.Application();
        var uiapp = new UIApplication(app) { ActiveUIDocument = new UIDocument(new Document(app)) };
        string message = "";
        Result result = ((IExternalCommand)Activator.CreateInstance(type)).Execute(new ExternalCommandData(uiapp), ref message, new ElementSet());
        ExternalEvent.RunPending(uiapp);
        Console.WriteLine(result + (message == "" ? "" : ": " + message));
        return result == Result.Succeeded ? 0 : 1;
    }
}
