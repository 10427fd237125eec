// Stands in for the generated proxy of the outside CRM SOAP service (CRMSyncWebService.asmx):
// the holder of the XML nodes (a DataSet diffgram) that its operations return.

namespace CRMSyncWebService
{
    [System.Xml.Serialization.XmlSchemaProviderAttribute(null, IsAny=true)]
    public class ArrayOfXElement : System.Xml.Serialization.IXmlSerializable
    {
        
        private System.Collections.Generic.List<System.Xml.Linq.XElement> nodesField;

        public ArrayOfXElement()
        {
            this.nodesField = new System.Collections.Generic.List<System.Xml.Linq.XElement>();
        }
        
        public virtual System.Collections.Generic.List<System.Xml.Linq.XElement> Nodes
        {
            get
            {
                return this.nodesField;
            }
        }
        
        public virtual System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }
        
        public virtual void WriteXml(System.Xml.XmlWriter writer)
        {
            System.Collections.Generic.IEnumerator<System.Xml.Linq.XElement> enumerator = this.nodesField.GetEnumerator();
            try
            {
                for (
                ; enumerator.MoveNext(); 
                )
                {
                    System.Xml.Linq.XElement item = enumerator.Current;
                    ((System.Xml.Serialization.IXmlSerializable)(item)).WriteXml(writer);
                }
            }
            finally
            {
                enumerator.Dispose();
            }
        }
        
        public virtual void ReadXml(System.Xml.XmlReader reader)
        {
            while ((reader.NodeType != System.Xml.XmlNodeType.EndElement))
            {
                if ((reader.NodeType == System.Xml.XmlNodeType.Element))
                {
                    System.Xml.Linq.XElement item = new System.Xml.Linq.XElement(((System.Xml.Linq.XName)("default")));
                    ((System.Xml.Serialization.IXmlSerializable)(item)).ReadXml(reader);
                    this.Nodes.Add(item);
                }
                else
                {
                    reader.Skip();
                }
            }
        }
    }
}
