// Does Navisworks' part for the plug-in: opens the model file named on the command line, loads the
// plug-in class marked [Plugin] and presses its ribbon button, as Navisworks does.
using System;
using System.Linq;
using System.Reflection;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Plugins;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: NavisworksHost <model.json>");
            return 2;
        }
        Document doc = ModelFile.Open(args[0]);
        Type pluginType = Assembly.Load("NavisworksELBETO").GetTypes().Single(t => t.GetCustomAttribute<PluginAttribute>() != null);
        var plugin = (CommandHandlerPlugin)Activator.CreateInstance(pluginType, true);
        int result = plugin.ExecuteCommand("ID_Button_LzExport");
        Console.WriteLine("Exported " + doc.Title + " into " + NavisworksELBETO.ExportSetData_Common.exportSetData.strOutputPath);
        return result;
    }
}
