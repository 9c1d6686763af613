/*
 * Registers a Navisworks command plugin that adds a ribbon tab, laid out by NavisworksELBETO.xaml,
 * with one export button. Navisworks calls ExecuteCommand with the clicked command's ID, and only
 * "ID_Button_LzExport" starts CmdFile.LzExportData.
 */
using RevitNavisworks;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Plugins;
using Autodesk.Navisworks.Api.Interop.ComApi;
using Autodesk.Navisworks.Api.ComApi;

using System.Runtime.CompilerServices;
using PvLogiciels.dotNetProtector;

namespace NavisworksELBETO
{
    [Plugin("LzExport", "ADSK")]
    [RibbonLayout("NavisworksELBETO.xaml")]
    [RibbonTab("ID_CustomTab_LzExport", DisplayName = "理正模型轻量化")]
    [Command("ID_Button_LzExport", CanToggle = true,
         DisplayName = "数据导出", LargeIcon = "Export_S.png", Icon = "Export_S.png")]
    class LzMenuFile : CommandHandlerPlugin
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LzMenuFile()
        {
        }

        /// <summary>
        /// Every command name is reported as enabled, whether or not it is the export button.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public
        override CommandState CanExecuteCommand(string name)
        {
            return new CommandState(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public
        override bool CanExecuteRibbonTab(string name)
        {
            // Returning true for any name keeps the tab available whatever the document state.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public
        override int ExecuteCommand(string name, params string[] parameters)
        {
            // The ID must match the one in the Command attribute above; any other name does
            // nothing and still returns 0.
            if (name == "ID_Button_LzExport")
            {
                // 运行轻量化导出
                CmdFile.LzExportData();
            }
            return 0;
        }
    }
}
