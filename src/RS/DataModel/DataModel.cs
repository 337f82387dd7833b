using System.Collections.Generic;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.RS.DataModel
{
    /// <summary>
    /// FIOアドレス。
    /// </summary>
    public class FIOAddress
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public FIOAddress()
        {
            // Defaults give an empty module type and zero numbers; a zero slot lies outside the
            // documented 1 to 21 range, and nothing here checks the range.
            ModuleType = string.Empty;
            NodeNumber = 0;
            SlotNumber = 0;
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="moduleType">モジュール形式名。</param>
        /// <param name="nodeNumber">ノード番号 0～255。</param>
        /// <param name="slotNumber">スロット番号 1～21。</param>
        public FIOAddress(string moduleType, int nodeNumber, int slotNumber)
        {
            // Values are stored as given, with no range check on node or slot number.
            ModuleType = moduleType;
            NodeNumber = nodeNumber;
            SlotNumber = slotNumber;
        }

        /// <summary>
        /// モジュール形式名。
        /// </summary>
        public string ModuleType { get; set; }

        /// <summary>
        /// ノード番号 0～255。
        /// </summary>
        public int NodeNumber { get; set; }

        /// <summary>
        /// スロット番号 1～21。
        /// </summary>
        public int SlotNumber { get; set; }
    }

    /// <summary>
    /// NIOアドレス。
    /// </summary>
    public class NIOAddress
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public NIOAddress()
        {
            // The default unit and slot of zero lie outside the documented ranges and are not
            // validated.
            ModuleType = string.Empty;
            NodeNumber = 0;
            UnitNumber = 0;
            SlotNumber = 0;
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="moduleType">モジュール形式名。</param>
        /// <param name="nodeNumber">ノード番号 0～255。</param>
        /// <param name="unitNumber">ユニット番号 1～8。</param>
        /// <param name="slotNumber">スロット番号 1～20。</param>
        public NIOAddress(string moduleType, int nodeNumber, int unitNumber, int slotNumber)
        {
            // Values are stored as given; nothing enforces unit 1 to 8 or slot 1 to 20.
            ModuleType = moduleType;
            NodeNumber = nodeNumber;
            UnitNumber = unitNumber;
            SlotNumber = slotNumber;
        }

        /// <summary>
        /// モジュール形式名。
        /// </summary>
        public string ModuleType { get; set; }

        /// <summary>
        /// ノード番号 0～255。
        /// </summary>
        public int NodeNumber { get; set; }

        /// <summary>
        /// ユニット番号 1～8。
        /// </summary>
        public int UnitNumber { get; set; }

        /// <summary>
        /// スロット番号 1～20。
        /// </summary>
        public int SlotNumber { get; set; }
    }

    /// <summary>
    /// NIUアドレス。
    /// </summary>
    public class NIUAddressRS
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public NIUAddressRS()
        {
            // Position defaults to empty rather than L or R.
            ModuleType = string.Empty;
            NodeNumber = 0;
            Position = string.Empty;
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="moduleType">モジュール形式名。</param>
        /// <param name="nodeNumber">ノード番号 0～255。</param>
        /// <param name="position">筺体位置 L または R。</param>
        public NIUAddressRS(string moduleType, int nodeNumber, string position)
        {
            // Position is stored as given; nothing here checks that it is L or R.
            ModuleType = moduleType;
            NodeNumber = nodeNumber;
            Position = position;
        }

        /// <summary>
        /// モジュール形式名。
        /// </summary>
        public string ModuleType { get; set; }

        /// <summary>
        /// ノード番号 0～255。
        /// </summary>
        public int NodeNumber { get; set; }

        /// <summary>
        /// 筺体位置 L または R。
        /// </summary>
        public string Position { get; set; }
    }

    /// <summary>
    /// 子局モジュールアドレスリスト。
    /// </summary>
    public class RSModuleAddress
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public RSModuleAddress()
        {
            // All three lists start empty and their setters are private, so callers fill the
            // existing lists and never get null ones.
            FIOList = new List<FIOAddress>();
            NIOList = new List<NIOAddress>();
            NIUList = new List<NIUAddressRS>();
        }

        /// <summary>
        /// FIOアドレスのリスト。
        /// </summary>
        public List<FIOAddress> FIOList { get; private set; }

        /// <summary>
        /// NIOアドレスのリスト。
        /// </summary>
        public List<NIOAddress> NIOList { get; private set; }

        /// <summary>
        /// NIUアドレスのリスト。
        /// </summary>
        public List<NIUAddressRS> NIUList { get; private set; }
    }
}
