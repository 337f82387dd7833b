using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.Result
{
    /// <summary>
    /// Base of the results that carry XML text.
    /// </summary>
    [DataContract]
    public class XMLRetValBase
    {
        [DataMember]
        public string XML { get; set; }

        public XMLRetValBase()
            :
            this(string.Empty)
        {
        }

        public XMLRetValBase(string xml)
        {
            this.XML = xml;
        }
    }

    /// <summary>
    /// Attached files, name to text.
    /// </summary>
    [CollectionDataContract]
    public class AttachmentsDictionary : Dictionary<string, string>
    {
    }
}
