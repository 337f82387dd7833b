/*
 * Three outcomes of an agent query; ResultXml writes them by name in Status attributes.
 */
namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Result
{
    /// <summary>
    /// AGENTの情報取得結果。
    /// </summary>
    public enum AgentResult
    {
        OK,
        NG,
        Abnormal,
    }
}
