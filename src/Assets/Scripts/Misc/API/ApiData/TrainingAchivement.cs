using UnityEngine;

namespace ApiData
{
    public class TrainingAchivement
    {
        /// <summary> ミッション名 </summary>
        public string title { get; set; }
        /// <summary> 種別 </summary>
        public int obj_kind { get; set; }
        /// <summary> 獲得物ID </summary>
        public int obj_id { get; set; }
        /// <summary> 獲得した合計値 </summary>
        public int obj_value { get; set; }
        /// <summary> ミッション達成したかどうかのフラグ </summary>
        public bool is_achivement { get; set; }
        /// <summary> 報酬受取済みかどうかのフラグ </summary>
        public bool is_disable { get; set; }

        
        /// <summary>
        /// Logs title, kind, id, value and the achievement flag joined by " : "; is_disable is not
        /// included.
        /// </summary>
        public void Dump()
        {
            Debug.Log(title + " : " + obj_kind + " : " + obj_id + " : " + obj_value + " : " + is_achivement);
        }
    }
}
