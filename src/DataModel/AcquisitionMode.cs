/*
 * Names two data acquisition modes, Normal and Real, numbered 0 and 1.
 */
namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.DataModel
{
    /// <summary>
    /// データ取得モード。
    /// </summary>
    public enum AcquisitionMode
    {
        Normal,
        Real,
    }
}
