/*
 * Declares a WCF service contract whose one SOAP operation takes GetSCSInfoArgs and returns
 * GetSCSInfoRetVal.
 */
using System.ServiceModel;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS.Args;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS.Result;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.RS.DataModel;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS
{
    /// <summary>
    /// Accessor RS機能を提供するSOAPサービスのインタフェース。
    /// </summary>
    [ServiceContract]
    public interface ICIMAccessorServiceRS
    {
        /// <summary>
        /// Without a Name set, the operation is published as GetSCSInfo.
        /// </summary>
        [OperationContract]
        GetSCSInfoRetVal GetSCSInfo(GetSCSInfoArgs args);
    }
}
