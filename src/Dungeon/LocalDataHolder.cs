/*
 * Loads each master table's text from the master_data asset bundle and serves it by MasterType
 * index. Load clears IsLoaded and starts a coroutine, which waits for the bundle and then reads
 * every entry of m_masterDataList in order into a parallel raw-string array. IsLoaded is set when
 * that loop ends, so callers should poll it before reading tables.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MasterData;

/// <summary>
/// ローカルマスタデータ保持クラス
/// ゲーム起動時に生成し、ゲーム終了まで破還してはいけない
/// </summary>
public class LocalDataHolder
{
    private const string MASTER_BUNDLE = "master_data";
    private const string EXTENSION = ".bytes";
    private const string CHECK_WWW_FORMAT = "://";

    string[] m_MasterDataRaw;
    string m_LocalDataPath = string.Format("{0}/Dummy/", Application.streamingAssetsPath);
    readonly int masterDataCount = Enum.GetNames(typeof(MasterType)).Length;

    struct MasterData
    {
        /// <summary>
        /// マスタファイル名
        /// </summary>
        public string fileName;
        /// <summary>
        /// クラス名
        /// </summary>
        public Type classType;

        /// <summary>
        /// テーブル名
        /// </summary>
        public string tableName;

        public MasterData(string fileName, Type classType, string tableName)
        {
            this.fileName = fileName;
            this.classType = classType;
            this.tableName = tableName;
        }
    }

    /// <summary>
    /// Order is the lookup key: entry i's text lands in m_MasterDataRaw[i], and both getters index
    /// by (int)MasterType, so adding or reordering entries here must match the enum.
    /// </summary>
    MasterData[] m_masterDataList = new MasterData[] {
        new MasterData("GlobalData",                typeof(GlobalDataMaster),          "GlobalData"),
        new MasterData("mst_exp_player",            typeof(ExpPlayerMaster),           "mst_exp_player"),
        new MasterData("mst_exp_skill",             typeof(ExpSkillMaster),            "mst_exp_skill"),
        new MasterData("mst_exp_character",         typeof(ExpFrontMaster),            "mst_exp_character"),
        new MasterData("mst_item",                  typeof(ItemMaster),                "mst_item"),
        new MasterData("mst_character",             typeof(MasterCharcter),            "mst_character"),
        new MasterData("mst_skill",                 typeof(MasterSkill),               "mst_skill"),
        new MasterData("mst_enemy",                 typeof(MasterEnemy),               "mst_enemy"),
        new MasterData("mst_character_limited",     typeof(MstCharacterLimited),       "mst_character_limited"),
        new MasterData("mst_quest_stage",           typeof(MstQuestStage),             "mst_quest_stage"),
        new MasterData("mst_ip",                    typeof(MstIp),                     "mst_ip"),
        new MasterData("mst_person",                typeof(MstPerson),                 "mst_person"),
        new MasterData("mst_login_bonus_special_info",       typeof(MstLoginBonusSpecialInfo),      "mst_login_bonus_special_info"),
        new MasterData("mst_login_bonus_special_reward",     typeof(MstLoginBonusSpeciaReward),     "mst_login_bonus_special_reward"),
        new MasterData("mst_mission",               typeof(MstMission),                "mst_mission" ),
        new MasterData("mst_gasha_effect_color",    typeof(MstGashaEffectColor),       "mst_gasha_effect_color"),
        new MasterData("mst_gasha_effect_design",   typeof(MstGashaEffectDesign),      "mst_gasha_effect_design"),
        new MasterData("mst_stage_mission",         typeof(MstStageMission),            "mst_stage_mission"),
        new MasterData("mst_server_config",         typeof(MstServerConfig),            "mst_server_config"),
    };

    /// <summary>
    /// 読み込みが完了したかどうか
    /// </summary>
    public bool IsLoaded { get; private set; }

    /// <summary>
    /// マスタデータの読み込み開始
    /// </summary>
    public void Load()
    {
        // Reset so that callers polling IsLoaded wait for this run to finish.
        IsLoaded = false;
        CoroutineProcessor.Start(LoadAllMasterRawDataAsync());
    }

    /// <summary>
    /// 生マスタデータ取得
    /// </summary>
    public string GetRawMaster(MasterType masterData)
    {
        // There is no bounds or null check, so a table whose asset was missing returns null, and a
        // value beyond the list length throws IndexOutOfRangeException.
        return m_MasterDataRaw[(int)masterData];
    }

    public string GetMasterClass(MasterType masterData)
    {
        // Builds a namespace-qualified type name string; for example, index 4 selects the mst_item
        // entry and yields "MasterData.ItemMaster".
        return "MasterData." + m_masterDataList[(int)masterData].classType.Name;
    }

    IEnumerator LoadAllMasterRawDataAsync()
    {
        string masterPath = "";
        int totalMasterTables = m_masterDataList.Length;
        // Sized from the list rather than from the enum, which keeps the two arrays parallel.
        m_MasterDataRaw = new string[totalMasterTables];


        var requestMasterBundle = StaticMonoBehaviour<ResourceManager>.instance.LoadAssetBundle( MASTER_BUNDLE ) ;
        // Polls once per frame until the bundle request finishes, because the text asset loads
        // below read from this bundle.
        while ( !requestMasterBundle.IsDone )
            yield return 0f ;

        for ( int i = 0; i < totalMasterTables; i++ )
        {
            var masterTextAsset = StaticMonoBehaviour<ResourceManager>.instance.LoadTextAsset( m_masterDataList[ i ].fileName , MASTER_BUNDLE ) ;
            if ( masterTextAsset == null )
            {
                // A missing table is skipped and its slot stays null, while loading continues and
                // still finishes.
                Debug.LogWarning( "NoMasterData:" + i ) ;
                continue ;
            }

            // Strips leading and trailing whitespace before the text is stored.
            m_MasterDataRaw[ i ] = masterTextAsset.text.Trim() ;
        }

        // Set once every table has been attempted, so true does not guarantee that all slots are
        // non-null.
        IsLoaded = true;
    }
}
