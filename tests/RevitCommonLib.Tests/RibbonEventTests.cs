/*
 * Checks the ribbon builder, ribbon item lookup, idle-time external events and FolderManager's
 * cache. LzRibbonMenu reads a menu XML of per-version config blocks and builds tabs, panels and
 * items on a UIControlledApplication. Commands and modeless handlers run only when
 * ExternalEvent.RunPending is called with the UI application.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.UI;
using JALNENIA.BIM.RevitCommonLib;
using Xunit;

namespace RevitCommonLib.Tests
{
    public class RibbonEventTests : TempFolderTest
    {
        // Under Mono an item node can't be added: SetRibbonItemInfo names WPF's BitmapImage.
        const string Menu = @"<menu>
  <config version='2020'><tab name='建模'><panel name='轴网'><separator /></panel><panel name='标注'><x name='btnDim' /></panel></tab></config>
  <config version='2021'><tab name='不建'><panel name='p' /></tab></config>
  <config version='18'><tab name='旧版'><panel name='p' /></tab></config>
</menu>";

        [Fact]
        public void RibbonTabsAndPanelsComeFromTheMenuFileAndItemsAreFoundByName()
        {
            string file = Path.Combine(dir, "menu.xml");
            File.WriteAllText(file, Menu);
            var app = new UIControlledApplication(h.Doc.Application);
            // Built for version "2020": the tabs of the 2020 and 18 blocks appear and the 2021 one
            // does not, so asking for its panels throws.
            new LzRibbonMenu(app, file, "A.dll", file, "2020").CreateMenu();

            Assert.Equal(new[] { "轴网", "标注" }, app.GetRibbonPanels("建模").Select(p => p.Name));
            // A separator adds no item to the panel.
            Assert.Empty(app.GetRibbonPanels("建模")[0].GetItems());
            Assert.Single(app.GetRibbonPanels("旧版"));
            Assert.Throws<ArgumentException>(() => app.GetRibbonPanels("不建"));

            // The item is added by hand, then found by name through the same menu file.
            var dim = app.GetRibbonPanels("建模")[1].AddItem(new PushButtonData("btnDim", "标注", "A.dll", "A.Dim"));
            Assert.Same(dim, LzRibbonMenu.RetrieveItemByName(h.UiApp, file, "btnDim"));
            Assert.Null(LzRibbonMenu.RetrieveItemByName(h.UiApp, file, "nothing"));
            // No tab is named "没有", so the lookup by tab, panel and name finds nothing.
            Assert.Null(LzRibbonMenu.RetrieveItemByName(app, "没有", "轴网", "btnDim"));

            // A stack holding a pulldown, which nests one button, m1, and a push button.
            File.WriteAllText(file, "<menu><config version='2020'><tab name='堆'><panel name='p'><stack><PulldownButton name='pd' text='P'><PulldownButton name='m1' text='M1' className='A.M1' /></PulldownButton><PushButton name='pb' text='B' className='A.B' /></stack></panel></tab></config></menu>");
            try { new LzRibbonMenu(app, file, "A.dll", file, "2020").CreateMenu(); }
            catch (FileNotFoundException) { } // Mono: the item's image names WPF, after the pulldown is filled.
            var pulldown = (PulldownButton)app.GetRibbonPanels("堆")[0].GetItems()[0];
            // The pulldown holds only its nested m1; pb is not in it.
            Assert.Equal(new[] { "m1" }, pulldown.GetItems().Select(i => i.Name));
        }

        [Fact]
        public void ModelessEventsRunTheirWorkWhenRevitIsIdle()
        {
            var log = new List<string>();
            // Handlers take the UI application, and the list records the order in which they run.
            var command = new LzExternalCommand(app => log.Add("command"));
            var modeless = new RevitModalLessEvent();
            modeless.AddCommandHandler(1, app => log.Add("one"));
            modeless.AddCommandHandler(2, app => log.Add("two"));
            // A second handler for id 2 replaces the first, so "two" never runs.
            modeless.AddCommandHandler(2, app => log.Add("two again"));
            command.Execute();
            modeless.CallCommand(2);
            Assert.Empty(log);
            // Neither Execute nor CallCommand runs anything at once. RunPending then runs the two
            // raised events and returns 2.
            Assert.Equal(2, ExternalEvent.RunPending(h.UiApp));
            // Id 7 has no handler, so nothing is added.
            modeless.CallCommand(7);
            ExternalEvent.RunPending(h.UiApp);
            Assert.Equal(new[] { "command", "two again" }, log);
        }

        [Fact]
        public void FolderManagerCacheIsReadBackWithItsCount()
        {
            foreach (var f in new[] { "门/M1.rfa", "门/单/M2.rfa", "Legacy/L.rfa", "窗/C1.rfa" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, f)));
                File.WriteAllText(Path.Combine(dir, f), "");
            }
            var manager = new FolderManager(dir);
            manager.FillPath(false);
            // An older cache, with no count line, is scanned again.
            string cache = Path.GetDirectoryName(typeof(FolderManager).Assembly.Location) + "\\ControlMemory";
            Directory.CreateDirectory(cache);
            // A file with the folder and one family path, but no count line.
            File.WriteAllLines(Path.Combine(cache, "Test.txt"), new[] { dir, Path.Combine(dir, "门", "M1.rfa") });
            manager.FillPath(true);
            var doors = new HashSet<RfaFolder> { new RfaFolder { Path = Path.Combine(dir, "门") } };
            // For the door folder with an empty name set, File mode counts 3 and NeglectCase
            // counts 1.
            Assert.Equal(3, FolderManager.GetCurrentRfaCount(new HashSet<string>(), doors, SearchMode.File));
            Assert.Equal(1, FolderManager.GetCurrentRfaCount(new HashSet<string>(), doors, SearchMode.NeglectCase));
        }
    }
}
