using UnityEngine;

namespace ApiData
{
    public class TrainingReward
    {
        /// <summary> 報酬コメント </summary>
        public string comment { get; set; }
        /// <summary> 種別 </summary>
        public int obj_kind { get; set; }
        /// <summary> 獲得物ID </summary>
        public int obj_id { get; set; }
        /// <summary> 獲得量 </summary>
        public int obj_value { get; set; }
        /// <summary> 送り主が師匠かどうかを表すフラグ </summary>
        public bool from_master { get; set; }

        
        /// <summary>
        /// Logs all five fields joined by " : ", with from_master printed as True or False.
        /// </summary>
        public void Dump()
        {
            Debug.Log(comment + " : " + obj_kind + " : " + obj_id + " : " + obj_value + " : " + from_master);
        }
    }
}
