/*
 * Typed WCF client that forwards GetSCSInfo over a channel built from the binding and endpoint
 * supplied by CIMAccessorServiceProxyFactoryRS.
 */
using System.ServiceModel;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS.Args;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS.Result;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS
{
    /// <summary>
    /// ClientProxy Class for CI Message Service RS
    /// </summary>
    public class CIMAccessorServiceProxyRS :
        ClientBase<ICIMAccessorServiceRS>,
        ICIMAccessorServiceRS
    {
        #region Constructor
        public CIMAccessorServiceProxyRS(
            System.ServiceModel.Channels.Binding binding,
            System.ServiceModel.EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        { }
        #endregion

        #region ICIMAccessorServiceRS implementation
        /// <summary>
        /// ステーション情報を取得します
        /// </summary>
        /// <param name="args">メソッド引数</param>
        /// <returns>メソッドの戻り値</returns>
        public GetSCSInfoRetVal GetSCSInfo(
            GetSCSInfoArgs args)
        {
            // Exceptions from the channel propagate unchanged. CallAccessorMethodCore invokes this
            // method through reflection, unwraps those exceptions and sorts them by type.
            return this.Channel.GetSCSInfo(args);
        }
        #endregion
    }
}
