using System.Collections.Generic;
using Autodesk.Navisworks.Api;

namespace RevitNavisworks
{
    /// <summary>
    /// The rows a node of the element tree shows: a key (null for the node's name) and its value.
    /// </summary>
    public class ModelItemsXmlData
    {
        public class SaveModelsXml
        {
            public string key;
            public string value;
        }
    }

    public static class SaveModelsXmlByModelItem
    {
        /// <summary>
        /// The rows of an element: its name, its class mapped through the category dictionary, and
        /// the transform, source file and identifier rows left empty.
        /// </summary>
        public static List<ModelItemsXmlData.SaveModelsXml> Convert(ModelItem modelItem, Dictionary<string, string> dicLzCat)
        {
            string strClass = modelItem.ClassDisplayName;
            if (null != dicLzCat && null != strClass && dicLzCat.TryGetValue(strClass, out string strLzCat))
            {
                strClass = strLzCat;
            }
            return new List<ModelItemsXmlData.SaveModelsXml>
            {
                new ModelItemsXmlData.SaveModelsXml { key = null, value = modelItem.DisplayName },
                new ModelItemsXmlData.SaveModelsXml { key = "类别", value = strClass },
                new ModelItemsXmlData.SaveModelsXml { key = "基本变换", value = null },
                new ModelItemsXmlData.SaveModelsXml { key = "变换", value = null },
                new ModelItemsXmlData.SaveModelsXml { key = "SourceFile", value = null },
                new ModelItemsXmlData.SaveModelsXml { key = "Indentifier", value = null },
            };
        }
    }

    public static class NavisAppActions
    {
        public static class OawPath
        {
            /// <summary>
            /// The item's COM path, as the COM bridge gives it.
            /// </summary>
            public static object GenerateFromModelItem(ModelItem modelItem)
            {
                return Autodesk.Navisworks.Api.ComApi.ComApiBridge.ToInwOaPath(modelItem);
            }
        }
    }
}
