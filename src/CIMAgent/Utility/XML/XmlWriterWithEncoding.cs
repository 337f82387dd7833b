/*
 * Wraps an XmlWriter that writes UTF-8 into a MemoryStream, so XML can be built element by element
 * and read back as a string. The interface exposes only part of the writer; WriteString and
 * WriteNode exist on the class alone. Calls must keep XmlWriter's order: a start element, then its
 * attributes, then its content, then a matching end element, and finally Close, which flushes the
 * writer before ToString reads the stream.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAgent.Utility.XML
{
    /// <summary>
    /// In-memory XML writer
    /// </summary>
    public interface IXmlWriterWithEncoding : IDisposable
    {
        void WriteStartElement(string localName);

        void WriteAttributeString(string localName, string value);

        void WriteElementString(string localName, string value);

        void WriteEndElement();

        void Close();
    }

    /// <summary>
    /// Writes UTF-8 XML into memory; ToString gives the text written once the writer is closed.
    /// </summary>
    public class XmlWriterWithEncoding : IXmlWriterWithEncoding
    {
        /// <summary>
        /// UTF8Encoding(false) writes no byte order mark, so the text decoded in ToString carries
        /// no leading BOM character.
        /// </summary>
        private static readonly Encoding encoding = new UTF8Encoding(false);
        private MemoryStream stream = new MemoryStream();
        private XmlWriter writer;

        public XmlWriterWithEncoding()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = XmlWriterWithEncoding.encoding;
            this.writer = XmlWriter.Create(this.stream, settings);
        }

        public void WriteStartElement(string localName)
        {
            this.writer.WriteStartElement(localName);
        }

        public void WriteAttributeString(string localName, string value)
        {
            this.writer.WriteAttributeString(localName, value);
        }

        public void WriteElementString(string localName, string value)
        {
            this.writer.WriteElementString(localName, value);
        }

        public void WriteString(string text)
        {
            this.writer.WriteString(text);
        }

        /// <summary>
        /// Copies a node of another document whole.
        /// </summary>
        public void WriteNode(XmlNode node)
        {
            // WriteTo copies the node together with its attributes and children.
            node.WriteTo(this.writer);
        }

        public void WriteEndElement()
        {
            this.writer.WriteEndElement();
        }

        public void Close()
        {
            // Close flushes buffered output into the stream; text written before Close may not be
            // in the stream yet.
            this.writer.Close();
        }

        public void Dispose()
        {
            this.writer.Close();
        }

        public override string ToString()
        {
            // ToArray copies the whole buffer, so this works after Close; called before Close, it
            // can miss output that is still buffered.
            return XmlWriterWithEncoding.encoding.GetString(this.stream.ToArray());
        }
    }
}
