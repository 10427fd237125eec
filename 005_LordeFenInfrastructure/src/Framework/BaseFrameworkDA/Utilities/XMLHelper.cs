/*
 * Turns lists of IXMLDoc objects into XML by reflection, either as text in a StringBuilder or as
 * nodes of an XmlDocument. Each list item becomes an element named after the list's element type
 * T, and its scalar public properties become attributes. List-typed properties are handed back to
 * the item's GetXML, which receives this converter so nested lists are written the same way.
 * Properties whose XMLAttribute has XmlConversion set to false are left out.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;

namespace LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities
{
    public static class XMLHelper
    {

        /// <summary>
        /// This method is used for creating the xml document from the given data list 
        /// </summary>
        /// <param name="tDataList">tDataList</param>
        public static string CreateXMLDocFrmList<T>(List<T> tDataList) where T : IXMLDoc
        {
            StringBuilder xmlDoc = new StringBuilder();
            xmlDoc.Append("<Root>");

            XMLConversion xmlCon = new XMLConversion();
            xmlCon.CreateNodes(tDataList, ref xmlDoc);

            xmlDoc.Append("</Root>");
            return xmlDoc.ToString();
        }
    }

    public class XMLConversion : IGetXML
    {
        /// <summary>
        /// this method is for creating xml node for specified records
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tDataList"></param>
        /// <param name="XmlDoc"></param>
        public void CreateNodes<T>(List<T> tDataList, ref StringBuilder XmlDoc)
                                   where T : IXMLDoc
        {
            // Each item is written as ' <Name', its attributes, ' > ', nested lists and '
            // </Name>'; an item of type Course with Id 1 gives <Root> <Course Id = "1" >
            // </Course></Root>.
            if (tDataList == null || tDataList.Count == 0)
                return;

            foreach (T tData in tDataList)
            {
                // The element name comes from the static type T, while GetPropertyDetails reflects
                // over the runtime type, so a derived item is named after T but carries its own
                // extra properties.
                XmlDoc.Append(" <" + typeof(T).Name);

                GetPropertyDetails<T>(tData, ref XmlDoc);

                XmlDoc.Append(" </" + typeof(T).Name + ">");
            }
        }

        /// <summary>
        /// The node form has no null check, so a null list throws when enumerated. Each element is
        /// created with no namespace and appended to parentNode in list order.
        /// </summary>
        public void CreateNodes<T>(XmlNode parentNode, List<T> tDataList, ref XmlDocument xmlDoc)
                                   where T : IXMLDoc
        {
            XmlNode ListNode = null;

            foreach (T tData in tDataList)
            {
                ListNode = xmlDoc.CreateNode(XmlNodeType.Element, typeof(T).Name, "");

                GetPropertyDetails<T>(tData, ref ListNode, ref xmlDoc);

                parentNode.AppendChild(ListNode);
            }
        }
        private void GetPropertyDetails<T>(T item, ref XmlNode detailNode, ref XmlDocument xmlDoc)
            where T : IXMLDoc
        {
            // Attributes and nested lists are handled in one pass in property order. Attribute
            // values are escaped when the XmlDocument is written, so ReplaceXMLSymbols is not used
            // here, and a null value becomes an empty attribute.
            PropertyInfo[] properties = item.GetType().GetProperties();

            foreach (PropertyInfo propertyInfoObj in properties)
            {
                if (CheckForAttribute(propertyInfoObj))
                {
                    object value = propertyInfoObj.GetValue(item, null);
                    string propertyValue = "";
                    if (value != null)
                    {
                        propertyValue = value.ToString();
                    }
                    // A property counts as a list when its type is generic and its type name
                    // starts with List, as List<T> does with the name List`1.
                    if (propertyInfoObj.PropertyType.IsGenericType &&
                        propertyInfoObj.PropertyType.Name.StartsWith("List"))
                    {
                        item.GetXML(propertyInfoObj.Name, this, detailNode, ref xmlDoc);
                    }
                    else
                    {
                        detailNode.Attributes.Append(xmlDoc.CreateAttribute(propertyInfoObj.Name.ToString()));
                        detailNode.Attributes[propertyInfoObj.Name].Value = propertyValue.ToString();
                    }
                }
            }
        }

        private void GetPropertyDetails<T>(T item, ref StringBuilder xmlDoc)
            where T : IXMLDoc
        {
            // The text form needs two passes: every attribute has to be written before the ' > '
            // that closes the start tag, and nested list content only after it.
            PropertyInfo[] properties = item.GetType().GetProperties();

            foreach (PropertyInfo propertyInfoObj in properties)
            {
                if (CheckForAttribute(propertyInfoObj))
                {
                    object value = propertyInfoObj.GetValue(item, null);
                    string propertyValue = "";
                    if (value != null)
                    {
                        propertyValue = value.ToString();
                    }
                    if (!(propertyInfoObj.PropertyType.IsGenericType &&
                        propertyInfoObj.PropertyType.Name.StartsWith("List")))
                    {
                        xmlDoc.Append(" ");
                        xmlDoc.Append(propertyInfoObj.Name.ToString());
                        xmlDoc.Append(" = ");
                        xmlDoc.Append("\"");
                        xmlDoc.Append(ReplaceXMLSymbols(propertyValue.ToString()));
                        xmlDoc.Append("\"");
                    }
                }
            }
            xmlDoc.Append(" > ");
            foreach (PropertyInfo propertyInfoObj in properties)
            {
                if (CheckForAttribute(propertyInfoObj))
                {
                    if (propertyInfoObj.PropertyType.IsGenericType &&
                    propertyInfoObj.PropertyType.Name.StartsWith("List"))
                    {
                        item.GetXML(propertyInfoObj.Name, this, ref xmlDoc);
                    }
                }
            }
        }

        /// <summary>
        /// Removes &amp;#160; outright, then escapes &amp;, &lt;, &gt;, double and single quotes.
        /// &amp; goes first so the entities added after it are not escaped again: a &lt; b &amp;
        /// "c" becomes a &amp;lt; b &amp;amp; &amp;quot;c&amp;quot;, and text already holding
        /// &amp;lt; comes out as &amp;amp;lt;.
        /// </summary>
        public String ReplaceXMLSymbols(String XMLstring) {
            XMLstring = XMLstring.Replace("&#160;", "");
            XMLstring = XMLstring.Replace("&", "&amp;");
            XMLstring = XMLstring.Replace("<", "&lt;");
            XMLstring = XMLstring.Replace(">", "&gt;");
            XMLstring = XMLstring.Replace("\"", "&quot;");
            XMLstring = XMLstring.Replace("'", "&#39;");
            return XMLstring;
        }

        /// <summary>
        /// Properties are included by default. Only the first XMLAttribute found, inherited ones
        /// included, is read, and XmlConversion false excludes the property.
        /// </summary>
        private bool CheckForAttribute(PropertyInfo propertyInfoObj)
        {
            bool bReturn = true;
            XMLAttribute[] customAttributes = (XMLAttribute[])propertyInfoObj.GetCustomAttributes(typeof(XMLAttribute), true);
            if (customAttributes != null && customAttributes.Length > 0)
            {
                if (customAttributes[0].XmlConversion == false)
                {
                    bReturn = false;
                }
            }
            return bReturn;
        }
    }
}
