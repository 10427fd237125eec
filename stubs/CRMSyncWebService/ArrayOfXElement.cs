// Stands in for the ArrayOfXElement type of the generated CRMSyncWebService proxy (not in this
// repository): the elements of a DataSet answer (schema and diffgram), read as they come.
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CRMSyncWebService
{
    [XmlSchemaProvider(null, IsAny = true)]
    public class ArrayOfXElement : IXmlSerializable
    {
        public List<XElement> Nodes { get; } = new List<XElement>();

        public XmlSchema GetSchema() => null;

        public void ReadXml(XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.ReadStartElement();
            while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element)
                    Nodes.Add((XElement)XNode.ReadFrom(reader));
                else
                    reader.Read();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (var node in Nodes)
                node.WriteTo(writer);
        }
    }
}
