/*
 * Carries the service's XML result, held by XMLRetValBase, together with a serialized dictionary
 * of attachments.
 */
using System;
using System.Runtime.Serialization;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.Args;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.Result;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS.Result
{
    /// <summary>
    /// Result Value of Station Information Acquisition 
    /// </summary>
    [DataContract]
    public class GetSCSInfoRetVal : XMLRetValBase
    {
        [DataMember]
        public AttachmentsDictionary Attachments { get; set; }

        /// <summary>
        /// Gives empty XML and an empty dictionary; the new() constraint in CallAccessorMethodCore
        /// relies on this constructor.
        /// </summary>
        public GetSCSInfoRetVal()
            :
            this(string.Empty, new AttachmentsDictionary())
        {
        }

        public GetSCSInfoRetVal(string xml)
            :
            this(xml, new AttachmentsDictionary())
        {
        }

        public GetSCSInfoRetVal(
            string xml,
            AttachmentsDictionary attachments)
            :
            base(xml)
        {
            // Null attachments are rejected, so a result built by these constructors starts with a
            // non-null dictionary.
            if (attachments == null)
            {
                throw new ArgumentNullException("attachments");
            }
            this.Attachments = attachments;
        }
    }
}
