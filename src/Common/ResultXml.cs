using System;
using System.Collections.Generic;
using System.Xml;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Result;
using Welbetor.IA.iPCS.ChronusENG.CIMAgent.Utility.XML;
using Welbetor.IA.iPCS.ChronusENG.Log;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Common
{
    /// <summary>
    /// Base of the result XML builders: writes XML from collected data, key to XML text.
    /// </summary>
    public abstract class ResultXml
    {
        #region Member Variables
        protected ILogger logger;
        private IDictionary<string, string> data;
        private string ipAddress;
        private AgentResult status;
        private XmlWriterWithEncoding writer;

        /// <summary>
        /// Set when a field written with its status was not found in the data.
        /// </summary>
        private bool hasNGField;
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="data">CIM情報を格納しているデータ構造。</param>
        /// <param name="ipAddress">IPアドレス。</param>
        /// <param name="status">AGENTの情報取得結果。</param>
        protected ResultXml(IDictionary<string, string> data, string ipAddress, AgentResult status)
        {
            this.data = data;
            this.ipAddress = ipAddress;
            this.status = status;
            this.logger = LoggerManager.Instance.GetLoggerByObject(this);
        }
        #endregion

        /// <summary>
        /// データ構造よりXMLを作成します。
        /// </summary>
        public abstract string GetXml(string key);

        #region Writer
        protected bool CreateXmlWriter()
        {
            try
            {
                this.writer = new XmlWriterWithEncoding();
                this.hasNGField = false;
                return true;
            }
            catch (Exception e)
            {
                this.logger.Error("XmlWriter cannot be created.", e);
                return false;
            }
        }

        /// <summary>
        /// Writes a start tag; disposing the result writes its end tag.
        /// </summary>
        protected IDisposable WriteStartElement(string name)
        {
            this.writer.WriteStartElement(name);
            return new EndElementWriter(this.writer);
        }

        /// <summary>
        /// Ends the document and returns its text.
        /// </summary>
        protected string CloseXmlWriter()
        {
            this.writer.Close();
            return this.writer.ToString();
        }

        protected void WriteRootAttribute(string key)
        {
            this.WriteAttributeString("IPAddress", this.ipAddress);
            this.WriteAttributeString("Status", this.status.ToString());
        }

        protected void WriteAttributeRevision(string key)
        {
            this.WriteAttributeString("Revision", ResultXml.GetValue(this.GetDocument(key), "/*/@Revision"));
        }

        protected void WriteAttributeString(string name, string value)
        {
            this.writer.WriteAttributeString(name, value ?? string.Empty);
        }

        protected void WriteAttributeString(string name, XmlNode node, string xpath)
        {
            this.WriteAttributeString(name, ResultXml.GetValue(node, xpath));
        }

        protected void WriteString(XmlNode node, string xpath)
        {
            this.writer.WriteString(ResultXml.GetValue(node, xpath));
        }

        protected void WriteElementString(string name, string value)
        {
            this.writer.WriteElementString(name, value ?? string.Empty);
        }

        protected void WriteElementString(string name, XmlNode node, string xpath)
        {
            this.WriteElementString(name, ResultXml.GetValue(node, xpath));
        }

        /// <summary>
        /// Writes the text at xpath with Status OK, or empty text with Status NG when the data
        /// lacks it.
        /// </summary>
        protected void WriteElementStringWithStatus(string name, string key, string xpath, string attrName, string attrValue)
        {
            XmlDocument document = this.GetDocument(key);
            bool found = document != null && document.SelectSingleNode(xpath) != null;
            using (this.WriteStartElement(name))
            {
                this.WriteAttributeString(attrName, attrValue);
                this.WriteAttributeString("Status", (found ? AgentResult.OK : AgentResult.NG).ToString());
                this.writer.WriteString(ResultXml.GetValue(document, xpath));
            }
            if (!found)
            {
                this.hasNGField = true;
            }
        }

        /// <summary>
        /// Copies the License elements of all the data whole.
        /// </summary>
        protected void WriteLicenseInformation()
        {
            foreach (string key in this.data.Keys)
            {
                XmlNodeList licenses = this.SelectNodes(key, "//License");
                if (licenses != null)
                {
                    foreach (XmlNode license in licenses)
                    {
                        this.writer.WriteNode(license);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the root's Status to NG when the given status was OK and a field was NG.
        /// </summary>
        protected void UpdateRootStatus(ref string xml)
        {
            if (this.status == AgentResult.OK && this.hasNGField)
            {
                XmlDocument document = new XmlDocument();
                document.PreserveWhitespace = true;
                document.LoadXml(xml);
                document.DocumentElement.SetAttribute("Status", AgentResult.NG.ToString());
                xml = document.OuterXml;
            }
        }
        #endregion

        #region Data
        /// <summary>
        /// The nodes at xpath in the data under key; null when there is no data under key.
        /// </summary>
        protected XmlNodeList SelectNodes(string key, string xpath)
        {
            XmlDocument document = this.GetDocument(key);
            return (document == null) ? null : document.SelectNodes(xpath);
        }

        private XmlDocument GetDocument(string key)
        {
            string text;
            if (!this.data.TryGetValue(key, out text) || string.IsNullOrEmpty(text))
            {
                return null;
            }
            XmlDocument document = new XmlDocument();
            document.LoadXml(text);
            return document;
        }

        private static string GetValue(XmlNode node, string xpath)
        {
            XmlNode found = (node == null) ? null : node.SelectSingleNode(xpath);
            return (found == null) ? string.Empty : found.InnerText;
        }
        #endregion

        /// <summary>
        /// Writes the end tag of the element it was made for.
        /// </summary>
        private class EndElementWriter : IDisposable
        {
            private XmlWriterWithEncoding writer;

            public EndElementWriter(XmlWriterWithEncoding writer)
            {
                this.writer = writer;
            }

            public void Dispose()
            {
                this.writer.WriteEndElement();
            }
        }
    }
}
