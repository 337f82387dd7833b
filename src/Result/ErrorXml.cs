/*
 * Builds a one-element error document whose root has the given name and carries only a Status
 * attribute holding the given result. The base class gets an empty data set and an empty IP
 * address, so nothing is taken from data.
 */
using System.Collections.Generic;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Common;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Result
{
    /// <summary>
    /// エラーXML: the empty root element with the result as its Status.
    /// </summary>
    public class ErrorXml : ResultXml
    {
        private string name;
        private AgentResult result;

        public ErrorXml(string name, AgentResult result)
            : base(new Dictionary<string, string>(), string.Empty, result)
        {
            this.name = name;
            this.result = result;
        }

        public override string GetXml(string key)
        {
            // If the writer cannot be created, the base class logs the error and an empty string
            // is returned.
            if (!this.CreateXmlWriter())
            {
                return string.Empty;
            }
            // Disposing the returned object writes the end tag, so the root stays empty; for
            // example, the name StationInfo with NG gives <StationInfo Status="NG" />.
            using (this.WriteStartElement(this.name))
            {
                this.WriteAttributeString("Status", this.result.ToString());
            }
            return this.CloseXmlWriter();
        }
    }
}
