/*
 * Builds Revit ribbon tabs, panels and buttons from an XML menu file, and lets buttons be looked
 * up or toggled later. The constructor loads the XML. CreateMenu then walks each config element
 * whose version attribute passes IsCreatRibbon, treats its children as tabs and their panel
 * children as panels, and hands every item node to CreateItem. CreateItem turns nodes into
 * RibbonItemData through CreateRibbonItemData and adds them singly or as stacks. SetRibbonItemInfo
 * then applies availability, images, tooltip and help read from child elements. Push buttons with
 * a switchTo child get a SwitchPushButton in the static SwitchPushButtonMap, which holds both
 * looks and swaps them on each Switch call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using System.Xml.Linq;
using System.IO;

namespace JALNENIA.BIM.RevitCommonLib
{
    /// <summary>
    /// 菜单对象
    /// </summary>
    public class LzRibbonMenu
    {
        /// <summary>
        /// Assembly path given to every PushButtonData and ToggleButtonData built here, so each
        /// className read from the XML must name a command class in this assembly.
        /// </summary>
        private readonly string ASSEMBLY_LOCATION;
        /// <summary>
        /// A path whose directory holds the icons; SetImage uses only Path.GetDirectoryName of it.
        /// </summary>
        private readonly string IMAGE_LOCATION;
        private readonly string MENU_CONFIG;
        private Autodesk.Revit.UI.UIControlledApplication m_uiconapp;
        /// <summary>
        /// 配置菜单
        /// </summary>
        private XDocument m_xdoc = null;

        /// <summary>
        /// pushbutton应定义在一个map中，以便让每个pushbutton都可以通过“button名字”查找所有其他button，从而有可能操纵别的button。
        /// </summary>
        public static Dictionary<string, SwitchPushButton> SwitchPushButtonMap { get; set; } = new Dictionary<string, SwitchPushButton>();

        /// <summary>
        /// revit的运行版本
        /// </summary>
        private readonly string REVIT_RUNVERSION;

        /// <summary>
        /// 构造函数(目前不支持菜单的在线升级功能)
        /// </summary>
        /// <param name="application">UIControlledApplication</param>
        /// <param name="menuConfigFile">菜单配置文件</param>
        /// <param name="assemblyLocation">路径.</param>
        /// <param name="imageLocation">图片位置</param>
        /// <param name="strVersion">revit的运行版本</param>
        public LzRibbonMenu(UIControlledApplication application, string menuConfigFile, string assemblyLocation, string imageLocation, string strVersion)
        {
            // The XML is loaded here, so a missing or malformed menu file throws from the
            // constructor rather than from CreateMenu.
            m_xdoc = XDocument.Load(menuConfigFile);
            m_uiconapp = application;
            ASSEMBLY_LOCATION = assemblyLocation;
            IMAGE_LOCATION = imageLocation;
            MENU_CONFIG = menuConfigFile;
            REVIT_RUNVERSION = strVersion;
        }
        /// <summary>
        /// 创建ribbonMenu菜单
        /// </summary>
        public void CreateMenu()
        {
            // Replacing the static map drops the switch buttons registered by any earlier
            // CreateMenu call, so lookups only see buttons of the latest menu.
            SwitchPushButtonMap = new Dictionary<string, SwitchPushButton>();
            foreach (var n in m_xdoc.Root.Elements("config"))
            {
                if (IsCreatRibbon(n))
                {
                    // Every child element of a config node is treated as a tab, whatever its
                    // element name.
                    foreach (var tab in n.Elements())
                    {
                        var tabName = tab.Get("name");
                        var tabCaption = tab.Get("caption");
                        try
                        {
                            // Any exception here, for example when the tab already exists, is
                            // ignored so that panels can still be added to that tab.
                            m_uiconapp.CreateRibbonTab(tabName);
                        }
                        catch{}
                        //创建ribbonPanel
                        foreach (var panel in tab.Elements("panel"))
                        {
                            var panelName = panel.Get("name");
                            var panelCaption = panel.Get("caption");
                            //创建panel
                            var ribbonPanel = m_uiconapp.CreateRibbonPanel(tabName, panelName);

                            // Each child of a panel node goes to CreateItem in document order,
                            // which is the order the items appear on the panel.
                            foreach (var item in panel.Elements())
                            {
                                CreateItem(ribbonPanel, item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 判断是否创建菜单
        /// </summary>
        /// <param name="xElement">对应的节点</param>
        /// <returns></returns>
        private bool IsCreatRibbon(XElement xElement)
        {
            //获得配置的revit版本号
            double cfgRevitVersion = Convert.ToDouble(xElement.Get("version"));
            //获得读取的revit版本号
            double reaRevitVersion = Convert.ToDouble(REVIT_RUNVERSION);

            // Below 19 the two tests together accept any running version, e.g. configured 18
            // returns true for running 2020 and for running 17. From 19 up only an exact match
            // counts, so configured 2020 loads only when the running version string converts to
            // 2020.
            if (cfgRevitVersion < 19)
            {
                //大于cfgRevitVersion的版本全部加载菜单
                if (reaRevitVersion > cfgRevitVersion) return true;

                //小于等于此版本的加载菜单
                if (reaRevitVersion <= cfgRevitVersion) return true;
            }
            else
            {
                //19版本以上的版本搭载此版本.
                if (reaRevitVersion == cfgRevitVersion) return true;
            }

            // Reached only when the configured version is 19 or more and differs from the running
            // one.
            return false;
        }

        /// <summary>
        /// 创建Ribbon项目
        /// </summary>
        /// <param name="panel"></param>
        /// <param name="itemNode"></param>
        private void CreateItem(RibbonPanel panel, XElement itemNode)
        {
            // A stack node becomes one stacked group; its separator children are ignored and only
            // the first three other children are used.
            if (itemNode.Name.LocalName == "stack")
            {
                var stackNodes = itemNode.Elements().Where(n => n.Name.LocalName != "separator").Take(3).ToList();
                IList<RibbonItem> stackedItems = null;
                // AddStackedItems has forms for two and three items, so a stack with zero or one
                // usable child adds nothing and returns below.
                if (stackNodes.Count == 2)
                {
                    stackedItems = panel.AddStackedItems(CreateRibbonItemData(stackNodes[0]), CreateRibbonItemData(stackNodes[1]));
                }
                else if (stackNodes.Count == 3)
                {
                    stackedItems = panel.AddStackedItems(CreateRibbonItemData(stackNodes[0]), CreateRibbonItemData(stackNodes[1]), CreateRibbonItemData(stackNodes[2]));
                }
                if (stackedItems == null) return;
                // Returned items are paired with their nodes by index; pulldown buttons are filled
                // with their child buttons before the shared settings are applied.
                for (int i = 0; i < stackedItems.Count && i < stackNodes.Count; i++)
                {
                    if (stackedItems[i] is PulldownButton pulldownButton) FillPulldownButton(pulldownButton, stackNodes[i]);
                    SetRibbonItemInfo(stackedItems[i], stackNodes[i]);
                }
            }
            else if (itemNode.Name.LocalName != "separator")
            {
                // Single items go straight onto the panel; a lowercase separator node at this
                // level is skipped by the test above.
                var item = panel.AddItem(CreateRibbonItemData(itemNode));
                if (item is PulldownButton pulldownButton) FillPulldownButton(pulldownButton, itemNode);
                SetRibbonItemInfo(item, itemNode);
            }
        }
        /// <summary>
        /// 填充PulldownButton
        /// </summary>
        /// <param name="pulldownButton"></param>
        /// <param name="itemNode"></param>
        private void FillPulldownButton(PulldownButton pulldownButton, XElement itemNode)
        {
            // Only child elements whose name equals the text of RibbonItemType.PulldownButton
            // become entries, each a push button running its className from ASSEMBLY_LOCATION.
            foreach (var item in itemNode.Elements(RibbonItemType.PulldownButton.ToString()))
            {
                PushButtonData pushButtonData = new PushButtonData(item.Get("name"), item.Get("text"), ASSEMBLY_LOCATION, item.Get("className"));
                pulldownButton.AddPushButton(pushButtonData);
            }
        }
        /// <summary>
        /// 填充ComboBox
        /// </summary>
        /// <param name="comboBox"></param>
        /// <param name="itemNode"></param>
        private void FillComboBox(ComboBox comboBox, XElement itemNode)
        {
            // Members come from the same PulldownButton-named children, using only their name and
            // text attributes.
            foreach (var item in itemNode.Elements(RibbonItemType.PulldownButton.ToString()))
            {
                var member = new ComboBoxMemberData(item.Get("name"), item.Get("text"));
                comboBox.AddItem(member);
            }
        }
        /// <summary>
        /// 填充RadioButtonGroup
        /// </summary>
        /// <param name="radioButtonGroup"></param>
        /// <param name="itemNode"></param>
        private void FillRadioButtonGroup(RadioButtonGroup radioButtonGroup, XElement itemNode)
        {
            // Each PulldownButton-named child becomes a toggle button bound to its className in
            // ASSEMBLY_LOCATION.
            foreach (var item in itemNode.Elements(RibbonItemType.PulldownButton.ToString()))
            {
                ToggleButtonData toggleButtonData = new ToggleButtonData(item.Get("name"), item.Get("text"), ASSEMBLY_LOCATION, item.Get("className"));
                radioButtonGroup.AddItem(toggleButtonData);
            }
        }
        /// <summary>
        /// 填充Stack
        /// </summary>
        /// <param name="panel"></param>
        /// <param name="itemNode"></param>
        private void FillStack(RibbonPanel panel, XElement itemNode)
        {
            // Nodes with the listed names add nothing when met directly. For a separator, the
            // first following sibling with one of those names is added instead. Any other node is
            // added as itself.
            switch (itemNode.Name.LocalName)
            {
                case "pushbutton":
                case "splitbutton":
                case "pulldown":
                case "combobox":
                case "textbox":
                case "radioGroup":
                    //出现嵌套三级的情况，只读取第一级的
                    break;
                case "separator":
                    //出现两级分隔符，只显示第一个分隔符
                    foreach (var item in itemNode.ElementsAfterSelf())
                    {
                        if (item.Name.LocalName == "pushbutton" || item.Name.LocalName == "splitbutton" ||
                            item.Name.LocalName == "pulldown" || item.Name.LocalName == "combobox" ||
                            item.Name.LocalName == "textbox" || item.Name.LocalName == "radioGroup")
                        {
                            // The cast yields null for items that are not push buttons, and
                            // SetRibbonItemInfo then returns without changes.
                            var button = panel.AddItem(CreateRibbonItemData(item)) as PushButton;
                            SetRibbonItemInfo(button, item);
                            // Only the first matching sibling is added.
                            break;
                        }
                    }
                    break;
                default:
                    var stackItem = panel.AddItem(CreateRibbonItemData(itemNode));
                    SetRibbonItemInfo(stackItem, itemNode);
                    break;
            }
        }
        /// <summary>
        /// 创建RibbonData信息
        /// </summary>
        /// <param name="itemNode">item项</param>
        /// <returns>RibbonItemData</returns>
        private RibbonItemData CreateRibbonItemData(XElement itemNode)
        {
            RibbonItemType type = RibbonItemType.None;
            // The element's local name must parse as a RibbonItemType member with case-sensitive
            // matching, e.g. PushButton; other names give null.
            if (Enum.TryParse<RibbonItemType>(itemNode.Name.LocalName, out type))
            {
                return CreateRibbonItemData(type, itemNode);
            }
            return null;
        }
        /// <summary>
        /// 创建RibbonData信息
        /// </summary>
        /// <param name="type">RibbonItemType</param>
        /// <param name="itemNode">item项</param>
        /// <returns>RibbonItemData</returns>
        private RibbonItemData CreateRibbonItemData(RibbonItemType type, XElement itemNode)
        {
            RibbonItemData itemData = null;
            // Only PushButton, PulldownButton and Separator produce data; every other type leaves
            // itemData null.
            switch (type)
            {
                case RibbonItemType.PushButton:
                    // name becomes the item's Name, later matched by RetrieveItemByName and used
                    // as the SwitchPushButtonMap key; text is the visible caption.
                    itemData = new PushButtonData(itemNode.Get("name"), itemNode.Get("text"), ASSEMBLY_LOCATION, itemNode.Get("className"));
                    break;
                case RibbonItemType.PulldownButton:
                    itemData = new PulldownButtonData(itemNode.Get("name"), itemNode.Get("text"));
                    break;
                case RibbonItemType.Separator:
                    itemData = new SeparatorData();
                    break;
            }
            return itemData;
        }
        /// <summary>
        /// 设置Ribbon详细信息
        /// </summary>
        /// <param name="item">RibbonItem</param>
        /// <param name="itemNode">item项</param>
        private void SetRibbonItemInfo(RibbonItem item, XElement itemNode)
        {
            // Accepts the null that FillStack's cast can pass on.
            if (item == null) return;

            if (!String.IsNullOrWhiteSpace(itemNode.Get("availabilityClassName")))
            {
                item.AvailabilityClassName = itemNode.Get("availabilityClassName");
            }
            // One image element feeds both LargeImage and Image, so the same file is used at both
            // sizes.
            var image = itemNode.Element("image");
            SetImage(item, "LargeImage", image, IMAGE_LOCATION);
            SetImage(item, "Image", image, IMAGE_LOCATION);
            SetText(item, "ToolTip", itemNode.Element("tooltip"));
            SetText(item, "LongDescription", itemNode.Element("help"));

            //Switch 按钮的setter
            if (item is PushButton)
            {
                // A switchTo child makes the button switchable. Its SwitchPushButton is stored
                // under the item's Name, replacing any earlier entry with that name.
                var switchNode = itemNode.Element("switchTo");
                if (switchNode != null)
                {
                    var switchedBtn = new SwitchPushButton(item as PushButton, switchNode, IMAGE_LOCATION);
                    LzRibbonMenu.SwitchPushButtonMap[item.Name] = switchedBtn;

                    // Only the exact lowercase value true hides the button at startup, and only
                    // for push buttons that also have a switchTo child.
                    if (itemNode.Get("invisibleAtStartup") == "true")
                    {
                        item.Visible = Autodesk.Revit.UI.Visibility.Invisible;
                    }
                }
            }
        }
        /// <summary>
        /// 设置图片
        /// </summary>
        /// <param name="item">RibbonItem</param>
        /// <param name="property">属性</param>
        /// <param name="imageNode">图片节点</param>
        /// <param name="imgLocation"></param>
        public static void SetImage(RibbonItem item, string property, XElement imageNode, string imgLocation)
        {
            // A missing node, an empty value or an absent file all leave the property unchanged
            // instead of failing.
            if (imageNode is null) return;

            string imgName = imageNode.Value;
            if (string.IsNullOrEmpty(imgName)) return;

            //小图片文件名为 XXX_16.png or XXX_16x16.png 
            //大图片文件名= XXX_32.png or XXX_32x32.png
            var strImg = $"{Path.GetDirectoryName(imgLocation)}\\{imgName}";
            if (!File.Exists(strImg)) return;

            // The property is found by name through reflection on the runtime type, so callers
            // pass the name of an existing settable property such as Image or LargeImage.
            item.GetType().GetProperty(property)
                    .SetValue(item, new System.Windows.Media.Imaging.BitmapImage(new System.Uri(strImg)), null);
        }
        /// <summary>
        /// 设置文本信息
        /// </summary>
        /// <param name="item">RibbonItem</param>
        /// <param name="property">属性</param>
        /// <param name="textNode">文本节点</param>
        public static void SetText(RibbonItem item, string property, XElement textNode)
        {
            // A missing node leaves the property as is; otherwise the node's text is written
            // through reflection, which is also how SwitchPushButton changes ItemText.
            if (textNode is null) return;
            item.GetType().GetProperty(property).SetValue(item, textNode.Value, null);
        }

        /// <summary>
        /// 根据tab、panel和item的名字查找ribbon项
        /// </summary>
        /// <param name="application">UIApplication或UIControlledApplication</param>
        /// <param name="tabName"></param>
        /// <param name="panelName"></param>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public static RibbonItem RetrieveItemByName(object application, string tabName, string panelName, string itemName)
        {
            List<RibbonPanel> panels = null;
            try
            {
                // Both Revit application types expose GetRibbonPanels; any other object leaves
                // panels null and the method returns null.
                if (application is UIApplication uiApp)
                {
                    panels = uiApp.GetRibbonPanels(tabName);
                }
                else if (application is UIControlledApplication uiConApp)
                {
                    panels = uiConApp.GetRibbonPanels(tabName);
                }
            }
            catch
            {
                // An exception from GetRibbonPanels, such as for an unknown tab name, is reported
                // as not found.
                return null;
            }
            if (panels == null) return null;

            var panel = panels.FirstOrDefault(p => p.Name == panelName);
            if (panel == null) return null;

            // Compares each item's Name, which is the name attribute from the XML, and returns the
            // first hit.
            return panel.GetItems().FirstOrDefault(i => i.Name == itemName);
        }
        public static RibbonItem RetrieveItemByName(object application, string menuConfig, string itemName)
        {
            // The menu file is read again on every call, independent of any LzRibbonMenu instance.
            var xDoc = XDocument.Load(menuConfig);
            // The first element at any depth under any panel whose name attribute equals itemName
            // is used, so with duplicate names the earliest in document order wins.
            var item = xDoc.Root.Descendants("panel")
                .Descendants()
                .FirstOrDefault(n => n.Get("name") == itemName);

            if (item != null && item.Parent != null)
            {
                // The panel is found by walking up, so items nested in stacks or pulldowns still
                // resolve; the tab name comes from the panel's parent.
                var panelNode = FindPanelNode(item);
                if (panelNode != null && panelNode.Parent != null)
                {
                    var tabName = panelNode.Parent.Get("name");
                    var panelName = panelNode.Get("name");

                    return RetrieveItemByName(application, tabName, panelName, itemName);
                }
            }
            return null;
        }
        private static XElement FindPanelNode(XElement itemNode)
        {
            // Climbs one parent at a time; reaching past the root without finding a panel gives
            // null.
            if (itemNode is null) return null;

            if (itemNode.Name.LocalName == "panel") return itemNode;

            return FindPanelNode(itemNode.Parent);
        }
    }
    /// <summary>
    /// SwitchPushButton
    /// </summary>
    public class SwitchPushButton
    {
        private Autodesk.Revit.UI.PushButton m_pushButton;
        private XElement m_contentNode1;
        private XElement m_contentNode2;
        /// <summary>
        /// Starts true while the button shows its own look. When true, Switch applies
        /// m_contentNode1, the switchTo look; when false it applies m_contentNode2. It then flips.
        /// </summary>
        private bool m_status = true; // true=showing Icon1+Text1
        // false=showing Icon2+Text2
        private string m_imgLocation;
        /// <summary>
        /// Reads the live caption, so it reflects the latest Switch.
        /// </summary>
        public string CurrentText
        {
            get
            {
                return m_pushButton.ItemText;
            }
        }
        /// <summary>
        /// Passes straight through to the wrapped button's Enabled.
        /// </summary>
        public bool Enabled
        {
            get => m_pushButton.Enabled;
            set => m_pushButton.Enabled = value;
        }
        public SwitchPushButton(Autodesk.Revit.UI.PushButton pushButton, XElement switchNode, string imgLocation)
        {
            m_pushButton = pushButton;

            // Adding an element that already has a parent clones it, so the nodes keep their
            // children. The first holder gets the switched look, the second the button's own node
            // (its text is an attribute there), so switching twice restores the original look.
            m_contentNode1 = new XElement("tmp");
            m_contentNode2 = new XElement("tmp");
            foreach (var n in switchNode.Elements().ToList())
            {
                try { m_contentNode1.Add(n); } catch { }
            }
            // The button's own node is switchNode.Parent, so its image, tooltip and help children
            // are copied here, along with the switchTo node itself.
            foreach (var n in switchNode.Parent.Elements().ToList())
            {
                try { m_contentNode2.Add(n); } catch { }
            }
            // SetElementValue adds or replaces a text child so Switch can read the caption the
            // same way for both looks.
            m_contentNode2.SetElementValue("text", switchNode.Parent.Get("text"));
            m_imgLocation = imgLocation;
        }
        public void Switch()
        {
            // Only the small Image is swapped; LargeImage keeps the look set when the menu was
            // built.
            if (m_status)
            {
                LzRibbonMenu.SetImage(m_pushButton, "Image", m_contentNode1.Element("image"), m_imgLocation);
                LzRibbonMenu.SetText(m_pushButton, "ToolTip", m_contentNode1.Element("tooltip"));
                LzRibbonMenu.SetText(m_pushButton, "LongDescription", m_contentNode1.Element("help"));
                LzRibbonMenu.SetText(m_pushButton, "ItemText", m_contentNode1.Element("text"));
            }
            else
            {
                LzRibbonMenu.SetImage(m_pushButton, "Image", m_contentNode2.Element("image"), m_imgLocation);
                LzRibbonMenu.SetText(m_pushButton, "ToolTip", m_contentNode2.Element("tooltip"));
                LzRibbonMenu.SetText(m_pushButton, "LongDescription", m_contentNode2.Element("help"));
                LzRibbonMenu.SetText(m_pushButton, "ItemText", m_contentNode2.Element("text"));
            }
            // Flipping after applying makes calls alternate: the first shows the switchTo look and
            // the second restores the original.
            m_status = !m_status;
        }
    }
}
