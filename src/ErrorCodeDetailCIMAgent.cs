/*
 * Lists detail codes for CIM agent errors: one internal error and four failures in reaching the
 * accessor service.
 */
namespace Welbetor.IA.iPCS.ChronusENG
{
    /// <summary>
    /// CIMエラーの詳細コード。
    /// </summary>
    public enum ErrorCodeDetailCIMAgent
    {
        InternalError,
        AccessorServiceMethodNotFound,
        AccessorServiceWcfUserAuthentificationError,
        AccessorServiceCommunicationError,
        AccessorServiceTimeoutError,
    }
}
