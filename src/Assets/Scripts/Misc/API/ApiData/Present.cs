/*
 * Present-box data. Each PresentData carries one Obj reward. PresentReceive reports the outcome of
 * claiming one present, with a Chara for a received character. The Dump methods write fields to
 * the Unity log.
 */
using UnityEngine;

namespace ApiData
{
    /// <summary>
    /// プレゼント
    /// </summary>
    public class PresentData
    {
        public int id { get; set; }
        public int kind { get; set; }
        public string title { get; set; }
        public string comment { get; set; }
        /// <summary> 受け取り状態（0:未受け取り） </summary>
        public int status { get; set; }
        public Obj obj { get; set; }
        public string from_date { get; set; }
        public string to_date { get; set; }
        public string update_date { get; set; }
    }

    /// <summary>
    /// 獲得物
    /// </summary>
    public class Obj
    {
        /// <summary>
        /// This kind, id and value triple is the same reward shape that GachaGift, GachaResult,
        /// MissionInfo and PuzzleFinishReward repeat inline.
        /// </summary>
        public int obj_kind { get; set; }
        public int obj_id { get; set; }
        public int obj_value { get; set; }
    }

    /// <summary>
    /// プレゼント受け取り結果
    /// </summary>
    public class PresentReceive
    {
        public int id { get; set; }
        public bool result { get; set; }
        public Chara chara { get; set; }

        public void Dump()
        {
            // Logs in the form "12 : True", because bool converts to "True" or "False".
            Debug.Log(id + " : " + result);
        }
    }

    /// <summary>
    /// 受け取ったキャラクター
    /// </summary>
    public class Chara
    {
        public int chara_id { get; set; }
        /// <summary> 変換されたスタミナ </summary>
        public int heart { get; set; }
        /// <summary> 所持済み（1:所持済み） </summary>
        public int exist { get; set; }

        public void Dump()
        {
            // Logs the three fields separated by " : ", for example "101 : 0 : 1".
            Debug.Log(chara_id + " : " + heart + " : " + exist);
        }
    }
}
