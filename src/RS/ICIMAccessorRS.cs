using System.Collections.Generic;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.DataModel;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.RS.DataModel;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.RS
{
    /// <summary>
    /// CIMAccessorRSのインターフェース
    /// </summary>
    public interface ICIMAccessorRS
    {
        /// <summary>
        /// SCSディレクトリ配下のautocfg.iniの採取を行いStationInfo.Xmlを作成する。<br />
        /// StationInfo.Xmlを取得しないユニットに対して、StationInfo.Xmlを生成し、返却する。
        /// </summary>
        /// <param name="domainNumber">ドメイン番号。</param>
        /// <param name="stationNumber">ステーション番号。</param>
        /// <param name="modules">Modules</param>
        /// <param name="proxyIpAddress">プロキシIPアドレス。</param>
        /// <param name="attachments">作成したStationinfoと添付ファイル。</param>
        /// <param name="mode">採取モード。</param>
        /// <returns>作成したStationinfoXML。失敗したらnull。</returns>
        string GetSCSInfo(int domainNumber, int stationNumber, RSModuleAddress modules, string proxyIpAddress, out IDictionary<string, string> attachments, CIMAccessor.DataModel.AcquisitionMode mode = CIMAccessor.DataModel.AcquisitionMode.Real);
    }
}
