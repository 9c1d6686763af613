/*
 * Stores the Text of registered WinForms controls, and also plain key/value strings, in an XML
 * file, under an element named after the form below Root. CheckConfigDoc reads or creates the
 * document once and caches it in _xmlDoc, which every public method then shares; each save writes
 * the whole document back to _filePath. Controls must be registered through RememberControl before
 * SaveControlStates or LoadControlStates can act on them. A GroupBox is stored as a node holding a
 * Groupbox marker, and its child controls are written as sibling nodes directly under the form
 * node.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System;

namespace JALNENIA.BIM.RevitCommonLib
{
    public class ControlMemory
    {
        private readonly Form _form;
        private readonly string _filePath;

        /// <summary>
        /// Loaded once and then reused, so later changes to the file on disk are not seen by this
        /// instance.
        /// </summary>
        private XmlDocument _xmlDoc;

        /// <summary>
        /// False when the file did not exist at load; the private SaveControlStates then appends
        /// nodes without looking for older ones. It becomes true once the file is loaded or saved.
        /// </summary>
        private bool _hasMemory;

        /// <summary>
        /// Keyed by control Name, which is also the XML element name used for that control.
        /// </summary>
        internal Dictionary<string, Control> _memory;
        /// <summary>
        /// 用于对窗口上的控件的控制状态进行记录，以便于在下次启动窗口时加载之前的控制状态。
        /// </summary>
        /// <param name="form">需要记录状态的窗口</param>
        /// <param name="filePath">用于保存状态的XML文件</param>
        public ControlMemory(Form form, string filePath)
        {
            _form = form;
            _filePath = filePath;
            _memory = new Dictionary<string, Control>();
        }
        /// <summary>
        /// 对该控件的状态进行记录，以便下次加载。该控件必须属于绑定给该类型的窗口。
        /// </summary>
        /// <param name="control">需要记录状态的控件</param>
        public void RememberControl(Control control)
        {
            // Dictionary.Add throws if a control with the same Name is already registered.
            _memory.Add(control.Name, control);
        }

        /// <summary>
        /// 加载窗口上已记住的所有控件的状态
        /// </summary>
        public void LoadControlStates()
        {
            // Get the last correct value of control
            CheckConfigDoc();
            // When the file has no node for this form, the private overload returns at once and
            // the controls keep their current values.
            LoadControlStates(_xmlDoc.SelectSingleNode("Root/" + _form.Name), _memory);
        }
        /// <summary>
        /// 加载该窗口上已经记住的控件的状态
        /// </summary>
        public string LoadControlStates(Control control)
        {
            // Get the last correct value of control
            CheckConfigDoc();
            // Passes only the entry whose value is this control, so the result is that control's
            // stored Value, or "" when the form node is missing or the control was never
            // registered.
            return GetControlState(_xmlDoc.SelectSingleNode("Root/" + _form.Name), _memory.Where(m => m.Value == control).ToDictionary(m => m.Key, m => m.Value));
        }

        /// <summary>
        /// 保存当前窗口上已经记录的控件的状态
        /// </summary>
        public void SaveControlStates()
        {
            CheckConfigDoc();
            var xmlDoc = CheckConfigDoc();
            // On the first save for this form the element is created detached, and a null
            // ParentNode marks that case.
            var xmlNode = xmlDoc.SelectSingleNode("Root/" + _form.Name) ?? xmlDoc.CreateElement(_form.Name);
            if (xmlNode.ParentNode == null)
                xmlDoc.SelectSingleNode("Root").AppendChild(xmlNode);
            // Runs after the form node is attached, because the private overload looks it up
            // through Root/FormName.
            SaveControlStates(_memory);
            _xmlDoc.Save(_filePath);
            // Makes later saves replace existing control nodes instead of appending duplicates.
            _hasMemory = true;
        }

        /// <summary>
        /// Stores value.ToString() as the Value attribute of a child element named key, replaces
        /// any earlier node with that key, and writes the file at once. CreateElement throws if key
        /// is not a valid XML name.
        /// </summary>
        public void SaveKeyValue<T>(string key, T value)
        {
            var xmlDoc = CheckConfigDoc();
            var xmlNode = xmlDoc.SelectSingleNode("Root/" + _form.Name) ?? xmlDoc.CreateElement(_form.Name);
            var xmlChildNode = xmlDoc.CreateElement(key);
            xmlChildNode.SetAttribute("Value", value.ToString());
            var oldNode = xmlNode.SelectSingleNode(key);
            if (oldNode != null)
                xmlNode.RemoveChild(oldNode);
            xmlNode.AppendChild(xmlChildNode);
            if (xmlNode.ParentNode == null)
                xmlDoc.SelectSingleNode("Root").AppendChild(xmlNode);
            _xmlDoc.Save(_filePath);
        }

        /// <summary>
        /// Same as SaveKeyValue&lt;T&gt; for many pairs, with a single file write at the end.
        /// </summary>
        public void SaveKeyValue(Dictionary<string,string> keyValueMap)
        {
            var xmlDoc = CheckConfigDoc();
            var xmlNode = xmlDoc.SelectSingleNode("Root/" + _form.Name) ?? xmlDoc.CreateElement(_form.Name);
            foreach (var kv in keyValueMap)
            {
                var xmlChildNode = xmlDoc.CreateElement(kv.Key);
                xmlChildNode.SetAttribute("Value", kv.Value.ToString());
                var oldNode = xmlNode.SelectSingleNode(kv.Key);
                if (oldNode != null)
                    xmlNode.RemoveChild(oldNode);
                xmlNode.AppendChild(xmlChildNode);
            }
            if (xmlNode.ParentNode == null)
                xmlDoc.SelectSingleNode("Root").AppendChild(xmlNode);
            _xmlDoc.Save(_filePath);
        }
        /// <summary>
        /// Returns the Value attribute stored under key for this form, or "" when the node or the
        /// attribute is missing.
        /// </summary>
        public string LoadValueByKey(string key)
        {
            var xmlDoc = CheckConfigDoc();
            var xmlNode = xmlDoc.CreateElement(_form.Name);
            var xmlChildNode = xmlDoc.CreateElement(key);
            xmlNode.AppendChild(xmlChildNode);
            // The form node is added only while the file has none, so reads add no duplicates.
            if (xmlDoc.SelectSingleNode("Root/" + _form.Name) == null)
                xmlDoc.SelectSingleNode("Root").AppendChild(xmlNode);
            XmlNode node = _xmlDoc.SelectSingleNode("Root/" + _form.Name + "/" + key);
            if (node != null && node.Attributes["Value"] != null)
            {
                return node.Attributes["Value"].Value;
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Returns an entry for every requested key, with "" for any that is missing; a key
        /// repeated in keys makes Add throw. A placeholder form node is added only to the in-memory
        /// document and reaches the file on the next save.
        /// </summary>
        public Dictionary<string,string> LoadValueByKey(params string[] keys)
        {
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            var xmlDoc = CheckConfigDoc();
            var xmlNode = xmlDoc.CreateElement(_form.Name);
            foreach (var key in keys)
            {
                var xmlChildNode = xmlDoc.CreateElement(key);
                xmlNode.AppendChild(xmlChildNode);
                XmlNode node = _xmlDoc.SelectSingleNode("Root/" + _form.Name + "/" + key);
                if (node != null && node.Attributes["Value"] != null)
                {
                    keyValuePairs.Add(key, node.Attributes["Value"].Value);
                }
                else
                {
                    keyValuePairs.Add(key, "");
                }
            }
            if (xmlDoc.SelectSingleNode("Root/" + _form.Name) == null)
                xmlDoc.SelectSingleNode("Root").AppendChild(xmlNode);
            
            return keyValuePairs;
        }

        /// <summary>
        /// Creates the cached document on the first call and returns it on every later call.
        /// </summary>
        private XmlDocument CheckConfigDoc()
        {
            if (_xmlDoc != null)
                return _xmlDoc;
            if (!File.Exists(_filePath))
            {
               
                _xmlDoc = new XmlDocument();
                // With no resolver, external resources referenced by the XML are not fetched when
                // it is loaded.
                _xmlDoc.XmlResolver = null;
                #region QZ
                string fileFloder = Path.GetDirectoryName(_filePath);
                if (!Directory.Exists(fileFloder))
                {
                    // Creating the directory now means a later Save to _filePath can write the
                    // file there.
                    Directory.CreateDirectory(fileFloder);
                }
                #endregion
                // The new document exists only in memory; the file and its Root element reach disk
                // on the first save.
                _xmlDoc.LoadXml("<Root></Root>");
                _hasMemory = false;

                return _xmlDoc;
            }

            _xmlDoc = new XmlDocument();
            _xmlDoc.XmlResolver = null;
            _xmlDoc.Load(_filePath);
            _hasMemory = true;
            return _xmlDoc;
        }

        /// <summary>
        /// For a GroupBox node it scans the same form node again with the group's child controls as
        /// the map, because SaveControlStates writes group children as siblings at form level.
        /// </summary>
        private void LoadControlStates(XmlNode xnodePre, Dictionary<string, Control> controlMap)
        {
            if (xnodePre == null)
                return;
            foreach (XmlNode node in xnodePre.ChildNodes)
            {
                // Group
                if (node.SelectSingleNode("Groupbox") != null)
                {
                    // After getting group control, get control of the next level
                    foreach (var control in controlMap)
                    {
                        if (control.Key == node.Name)
                        {
                            LoadControlStates(xnodePre, ((GroupBox)control.Value).Controls.Cast<Control>().ToDictionary(cc => cc.Name));
                        }
                    }
                }
                // Control
                else
                {
                    // Match the control on the form
                    foreach (var control in controlMap)
                    {
                        if (control.Key == node.Name)
                        {
                            // The property name comes from the Property child, and
                            // Convert.ChangeType turns the stored string into that property's
                            // type; e.g. Property "Text" with Value "300" sets Text to "300".
                            if (node.Attributes != null && control.Value.GetType().GetProperty(node.SelectSingleNode("Property").InnerText) != null)
                            {
                                control.Value.GetType().GetProperty(node.SelectSingleNode("Property").InnerText).SetValue(control.Value, Convert.ChangeType(node.Attributes["Value"].Value, control.Value.GetType().GetProperty(node.SelectSingleNode("Property").InnerText).PropertyType), null);
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the Value of the first node that matches a control in the map, searching group
        /// children the same way as LoadControlStates, or "" when nothing matches.
        /// </summary>
        private string GetControlState(XmlNode xnodePre, Dictionary<string, Control> controlMap)
        {
            if (xnodePre == null)
                return "";
            foreach (XmlNode node in xnodePre.ChildNodes)
            {
                // Group
                if (node.SelectSingleNode("Groupbox") != null)
                {
                    // After getting group control, get control of the next level
                    foreach (var control in controlMap)
                    {
                        if (control.Key == node.Name)
                        {
                            return GetControlState(xnodePre, ((GroupBox)control.Value).Controls.Cast<Control>().ToDictionary(cc => cc.Name));
                        }
                    }
                }
                // Control
                else
                {
                    // Match the control on the form
                    foreach (var control in controlMap)
                    {
                        if (control.Key == node.Name)
                        {
                            return node.Attributes["Value"].Value;
                        }
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Each control becomes an element named by its Name; e.g. a TextBox "txtWidth" holding
        /// "300" is written as &lt;txtWidth
        /// Value="300"&gt;&lt;Property&gt;Text&lt;/Property&gt;&lt;/txtWidth&gt;. Only a control
        /// whose type is exactly GroupBox is treated as a group.
        /// </summary>
        private void SaveControlStates(Dictionary<string, Control> controlMap)
        {
            foreach (var control in controlMap)
            {
                var xmlNode = _xmlDoc.CreateElement(control.Key);
                // if it's group, get control of the next level
                if (control.Value.GetType() == typeof(GroupBox))
                {
                    var xmlChildElement = _xmlDoc.CreateElement("Groupbox");
                    xmlNode.AppendChild(xmlChildElement);
                    SaveControlStates(((GroupBox)control.Value).Controls.Cast<Control>().ToDictionary(cc => cc.Name));
                }
                else
                {
                    var xmlChildElement = _xmlDoc.CreateElement("Property");
                    xmlChildElement.InnerText = "Text";
                    xmlNode.SetAttribute("Value", control.Value.Text);
                    xmlNode.AppendChild(xmlChildElement);
                }
                // With no earlier file the node is appended as is; otherwise any old node with the
                // same name is removed first, so each control keeps a single node.
                if (!_hasMemory)
                {
                    _xmlDoc.SelectSingleNode("Root/" + _form.Name).AppendChild(xmlNode);
                }
                else
                {
                    var tempNode = _xmlDoc.SelectSingleNode("Root/" + _form.Name);
                    var oldnode = tempNode.SelectSingleNode(xmlNode.Name);
                    if (oldnode != null)
                        tempNode.RemoveChild(oldnode);
                    tempNode.AppendChild(xmlNode);
                }
            }
        }

        int info = 0;
    }
}
