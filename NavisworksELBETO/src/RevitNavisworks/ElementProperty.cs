/*
 * One element parameter held as plain strings plus a numeric tag; m_strID ties it back to its
 * element, and the sheet fields record which table it belongs to.
 */
namespace RevitNavisworks
{
    public class ElementProperty
    {
        public int m_nTag;              //参数编号
        public string m_strID;          //所属元素的ID号
        public string m_strPropertyGroup;   //参数的分组名称
        public string m_strPropertyName;     //参数名称
        public string m_strPropertyValue;    //参数的值
        public string m_strAttributeName;    //参数的显示名称
        public string m_strPropertyDataType; //参数值的类型
        public string m_strSheetName;        //所在表名
        public string m_strSheetGuid;        //所在表的ID号
    };
}
