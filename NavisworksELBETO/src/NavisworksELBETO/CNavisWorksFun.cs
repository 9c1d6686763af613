/*
 * Collects the visible elements of the active Navisworks document into an ElementsTree plus a flat
 * list of ModelItemData, and provides the property, ID, transform, thumbnail and mapping-file
 * helpers that this walk uses. GetElementsTree runs GetElesTree on each root item. GetElesTree
 * recurses through non-file children, builds each item's data with GetModelItemData, and keeps
 * items that are inserts, have kept children, or pass bIsEle. GetModelItemData gathers the item's
 * properties, resolves names through the listPro mapping and the dicLzCat category map read by
 * GetLzCat, classifies the system with GetSysType and derives the ID from PathToHash. One system
 * name-to-type map is shared across the whole walk.
 */
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.DocumentParts;
using Autodesk.Navisworks.Api.Interop.ComApi;
using RevitNavisworks.AdskConversions;
using RevitNavisworks.Components.SettingsEditor;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using RevitNavisworks;

namespace NavisworksELBETO
{
    /// <summary>
    /// Navisworks的属性名，属性值可能为null
    /// </summary>
    internal class CNavisWorksFun
    {
        #region 获取ModelItem的属性
        /// <summary>
        /// Walks every root item of the active document and returns a container node. For each kept
        /// root, that node holds the branch built by GetElesTree, followed by a flat component node
        /// for the root's first geometry item. listElementDataNew is replaced rather than appended
        /// to, so whatever list the caller passes in is discarded. After the call it holds the
        /// ModelItemData collected during the walk, in the order GetElesTree adds them.
        /// </summary>
        public static ElementsTree GetElementsTree(Dictionary<string, string> dicLzCat, List<LzProperty> listPro
                                                                                      , ref List<ModelItemData> listElementDataNew)
        {
            // Created per call, so a system name-to-type pair learned in one walk is not carried
            // into the next one.
            Dictionary<string, string> dicSysNameType = new Dictionary<string, string>();

            ElementsTree elementsTreeTop = new ElementsTree();
            // nI numbers kept root branches and nA numbers component nodes, and each counts only
            // nodes actually added. With two kept roots that both have geometry, the branches get
            // Xh "1" and "2" and the component nodes "1.1" and "1.2". The leading "1." is fixed
            // text, not the root's number.
            int nI = 0;
            int nA = 0;
            listElementDataNew = new List<ModelItemData>();
            foreach (ModelItem model in Autodesk.Navisworks.Api.Application.ActiveDocument.Models.RootItems)
            {
                ElementsTree elementsTreeRoot = GetElesTree(dicLzCat, model, listPro, ref listElementDataNew
                                                                          , ref dicSysNameType);
                // A hidden root, or one whose whole subtree keeps nothing, is skipped before
                // numbering, so it takes no Xh and gets no component node.
                if (null == elementsTreeRoot)
                {
                    continue;
                }

                elementsTreeRoot.Xh = $"{++nI}";
                elementsTreeTop.ChildrenElementsTree.Add(elementsTreeRoot);

                List<ModelItem> listModelItem = new List<ModelItem>();
                // GetGeoCid adds children before their parent, so listModelItem[0] is the first
                // geometry item met in that post-order walk. That is a leaf under the first branch
                // with geometry, not the root, even when the root has geometry too.
                GetGeoCid(model, ref listModelItem);
                if (listModelItem.Count <= 0)
                {
                    continue;
                }

                // The component node is added as a sibling of the root's branch under the top
                // node, not inside it. Its data use type 5 and the category name 组件, while
                // GetModelItemData marks ordinary elements with type 1. Its SaveModelsXml rows
                // mirror the ones GetElesTree writes for inserts, but with a fixed 类别 value.
                ElementsTree elementsTree = new ElementsTree
                {
                    Xh = $"{1}.{++nA}",
                    ModelItem = listModelItem[0],
                    ModelItemData = new ModelItemData()
                    {
                        m_strTypeID = $"{1}.{nA}",
                        m_nType = 5,
                        m_ModelItem = listModelItem[0],
                        m_strCategoryTreeName = "组件",
                        m_strDisplayName = listModelItem[0].DisplayName,
                    },
                    SaveModelsXml = new List<ModelItemsXmlData.SaveModelsXml>{
                        new ModelItemsXmlData.SaveModelsXml(){ key = null, value = model.DisplayName },
                        new ModelItemsXmlData.SaveModelsXml(){ key = "类别", value = "第三方文件" },
                        new ModelItemsXmlData.SaveModelsXml(){ key = "基本变换", value = null },
                        new ModelItemsXmlData.SaveModelsXml(){ key = "变换", value = null },
                        new ModelItemsXmlData.SaveModelsXml(){ key = "SourceFile", value = null },
                        new ModelItemsXmlData.SaveModelsXml(){ key = "Indentifier", value = null },
                    },
                };

                elementsTreeTop.ChildrenElementsTree.Add(elementsTree);
            }

            // The top node itself carries no Xh, ModelItem or data; it is only the container that
            // TreeForm starts from.
            return elementsTreeTop;
        }

        /// <summary>
        /// Recursive walk that returns null for hidden items and items whose subtree keeps nothing.
        /// An error while processing an item is not swallowed: it reaches the caller, so no branch
        /// is lost silently while its children's data stay in the list.
        /// </summary>
        private static ElementsTree GetElesTree(Dictionary<string, string> dicLzCat, ModelItem modelItem, List<LzProperty> listPro
                                                                                  , ref List<ModelItemData> listElementData
                                                                                  , ref Dictionary<string, string> dicSysNameType)
        {
            // A hidden item drops its whole subtree, since its children are never visited.
            if (null == modelItem ||
                modelItem.IsHidden)
            {
                return null;
            }

            ElementsTree elementsTree = new ElementsTree();
            // An insert is kept as a node whatever its own content, keyed by its InstanceGuid and
            // given fixed SaveModelsXml rows with its display and class names. GetModelItemData is
            // never called for it, so it carries no ModelItemData.
            if (modelItem.IsInsert)
            {
                elementsTree.ModelItem = modelItem;
                elementsTree.Xh = $"{modelItem.InstanceGuid}";
                elementsTree.SaveModelsXml = new List<ModelItemsXmlData.SaveModelsXml>
                {
                    new ModelItemsXmlData.SaveModelsXml { key = null, value = modelItem.DisplayName },
                    new ModelItemsXmlData.SaveModelsXml { key = "类别", value = modelItem.ClassDisplayName },
                    new ModelItemsXmlData.SaveModelsXml { key = "基本变换", value = null },
                    new ModelItemsXmlData.SaveModelsXml { key = "变换", value = null },
                    new ModelItemsXmlData.SaveModelsXml { key = "SourceFile", value = null },
                    new ModelItemsXmlData.SaveModelsXml { key = "Indentifier", value = null }
                };
                elementsTree.ParentElementsTree = null;
            }

            // Children that bIsFile treats as files are skipped together with everything below
            // them. The recursion runs before this item's own data are built, so descendants'
            // ModelItemData land in listElementData ahead of their ancestors'.
            foreach (ModelItem childAddin in modelItem.Children.Where(childAddin => !bIsFile(childAddin)))
            {
                elementsTree.ChildrenElementsTree.Add(GetElesTree(dicLzCat, childAddin, listPro, ref listElementData, ref dicSysNameType));
            }
            // Removes the nulls returned for hidden or rejected children, so the Count test below
            // counts only kept subtrees.
            elementsTree.ChildrenElementsTree = elementsTree.ChildrenElementsTree.Where(f => null != f).ToList();

            // Built even for parents that end up kept only for their children. It comes back null
            // unless the item has geometry and a bounding box volume above the minimum size.
            ModelItemData modelItemData = modelItem.IsInsert ? null : GetModelItemData(modelItem, dicLzCat, listPro, ref dicSysNameType);
            // Reached when the item is an insert or still has kept children; such a node survives
            // even without data of its own.
            if (modelItem.IsInsert || elementsTree.ChildrenElementsTree.Count > 0)
            {
                if (!modelItem.IsInsert && null != modelItemData)
                {
                    elementsTree.Xh = $"{modelItemData.m_strTypeID}";
                    elementsTree.ModelItem = modelItem;
                    elementsTree.ChildrenModelItemData = new List<ModelItemData> { modelItemData };
                    elementsTree.SaveModelsXml = SaveModelsXmlByModelItem.Convert(modelItem, dicLzCat);
                    elementsTree.ModelItemData = modelItemData;

                    // Parent links are set only here, so children of inserts and of data-less
                    // parents keep whatever ParentElementsTree they already had.
                    foreach (ElementsTree ChildElementsTree in elementsTree.ChildrenElementsTree)
                    {
                        ChildElementsTree.ParentElementsTree = elementsTree;
                    }
                }

                // modelItemData is null for a non-insert parent that has kept children but no
                // geometry; such a node stays with its children.
                if (!modelItem.IsInsert && null != modelItemData)
                {
                    // Only a parent with data reaches this switch. A null category (neither 专业 nor
                    // 系统类型 found) drops the node with its kept children. The category 专业 keeps the
                    // node without adding its data to the list, and any other category falls
                    // through to be listed.
                    switch (modelItemData.m_strCategoryTreeName)
                    {
                        case null:
                            return null;
                        case "专业":
                            return elementsTree;
                    }
                }

                // For inserts and parents without data this adds a null entry to the list.
                listElementData.Add(modelItemData);
                return elementsTree;
            }

            // An item with no kept children is kept only when it has its own data and bIsEle
            // accepts it as an element.
            if (null != modelItemData && bIsEle(modelItem, listPro))
            {
                elementsTree.Xh = $"{modelItemData.m_strTypeID}";
                elementsTree.ModelItem = modelItem;
                elementsTree.ChildrenModelItemData = new List<ModelItemData>() { modelItemData };
                elementsTree.SaveModelsXml = SaveModelsXmlByModelItem.Convert(modelItem, dicLzCat);

                listElementData.Add(modelItemData);

                return elementsTree;
            }

            // Such a null is removed by the caller's filter, so the item leaves no node.
            return null;
        }

        /// <summary>
        /// Depth-first test that returns true at the first item in the subtree that looks like a
        /// site, judged by the LcOaNode name, the Revit Element class, or a group named 场地. After
        /// its children are checked, an item also counts when it has geometry itself.
        /// </summary>
        private static bool bIsModelHasGeo(ModelItem rootItem)
        {
            DataProperty itemProName = rootItem.PropertyCategories.FindPropertyByName("LcOaNode", "LcOaNodeName");
            if (null != itemProName && "场地" == itemProName.Value.ToDisplayString())
            {
                return true;
            }

            DataProperty itemProClassName = rootItem.PropertyCategories.FindPropertyByName("LcRevitData", "Element");
            if (null != itemProClassName && "Site" == itemProClassName.Value.ToDisplayString())
            {
                return true;
            }

            if (rootItem.DisplayName == "场地" && rootItem.ClassDisplayName == "组")
            {
                return true;
            }

            foreach (ModelItem child in rootItem.Children)
            {
                if (bIsModelHasGeo(child))
                    return true;
            }

            return rootItem.HasGeometry;
        }

        /// <summary>
        /// Renders a thumbnail of the current view into a temporary file and returns its path, or
        /// an empty string when no bitmap comes back. The new View copies the active view's
        /// perspective, focal length, position and file viewpoint. CopySettingsFromHost is switched
        /// off before HostView is replaced and back on after, so the document view takes its
        /// settings from the new host. Capture uses a largest side of 512. The caller owns the
        /// temporary file.
        /// </summary>
        public static string GetThumbnail(View ActiveView)
        {
            View view = new View();
            view.HasSettings = true;
            view.Name = @"aaa";
            view.PerspectiveView = ActiveView.PerspectiveView;
            view.FocalLength = ActiveView.FocalLength;
            view.ViewpointPosition = ActiveView.ViewpointPosition;
            view.FileViewpoint = ActiveView.FileViewpoint;
            Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentDocumentView.CopySettingsFromHost = false;
            Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentDocumentView.ThumbnailLargestSize = 512;
            Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentDocumentView.HostView = view;
            Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentDocumentView.CopySettingsFromHost = true;

            Bitmap bitmap = Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentDocumentView.Thumbnail();

            // The view is restored whether or not a picture came back.
            Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentDocumentView.CopySettingsFromHost = false;
            Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentDocumentView.ThumbnailLargestSize = 40;
            Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentDocumentView.HostView = ActiveView;
            Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentDocumentView.CopySettingsFromHost = true;

            if (null == bitmap)
            {
                return string.Empty;
            }
            // GetTempFileName creates an empty file in the temp folder, which Save then
            // overwrites.
            string strPNGPath = Path.GetTempFileName();
            bitmap.Save(strPNGPath);
            bitmap.Dispose();

            return strPNGPath;
        }

        /// <summary>
        /// Builds an ID from the item's COM path via PathToHash. When PathToHash returns null, a
        /// new Guid is returned instead, so that item gets a different ID on every call and an ID
        /// stored earlier will not match it again.
        /// </summary>
        public static string GetModelItemID(ModelItem modelItem)
        {
            InwOaPath3 oPath = (InwOaPath3)NavisAppActions.OawPath.GenerateFromModelItem(modelItem);
            string strPath = PathToHash(oPath);
            if (!string.IsNullOrEmpty(strPath))
            {
                return strPath;
            }

            // 这就是临时数据，由于避免不了问题，只能使用，劳烦不再注意  Grouping
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Looks the property up by internal category and property names; a missing property or an
        /// empty raw ToString result gives strDefault. The value does not go through
        /// VariantDataToString, so doubles and booleans are not formatted the way that method
        /// formats them.
        /// </summary>
        public static string GetPropertyByName(ModelItem modelItem, string categoryName, string propertyName, string strDefault)
        {
            DataProperty property = modelItem.PropertyCategories.FindPropertyByName(categoryName, propertyName);
            string strValue = property?.Value.ToString();
            if (string.IsNullOrEmpty(strValue))
            {
                return strDefault;
            }

            return strValue;
        }

        /// <summary>
        /// Same lookup as GetPropertyByName but by category and property display names, such as the
        /// 项目 and 应用程序 names that bIsFile and bIsEle ask for.
        /// </summary>
        public static string GetPropertyByDisplayName(ModelItem modelItem, string categoryDisplayName, string propertyDisplayName, string strDefault)
        {
            DataProperty property = modelItem.PropertyCategories.FindPropertyByDisplayName(categoryDisplayName, propertyDisplayName);
            string strValue = property?.Value.ToString();
            if (string.IsNullOrEmpty(strValue))
            {
                return strDefault;
            }

            return strValue;
        }

        /// <summary>
        /// Turns a COM path into a dotted chain of hashes, one per fragment that is not plain. For
        /// each fragment, the twelve local-to-parent matrix entries, rounded to 8 decimals, are
        /// joined with '*' in array order. The rounded coordinates of every line vertex of the
        /// fragment's geometry are then appended.
        /// </summary>
        public static string PathToHash(Autodesk.Navisworks.Api.Interop.ComApi.InwOaPath path)
        {
            string strRet = "0";
            foreach (InwOaFragment3 oFragment in path.Fragments())
            {
                Autodesk.Navisworks.Api.Interop.ComApi.InwPHmatrix3 hMatrix = oFragment.GetLocalToParentTransform();
                Array wcMatArray = (Array)hMatrix.Matrix;
                double wcMat0 = System.Math.Round((double)wcMatArray.GetValue(0), 8);
                double wcMat3 = System.Math.Round((double)wcMatArray.GetValue(1), 8);
                double wcMat6 = System.Math.Round((double)wcMatArray.GetValue(2), 8);
                double wcMat9 = System.Math.Round((double)wcMatArray.GetValue(3), 8);
                double wcMat1 = System.Math.Round((double)wcMatArray.GetValue(4), 8);
                double wcMat4 = System.Math.Round((double)wcMatArray.GetValue(5), 8);
                double wcMat7 = System.Math.Round((double)wcMatArray.GetValue(6), 8);
                double wcMat10 = System.Math.Round((double)wcMatArray.GetValue(7), 8);
                double wcMat2 = System.Math.Round((double)wcMatArray.GetValue(8), 8);
                double wcMat5 = System.Math.Round((double)wcMatArray.GetValue(9), 8);
                double wcMat8 = System.Math.Round((double)wcMatArray.GetValue(10), 8);
                double wcMat11 = System.Math.Round((double)wcMatArray.GetValue(11), 8);

                string strTransform = $"{wcMat0}*{wcMat3}*{wcMat6}*{wcMat9}*{wcMat1}*{wcMat4}*{wcMat7}*{wcMat10}*{wcMat2}*{wcMat5}*{wcMat8}*{wcMat11}";

                InwOaFragGeometry3 geomPart = (InwOaFragGeometry3)oFragment.Geometry;
                foreach (InwOaVertex3D vert in geomPart.Lines())
                {
                    double x = System.Math.Round((double)vert.Point.Coord.Item(1), 8);
                    double y = System.Math.Round((double)vert.Point.Coord.Item(2), 8);
                    double z = System.Math.Round((double)vert.Point.Coord.Item(3), 8);
                    strTransform += $"*{x}*{y}*{z}";
                }

                // A fragment whose text is exactly the identity matrix, that is an identity
                // transform with no line vertices, adds nothing to the chain.
                if (strTransform == "1*0*0*0*0*1*0*0*0*0*1*0")
                {
                    continue;
                }

                // Each other fragment appends '.' and the absolute hash of its text, so two such
                // fragments give "0.<h1>.<h2>".
                strRet += "." + System.Math.Abs(strTransform.GetHashCode()).ToString();
            }

            // If no fragment added a hash, only the seed "0" is left and null is returned, which
            // makes GetModelItemID fall back to a Guid.
            return strRet == "0" ? null : strRet;
        }

        /// <summary>
        /// Formats a property value for display and comparison. Display and identifier strings keep
        /// their ToString text, and a DateTime uses the first full-date short-time ('f') pattern. A
        /// double gets two decimals (3.14159 gives "3.14"), an Int32 is written plainly, and a
        /// Boolean becomes 是 or 否. Any other type keeps its ToString text. GetPropertyByText
        /// compares these formatted strings, so a false Boolean reads 否, not False.
        /// </summary>
        public static string VariantDataToString(VariantData itemValue)
        {
            string strRet = itemValue.ToString();
            if (itemValue.DataType == VariantDataType.DisplayString)
            {
                return strRet;
            }

            switch (itemValue.DataType)
            {
                case VariantDataType.DateTime:
                    {
                        DateTime dateTime = itemValue.ToDateTime();
                        strRet = dateTime.GetDateTimeFormats('f')[0];
                    }
                    break;
                case VariantDataType.Double:
                    {
                        double dValue = itemValue.ToDouble();
                        strRet = dValue.ToString("f2");
                    }
                    break;
                case VariantDataType.IdentifierString:
                    strRet = itemValue.ToString();
                    break;
                case VariantDataType.Int32:
                    {
                        int nValue = itemValue.ToInt32();
                        strRet = nValue.ToString();
                    }
                    break;
                case VariantDataType.Boolean:
                    {
                        bool bValue = itemValue.ToBoolean();
                        if (bValue)
                            strRet = "是";
                        else
                            strRet = "否";
                    }
                    break;
            }

            return strRet;
        }

        /// <summary>
        /// Post-order walk that appends every item in the subtree that has geometry, children
        /// first. The list is shared across the recursion and only ever appended to here.
        /// </summary>
        private static void GetGeoCid(ModelItem rootItem, ref List<ModelItem> listModelItem)
        {
            if (rootItem.HasChildren)
            {
                foreach (ModelItem child in rootItem.Children)
                {
                    GetGeoCid(child, ref listModelItem);
                }
            }

            if (rootItem.HasGeometry)
            {
                listModelItem.Add(rootItem);
            }
        }

        /// <summary>
        /// Returns a semicolon-separated string: the translation in metres, then nine rotation
        /// entries, then a fixed twelve-value tail. The COM matrix is read as twelve doubles, each
        /// rounded to 8 decimals; indices 3, 7 and 11 hold the translation, which UnitToM converts
        /// from the document units. The rotation part is written in the order of indices 0, 4, 8,
        /// 1, 5, 9, 2, 6, 10, that is the three-by-four array read column by column.
        /// </summary>
        public static string GetTransForm(InwLTransform3f inwLTransform3f, Units units, Autodesk.Navisworks.Api.Document doc)
        {
            Array arrayData = (Array)inwLTransform3f.Matrix;
            double wcMat0 = Math.Round((double)arrayData.GetValue(0), 8);
            double wcMat3 = Math.Round((double)arrayData.GetValue(1), 8);
            double wcMat6 = Math.Round((double)arrayData.GetValue(2), 8);
            double wcMat9 = Math.Round((double)arrayData.GetValue(3), 8);
            double wcMat1 = Math.Round((double)arrayData.GetValue(4), 8);
            double wcMat4 = Math.Round((double)arrayData.GetValue(5), 8);
            double wcMat7 = Math.Round((double)arrayData.GetValue(6), 8);
            double wcMat10 = Math.Round((double)arrayData.GetValue(7), 8);
            double wcMat2 = Math.Round((double)arrayData.GetValue(8), 8);
            double wcMat5 = Math.Round((double)arrayData.GetValue(9), 8);
            double wcMat8 = Math.Round((double)arrayData.GetValue(10), 8);
            double wcMat11 = Math.Round((double)arrayData.GetValue(11), 8);

            // Example: with Units.Millimeters and entry 3 equal to 2500, x becomes 2.5 and is
            // written as 2.50000000.
            double x = Math.Round(wcMat9.UnitToM(units), 8);
            double y = Math.Round(wcMat10.UnitToM(units), 8);
            double z = Math.Round(wcMat11.UnitToM(units), 8);

            Matrix3 matrixRef = Matrix3.Identity.CreateScale(1.0);
            Vector3D v3d = new Vector3D(x, y, z);
            Transform3D mat = new Transform3D(matrixRef, v3d);
            Matrix3 mat3 = mat.Matrix;

            mat3.SetWorldX(wcMat0, wcMat3, wcMat6);
            mat3.SetWorldY(wcMat1, wcMat4, wcMat7);
            mat3.SetWorldZ(wcMat2, wcMat5, wcMat8);

            string strRet = x.ToString("f8") + ";" + y.ToString("f8") + ";" + z.ToString("f8") + ";"
                            + wcMat0.ToString("f8") + ";" + wcMat1.ToString("f8") + ";" + wcMat2.ToString("f8") + ";"
                            + wcMat3.ToString("f8") + ";" + wcMat4.ToString("f8") + ";" + wcMat5.ToString("f8") + ";"
                            + wcMat6.ToString("f8") + ";" + wcMat7.ToString("f8") + ";" + wcMat8.ToString("f8") + ";"
                            + "1;0;0;0;0;1;0;0;0;0;1;0";

            return strRet;
        }

        /// <summary>
        /// Produces the same string as GetTransForm for the same inputs.
        /// </summary>
        public static string GetTransFormTT(InwLTransform3f inwLTransform3f, Units units, Autodesk.Navisworks.Api.Document doc)
        {
            Array arrayData = (Array)inwLTransform3f.Matrix;
            double wcMat0 = Math.Round((double)arrayData.GetValue(0), 8);
            double wcMat3 = Math.Round((double)arrayData.GetValue(1), 8);
            double wcMat6 = Math.Round((double)arrayData.GetValue(2), 8);
            double wcMat9 = Math.Round((double)arrayData.GetValue(3), 8);
            double wcMat1 = Math.Round((double)arrayData.GetValue(4), 8);
            double wcMat4 = Math.Round((double)arrayData.GetValue(5), 8);
            double wcMat7 = Math.Round((double)arrayData.GetValue(6), 8);
            double wcMat10 = Math.Round((double)arrayData.GetValue(7), 8);
            double wcMat2 = Math.Round((double)arrayData.GetValue(8), 8);
            double wcMat5 = Math.Round((double)arrayData.GetValue(9), 8);
            double wcMat8 = Math.Round((double)arrayData.GetValue(10), 8);
            double wcMat11 = Math.Round((double)arrayData.GetValue(11), 8);

            double x = Math.Round(wcMat9.UnitToM(units), 8);
            double y = Math.Round(wcMat10.UnitToM(units), 8);
            double z = Math.Round(wcMat11.UnitToM(units), 8);

            string strRet = x.ToString("f8") + ";" + y.ToString("f8") + ";" + z.ToString("f8") + ";"
                            + wcMat0.ToString("f8") + ";" + wcMat1.ToString("f8") + ";" + wcMat2.ToString("f8") + ";"
                            + wcMat3.ToString("f8") + ";" + wcMat4.ToString("f8") + ";" + wcMat5.ToString("f8") + ";"
                            + wcMat6.ToString("f8") + ";" + wcMat7.ToString("f8") + ";" + wcMat8.ToString("f8") + ";"
                            + "1;0;0;0;0;1;0;0;0;0;1;0";

            return strRet;
        }

        /// <summary>
        /// An item counts as a file when it carries a non-empty 项目/文件名称 display property or a
        /// non-empty LcOaSceneBase SourceFileName. GetElesTree skips such children together with
        /// their subtrees.
        /// </summary>
        private static bool bIsFile(ModelItem modelItem)
        {
            string strRvtPath = GetPropertyByDisplayName(modelItem, "项目", "文件名称", string.Empty);
            if (!string.IsNullOrEmpty(strRvtPath))
                return true;

            strRvtPath = GetPropertyByName(modelItem, "LcOaSceneBase", "SourceFileName", string.Empty);
            return !string.IsNullOrEmpty(strRvtPath);
        }

        /// <summary>
        /// Decides whether an item with data becomes a leaf node. The flag comes from the
        /// 应用程序/是否是实例 display property or, when that is missing or reads "0", from LcRevitData
        /// IsElement; both lookups default to "0".
        /// </summary>
        private static bool bIsEle(ModelItem modelItem, List<LzProperty> listPro)
        {
            string strIsEle = GetPropertyByDisplayName(modelItem, "应用程序", "是否是实例", "0");
            if (strIsEle == "0")
            {
                strIsEle = GetPropertyByName(modelItem, "LcRevitData", "IsElement", "0");
            }

            if (strIsEle == "否" || strIsEle == "False" || strIsEle == "0" || strIsEle == false.ToString())
            {
                if (string.IsNullOrEmpty(GetPropertyByText("是否是实例", modelItem.PropertyCategories, listPro, "0")))
                {
                    // 几何图形
                    return modelItem.HasGeometry;
                }
            }

            // 实例有  模型图元
            if (strIsEle == "是" || strIsEle == "True" || strIsEle == "1" || strIsEle == true.ToString())
            {
                // A true-like flag accepts the item unless it has geometry yet no display name, no
                // name and no Layer value in LcGeometrySymAttb; such an anonymous geometry item is
                // rejected.
                if (modelItem.HasGeometry && string.IsNullOrEmpty(modelItem.DisplayName) && string.IsNullOrEmpty(modelItem.Name)
                    && string.IsNullOrEmpty(GetPropertyByName(modelItem, "LcGeometrySymAttb", "Layer", string.Empty)))
                {
                    return false;
                }

                return true;
            }

            // The value "21" is accepted only when the item has geometry; any value not handled
            // above returns false.
            if (strIsEle == "21" && modelItem.HasGeometry)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the element data and decides by size whether to keep it. The category tree name
        /// comes from 专业, else from 系统类型, and is mapped through dicLzCat when it is a key there. It
        /// is null when neither is found, which GetElesTree uses to drop a parent.
        /// </summary>
        private static ModelItemData GetModelItemData(ModelItem modelItem, Dictionary<string, string> dicLzCat, List<LzProperty> listPro, ref Dictionary<string, string> dicSysNameType)
        {
            string strName = GetPropertyByText("专业", modelItem.PropertyCategories, listPro, string.Empty);
            if (string.IsNullOrEmpty(strName))
            {
                strName = GetPropertyByText("系统类型", modelItem.PropertyCategories, listPro, string.Empty);
            }

            ModelItemData modelItemData = new ModelItemData()
            {
                m_transform3D = modelItem.Transform,
                m_strTypeID = GetModelItemID(modelItem),
                m_strCategoryTreeName = !string.IsNullOrEmpty(strName)
                                                    ? (dicLzCat.TryGetValue(strName, out string strBCategory) ? strBCategory : strName)
                                                    : null,
                m_ModelItem = modelItem,
                m_strDisplayName = modelItem.DisplayName
            };

            // All properties are gathered once under the item's ID, so the 类型名称 lookup and
            // GetSysType read the same grouped values.
            Dictionary<string, List<ElementProperty>> dicElementProperty = GetAllProperty(modelItem, modelItemData.m_strTypeID);
            modelItemData.m_strProperty = GetPropertyByText("类型名称", dicElementProperty, listPro, modelItem.DisplayName);
            modelItemData.m_strCategory = GetSysType(dicElementProperty, listPro
                                                                           , ref dicSysNameType, ref modelItemData.m_listSysName
                                                                           , ref modelItemData.m_listSysType, ref modelItemData.m_bIsHasSyS);
            // dicLzCat is applied twice. With entries A to B and B to C and a system type of A,
            // m_strCategoryName is B and m_doubleTuple is (C, A). Without a B entry the tuple is
            // (B, A). An empty system type still goes through both lookups as the empty key.
            modelItemData.m_strCategoryName = dicLzCat.TryGetValue(modelItemData.m_strCategory, out string strCategory) ? strCategory : modelItemData.m_strCategory;
            modelItemData.m_doubleTuple = dicLzCat.TryGetValue(modelItemData.m_strCategoryName, out string strDou)
                                                ? new Tuple<string, string>(strDou, modelItemData.m_strCategory)
                                                : new Tuple<string, string>(modelItemData.m_strCategoryName, modelItemData.m_strCategory);

            GetModelLevel(ref modelItemData, modelItem, listPro);

            modelItemData.m_nType = 1;

            // Everything above is computed first. An item without geometry, or with a bounding box
            // volume at or below Settings.MinimumSizeMetric, still yields null, and GetElesTree
            // then treats it as having no data.
            if (modelItem.BoundingBox().Volume() > Settings.MinimumSizeMetric &&
                modelItem.HasGeometry)
            {
                return modelItemData;
            }

            return null;
        }

        /// <summary>
        /// Groups every property of the item by category display name, in the order the item lists
        /// them. Each property is stamped with an ID used as both m_strID and m_strSheetGuid.
        /// </summary>
        private static Dictionary<string, List<ElementProperty>> GetAllProperty(ModelItem modelItem, string strID)
        {
            Dictionary<string, List<ElementProperty>> dicProperty = new Dictionary<string, List<ElementProperty>>();
            foreach (PropertyCategory propertyCategory in modelItem.PropertyCategories)
            {
                string strCategoryName = propertyCategory.DisplayName;
                bool bIsTag = strCategoryName == "Metafile" || strCategoryName == "项目图章";
                foreach (DataProperty dataProperty in propertyCategory.Properties)
                {
                    VariantData itemValue = dataProperty.Value;

                    if (bIsTag && dataProperty.DisplayName == "tag")
                    {
                        // A tag property inside a Metafile or 项目图章 category replaces strID.
                        // Because strID is the parameter itself, the new value also applies to
                        // every property processed after it, including those in later categories.
                        strID = VariantDataToString(itemValue);
                    }

                    ElementProperty elementProperty = new ElementProperty
                    {
                        m_strID = strID,
                        m_strAttributeName = dataProperty.DisplayName,
                        m_strPropertyName = dataProperty.Name,
                        m_strPropertyValue = VariantDataToString(itemValue),
                        m_strPropertyDataType = itemValue.DataType.ToString(),
                        m_strSheetName = "Revit Elements",
                        m_strSheetGuid = strID,
                    };

                    if (dicProperty.ContainsKey(strCategoryName))
                    {
                        dicProperty[strCategoryName].Add(elementProperty);
                    }
                    else
                    {
                        dicProperty[strCategoryName] = new List<ElementProperty>() { elementProperty };
                    }
                }
            }

            return dicProperty;
        }

        /// <summary>
        /// Tries Item/Level first. Only when that is missing, empty or already 无关联 is the
        /// listPro-mapped 楼层 property tried, which also defaults to 无关联.
        /// </summary>
        private static void GetModelLevel(ref ModelItemData modelItemData, ModelItem modelItem, List<LzProperty> listPro)
        {
            modelItemData.m_strLevelName = GetPropertyByName(modelItem, "Item", "Level", "无关联");
            if (!string.IsNullOrEmpty(modelItemData.m_strLevelName) && modelItemData.m_strLevelName != "无关联") return;

            modelItemData.m_strLevelName = GetPropertyByText("楼层", modelItem.PropertyCategories, listPro, "无关联");
        }
        #endregion

        #region 文件操作
        /// <summary>
        /// Reads a category mapping file from the Resources folder under the application's startup
        /// path. A missing file throws from File.OpenText, and an empty file returns null rather
        /// than an empty map.
        /// </summary>
        public static Dictionary<string, string> GetLzCat(string strPath)
        {
            Dictionary<string, string> dicRet = new Dictionary<string, string>();

            using (StreamReader streamReader = File.OpenText(System.Windows.Forms.Application.StartupPath + @"\Resources\" + strPath))
            {
                string strText = streamReader.ReadToEnd();
                if (string.IsNullOrEmpty(strText))
                {
                    return null;
                }

                // Splitting on CR and LF separately turns each CRLF into an extra empty entry,
                // which the next check skips.
                string[] strTexts = strText.Split(new char[] { '\r', '\n' });

                foreach (string strValue in strTexts)
                {
                    if (string.IsNullOrEmpty(strValue))
                    {
                        continue;
                    }

                    // Only lines with exactly one ':' are used: "a:b" maps a to b, while "a:b:c"
                    // or a line with no colon is ignored. A repeated key makes Dictionary.Add
                    // throw, ending the whole read.
                    string[] strV = strValue.Split(new char[] { ':', ':' });
                    if (strV.Length != 2)
                        continue;

                    dicRet.Add(strV[0], strV[1]);
                }
            }

            return dicRet;
        }
        #endregion

        #region 属性
        /// <summary>
        /// Returns the formatted value of the property found by the overload below, or strDefault
        /// when none is found. A found value is never empty, since that overload passes over empty
        /// ones.
        /// </summary>
        public static string GetPropertyByText(string strText, PropertyCategoryCollection PropertyCategories, List<LzProperty> listPro, string strDefault)
        {
            DataProperty property = GetPropertyByText(strText, PropertyCategories, listPro);
            if (null == property)
            {
                return strDefault;
            }

            return VariantDataToString(property.Value);
        }

        /// <summary>
        /// First looks for a non-empty property with the given display name; the fallback finds the
        /// property that listPro maps strText to, by its group and name. With no such entry the
        /// result is null.
        /// </summary>
        public static DataProperty GetPropertyByText(string strText, PropertyCategoryCollection PropertyCategories, List<LzProperty> listPro)
        {
            foreach (PropertyCategory propertyCategory in PropertyCategories)
            {
                foreach (DataProperty property in propertyCategory.Properties)
                {
                    // Display names are compared exactly and case-sensitively across every
                    // category. A match with an empty value is passed over in favour of a later
                    // match.
                    if (!property.DisplayName.Equals(strText))
                    {
                        continue;
                    }

                    string strValue = VariantDataToString(property.Value);
                    if (!string.IsNullOrEmpty(strValue))
                        return property;
                }
            }

            // Only the first listPro entry with this text is used. Its m_strGroup is matched
            // against the category's internal Name, and its m_strName against the property's
            // internal Name.
            LzProperty lzProperty = listPro.FirstOrDefault(f => f.m_strText.Equals(strText));
            if (null == lzProperty)
            {
                return null;
            }

            foreach (PropertyCategory propertyCategory in PropertyCategories.Where(f => f.Name == lzProperty.m_strGroup))
            {
                DataProperty property = propertyCategory.Properties.FirstOrDefault(f => f.Name == lzProperty.m_strName);
                if (null == property)
                {
                    continue;
                }

                string strValue = VariantDataToString(property.Value);
                if (!string.IsNullOrEmpty(strValue))
                    return property;
            }

            return null;
        }

        /// <summary>
        /// Wrapper around the dictionary overload that discards the found-mapping flag.
        /// </summary>
        private static string GetPropertyByText(string strText, Dictionary<string, List<ElementProperty>> dicProperty, List<LzProperty> listPro, string strDefault)
        {
            bool bIsHasSyS = false;
            return GetPropertyByText(strText, dicProperty, listPro, strDefault, ref bIsHasSyS);
        }

        /// <summary>
        /// Searches the grouped properties built by GetAllProperty. The first category, in
        /// dictionary order, for which listPro has an entry with this text and a group equal to the
        /// category's display name decides the outcome. The flag is set as soon as such a pair
        /// exists. The result is that category's property with the entry's internal name, or
        /// strDefault when the category lacks it; later categories are not tried.
        /// </summary>
        private static string GetPropertyByText(string strText, Dictionary<string, List<ElementProperty>> dicProperty, List<LzProperty> listPro, string strDefault, ref bool bIsHasSyS)
        {
            foreach (KeyValuePair<string, List<ElementProperty>> elementPropertyItem in dicProperty)
            {
                LzProperty lzProperty = listPro.FirstOrDefault(f => f.m_strText.Equals(strText) && f.m_strGroup.Equals(elementPropertyItem.Key));
                if (null == lzProperty)
                {
                    continue;
                }

                bIsHasSyS = true;
                ElementProperty varPro = elementPropertyItem.Value.FirstOrDefault(f => f.m_strPropertyName.Equals(lzProperty.m_strName));
                if (null == varPro)
                {
                    return strDefault;
                }

                return varPro.m_strPropertyValue;
            }

            return strDefault;
        }

        /// <summary>
        /// Classifies an item's system, and a 专业 value wins outright. Otherwise 系统名称 and 系统类型 are
        /// read, and either may set bIsHasSyS; when both are empty the result is empty. Each value
        /// is split on ':' into listSysName and listSysType, and the result is the last name part
        /// followed by the last type part.
        /// </summary>
        private static string GetSysType(Dictionary<string, List<ElementProperty>> dicProperty, List<LzProperty> listPro
                                                                                              , ref Dictionary<string, string> dicSysNameType
                                                                                              , ref List<string> listSysName, ref List<string> listSysType
                                                                                              , ref bool bIsHasSyS)
        {
            string strRet = GetPropertyByText("专业", dicProperty, listPro, string.Empty);
            if (!string.IsNullOrEmpty(strRet))
                return strRet;

            string strSysName = GetPropertyByText("系统名称", dicProperty, listPro, string.Empty, ref bIsHasSyS);
            string strSysType = GetPropertyByText("系统类型", dicProperty, listPro, string.Empty, ref bIsHasSyS);
            if (string.IsNullOrEmpty(strSysName) && string.IsNullOrEmpty(strSysType))
            {
                return string.Empty;
            }

            // Example: name "N1:N2" and type "T" give listSysName [N1, N2], listSysType [T] and
            // the result "N2T". With an empty name and type "T", the name splits to one empty
            // entry and the result is "T".
            string[] strNames = strSysName.Split(new char[] { ':' });
            string[] strTypes = strSysType.Split(new char[] { ':' });
            if (strNames.Length > 0)
            {
                listSysName = strNames.ToList();
                strRet = strNames[strNames.Length - 1];
            }

            int nCount = listSysName.Count;

            if (strTypes.Length > 0)
            {
                listSysType = strTypes.ToList();
                strRet += strTypes[strTypes.Length - 1];
            }
            else
            {
                int nType = 0;
                if (dicSysNameType.TryGetValue(strNames[nCount - 1], out string strCType))
                { strRet = strCType; }
                else
                {
                    for (int nI = 0; nI < nCount; nI++)
                    {
                        if (dicSysNameType.TryGetValue(strNames[nI], out string strType))
                        {
                            strRet = strType;
                            nType = 1;
                            break;
                        }
                    }
                }

                if (nType == 0 || nType == 1)
                {
                    listSysType.Add(strRet);

                    for (int nI = 0; nI < nCount; nI++)
                    {
                        if (dicSysNameType.TryGetValue(strNames[nI], out string strType))
                        { continue; }

                        dicSysNameType.Add(strNames[nI], strRet);
                    }
                }
            }

            return strRet;
        }
        #endregion

        /// <summary>
        /// Builds "1.0.0." plus a day stamp. The stamp is the assembly's Build number counted in
        /// days from a fixed base day, plus twice its Revision in seconds. It is formatted yyMMdd
        /// and loses its first digit, leaving five digits.
        /// </summary>
        public static string GetVerStr()
        {
            string strVer = "1.0.0." + new DateTime(2000, 1, 1).Date.AddDays(Assembly.GetExecutingAssembly().GetName().Version.Build)
                                                                     .AddSeconds(Assembly.GetExecutingAssembly().GetName().Version.Revision * 2)
                                                                     .ToString("yyMMdd")
                                                                     .Substring(1);

            return strVer;
        }

        /// <summary>
        /// Drops the first three characters of the assembly folder, the drive letter, colon and
        /// backslash, and places the rest under LBPlugins inside a fixed Navisworks install folder.
        /// </summary>
        public static string GetDebugRootPath()
        {
            string AssemblyPath = Assembly.GetExecutingAssembly().Location;
            string strAssemblyFolder = Path.GetDirectoryName(AssemblyPath);
            string strPluginPath = @"LBPlugins\" + strAssemblyFolder.Substring(3);

            return @"C:\Program Files\Autodesk\Navisworks Manage 2022\Nwd\" + strPluginPath;
        }
    }
}
