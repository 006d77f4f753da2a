/*
 * Turns an XML fragment into a nested tree of DataEntity values. The fragment is wrapped in one
 * root element, and that root's child elements become the entries of the returned top-level map.
 * loadNode picks a builder from the element name (value, object or array), and the object and
 * array builders call back into loadNode for each child element.
 */
using System;
using System.Collections.Generic;
using norrivik.templateEditor.data;
using System.Xml;

namespace VelocityTemplateEditor
{
    class ContextCreator
    {
        public static Dictionary<String, DataEntity> createFromXml(String xml){
            XmlDocument doc = new XmlDocument();
            // The wrapper lets a fragment with several top-level elements parse, such as two
            // sibling value elements; LoadXml rejects a document with more than one root.
            doc.LoadXml("<data>"+xml+"</data>");

            // FirstChild is the data wrapper, because nothing comes before it in the string.
            return loadObject(doc.FirstChild).DataObject;
        }

        private static DataEntity loadObject(XmlNode node)
        {
            Dictionary<String, DataEntity> retVal = new Dictionary<String, DataEntity>();
            foreach ( XmlNode pNode in node.SelectNodes("*") ){
                KeyValuePair<String, DataEntity> entry = loadNode(pNode);
                // Dictionary.Add throws on a duplicate key, so two siblings with the same name
                // attribute fail, and so do two unnamed siblings, which are both keyed "".
                retVal.Add(entry.Key, entry.Value);
            }
            return new DataEntity(retVal);
        }

        private static DataEntity loadValue(XmlNode node)
        {
            return new DataEntity(node.InnerText);
        }

        private static DataEntity loadArray(XmlNode node)
        {
            List<DataEntity> retVal = new List<DataEntity>();
            foreach (XmlNode pNode in node.SelectNodes("*"))
            {
                retVal.Add(loadNode(pNode).Value);
            }
            return new DataEntity(retVal);
        }

        private static KeyValuePair<String, DataEntity> loadNode(XmlNode node)
        {
            // Array items keep their name but never use it.
            String name = "";
            // Only child elements reach here: comments and text between them are skipped.
            XmlNode nameNode = node.Attributes["name"];
            if (nameNode != null)
            {
                name = nameNode.Value;
            }
            // An element with any other name stays null and is still stored under its key.
            DataEntity entity = null;
            if (node.Name.Equals("value"))
            {
                entity = loadValue(node);
            }
            else if (node.Name.Equals("object"))
            {
                entity = loadObject(node);
            }
            else if (node.Name.Equals("array"))
            {
                entity = loadArray(node);
            }
            return new KeyValuePair<string, DataEntity>(name, entity);
        }
    }
}
