/*
 * Keeps DataGridView state for one form in an XML file. Each public call first reloads the file
 * through CheckConfigDoc, which returns null when the file is missing so that the call does
 * nothing, and which rebuilds the file from the form when it cannot be parsed. The call then
 * selects the /config/Form nodes whose Name equals the form's name and hands each to the grid's
 * LoadControlState or SaveControlState; the save methods then write the whole document back. Both
 * list-based load overloads share _hasMemory, so on one instance only the first of them to find a
 * node loads anything.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Linq;
using System.Runtime.CompilerServices;


namespace JALNENIA.BIM.RevitCommonLib
{
    public class MemoryControl
    {
        # region 变量定义

        /// <summary>
        /// Its Name selects this form's nodes, and its SaveConfig rebuilds the file when the file
        /// cannot be read.
        /// </summary>
        private readonly Form _form;

        private readonly string _filePath;

        private XmlDocument _xmlDoc;

        /// <summary>
        /// Set once a list-based load has applied a node and never cleared, so later list-based
        /// loads on this instance skip.
        /// </summary>
        private bool _hasMemory;

        # endregion

        # region 构造函数
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MemoryControl(Form form, string filePath)
        {
            this._form = form;

            this._filePath = filePath;

            this._xmlDoc = new XmlDocument();

            // With no resolver, loading fetches no external DTDs or entities.
            this._xmlDoc.XmlResolver = null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RememberControl(DataGridView dgvControl)
        {
            XmlDocument doc = this.CheckConfigDoc(dgvControl);

            if (doc == null) return;

            // The form name is placed inside a single-quoted XPath literal, so a name containing
            // an apostrophe makes SelectNodes throw an XPathException.
            XmlNodeList xnlList = doc.SelectNodes(string.Format("/config/Form[@Name='{0}']", this._form.Name));

            foreach (XmlNode xmlNode in xnlList)
            {
                XmlElement xmlEle = (XmlElement)xmlNode;

                string formName = xmlEle.GetAttribute("Name");

                if (this._form.Name == formName)
                {
                    dgvControl.LoadControlState(xmlNode);
                }

                // The whole document is saved once for each matching node.
                doc.Save(this._filePath);
            }
        }

        # endregion

        //假如doc不能解析，根据文件路径重新创建XmlDoc, 然后加载Form控件节点，dgvControl不为空则会更新datagridview状态

        # region 功能函数

        /// <summary>
        /// 假如doc不能解析，根据文件路径重新创建XmlDoc, 然后加载Form控件节点，dgvControl不为空则会更新datagridview状态
        /// </summary>
        /// <param name="dgvControl"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private XmlDocument CheckConfigDoc(DataGridView dgvControl)
        {
            // A missing file is not created here; callers get null and return.
            if (File.Exists(this._filePath) == false) return null;

            try
            {
                if (this._xmlDoc == null)
                {
                    this._xmlDoc = new XmlDocument();

                    this._xmlDoc.XmlResolver = null;
                }

                // The same XmlDocument is reloaded from disk on every call, which discards any
                // changes not yet saved.
                this._xmlDoc.Load(this._filePath);
            }
            catch
            {
                // Any load failure deletes the file and replaces the document with the one
                // _form.SaveConfig writes. The grid's state is added to it only on load calls,
                // because the save methods pass null.
                if (File.Exists(this._filePath))
                    File.Delete(this._filePath);

                this._xmlDoc = this._form.SaveConfig(this._filePath);

                if (dgvControl != null)
                    dgvControl.SaveControlState(this._xmlDoc);
            }

            return this._xmlDoc;

        }

        # endregion

        //根据参数加载控件状态
        #region 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadControlStates(DataGridView dgvControl, int indexKey, int indexValue)
        {
            // Unlike the list-based overloads, this one ignores _hasMemory, so every call applies
            // the stored state again.
            XmlDocument doc = this.CheckConfigDoc(dgvControl);

            if (doc == null) return;

            XmlNodeList xnl_List = doc.SelectNodes(string.Format("/config/Form[@Name='{0}']", this._form.Name));

            foreach (XmlNode xnodePre in xnl_List)
            {
                this.LoadControlStates(dgvControl, xnodePre, indexKey, indexValue);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadControlStates(DataGridView dgvControl, XmlNode xnodePre, int indexKey, int indexValue)
        {
            if (xnodePre == null) return;

            string formName = ((XmlElement)xnodePre).GetAttribute("Name");

            if (formName == this._form.Name)
            {
                dgvControl.LoadControlState(xnodePre, indexKey, indexValue);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadControlStates(DataGridView dgvControl, List<int> indexKeys, List<int> indexValues)
        {
            XmlDocument doc = this.CheckConfigDoc(dgvControl);

            if (doc == null) return;

            XmlNodeList xnl_List = doc.SelectNodes(string.Format("/config/Form[@Name='{0}']", this._form.Name));

            foreach (XmlNode xnodePre in xnl_List)
            {
                this.LoadControlStates(dgvControl, xnodePre, indexKeys, indexValues);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadControlStates(DataGridView dgvControl, XmlNode xnodePre, List<int> indexKeys, List<int> indexValues)
        {
            if (xnodePre == null) return;

            string formName = ((XmlElement)xnodePre).GetAttribute("Name");

            // Only the first matching node applied on this instance counts; with two Form nodes of
            // the same name, the second is skipped.
            if ((formName == this._form.Name) && (this._hasMemory == false))
            {
                this._hasMemory = true;

                dgvControl.LoadControlState(xnodePre, indexKeys, indexValues);
            }
        }

        /// <summary>
        /// 从记忆（配置）文件中加载控件状态，表单，DataGridView。
        /// </summary>
        /// <param name="dgvControl"></param>
        /// <param name="indexs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LoadControlStates(DataGridView dgvControl, List<int> indexs)
        {
            XmlDocument doc = this.CheckConfigDoc(dgvControl);

            if (doc == null) return false;

            XmlNodeList xnl_List = doc.SelectNodes(string.Format("/config/Form[@Name='{0}']", this._form.Name));

            bool hasMemory = false;
            foreach (XmlNode xnodePre in xnl_List)
            {
                // hasMemory is overwritten for each node, so the result comes from the last
                // matching node. With two such nodes on a fresh instance, the first loads and
                // gives true, the second is skipped and gives false, and false is returned.
                hasMemory = this.LoadControlStates(dgvControl, xnodePre, indexs);
            }
            return hasMemory;
        }

        /// <summary>
        /// 逐个从记忆（配置）文件中加载控件状态，表单，DataGridView。
        /// </summary>
        /// <param name="dgvControl"></param>
        /// <param name="xnodePre"></param>
        /// <param name="indexs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadControlStates(DataGridView dgvControl, XmlNode xnodePre, List<int> indexs)
        {
            if (xnodePre == null) return false;

            string formName = ((XmlElement)xnodePre).GetAttribute("Name");

            bool hasMemory = false;

            if ((formName == this._form.Name) && (this._hasMemory == false))
            {
                hasMemory = true;

                this._hasMemory = true;

                dgvControl.LoadControlState(xnodePre, indexs);

            }
            return hasMemory;
        }
        #endregion

        // 根据参数保存控件状态
        #region
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveControlStates(DataGridView dgvControl, int indexKey, int indexValue)
        {
            XmlDocument doc = this.CheckConfigDoc(null);

            if (doc == null)
            {
                return;
            }

            XmlNodeList xnl_List = doc.SelectNodes(string.Format("/config/Form[@Name='{0}']", this._form.Name));

            // When the file has no node for this form, RememberControl runs instead; it reloads
            // the same document and applies any node it finds, and the document is then saved
            // below.
            if (xnl_List == null || xnl_List.Count <= 0)
            {
                this.RememberControl(dgvControl);
            }
            else
            {
                foreach (XmlNode xmlNode in xnl_List)
                {
                    string formName = ((XmlElement)xmlNode).GetAttribute("Name");

                    if (formName == this._form.Name)
                    {
                        dgvControl.SaveControlState(xmlNode, indexKey, indexValue);
                    }
                }
            }

            doc.Save(this._filePath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveControlStates(DataGridView dgvControl, List<int> indexKeys, List<int> indexValues)
        {
            XmlDocument doc = this.CheckConfigDoc(null);

            if (doc == null) return;

            XmlNodeList xnl_List = doc.SelectNodes(string.Format("/config/Form[@Name='{0}']", this._form.Name));

            // Unlike the single-index overload, the list-based saves return without writing when
            // the form has no node.
            if (xnl_List == null || xnl_List.Count <= 0)
            {
                return;
            }

            foreach (XmlNode xmlNode in xnl_List)
            {
                string formName = ((XmlElement)xmlNode).GetAttribute("Name");

                if (formName == this._form.Name)
                {
                    dgvControl.SaveControlState(xmlNode, indexKeys, indexValues);
                }
            }

            // The whole document is written back, including the nodes of other forms as they were
            // loaded.
            doc.Save(this._filePath);
        }

        /// <summary>
        /// 将DataGridView及列（表头或者第一行数据）的状态保存到配置（记忆）文件中！
        /// 完成将DataGridView及列（表头或者第一行数据）的状态保存（序列化）到XML文件中！
        /// </summary>
        /// <param name="dgvControl"></param>
        /// <param name="indexs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveControlStates(DataGridView dgvControl, List<int> indexs)
        {
            XmlDocument doc = this.CheckConfigDoc(null);

            if (doc == null) return;

            XmlNodeList xnl_List = doc.SelectNodes(string.Format("/config/Form[@Name='{0}']", this._form.Name));

            if (xnl_List == null || xnl_List.Count <= 0)
            {
                return;
            }

            foreach (XmlNode xmlNode in xnl_List)
            {
                string formName = ((XmlElement)xmlNode).GetAttribute("Name");

                if (formName == this._form.Name)
                {
                    dgvControl.SaveControlState(xmlNode, indexs);
                }
            }

            doc.Save(this._filePath);
        }
        #endregion
    }
}
