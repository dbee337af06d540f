using UnityEngine;
namespace ApiData
{
    public class TrainingRelationList
    {
        /// <summary> フレンドID </summary>
        public int friend_id { get; set; }
        /// <summary> 暗号化フレンドID </summary>
        public int crypted_friend_id { get; set; }
        /// <summary> 名前 </summary>
        public string name { get; set; }
        /// <summary> レベル </summary>
        public int level { get; set; }
        /// <summary> ハイスコア </summary>
        public int high_score { get; set; }
        /// <summary> フレンド武将の武将ID </summary>
        public int front_chara_id { get; set; }
        /// <summary> フレンド武将のレベル </summary>
        public int front_chara_level { get; set; }
        /// <summary> 進化回数 </summary>
        public int evolution { get; set; }
        /// <summary> 解除可能かどうか </summary>
        public bool is_removable { get; set; }
        /// <summary> 師匠かどうか </summary>
        public bool is_master { get; set; }
        /// <summary> 弟子かどうか </summary>
        public bool is_rookie { get; set; }
        /// <summary> 師匠申請を送っているかどうか </summary>
        public bool is_master_offer { get; set; }
        /// <summary> 弟子申請を送っているかどうか </summary>
        public bool is_rookie_offer { get; set; }
        /// <summary>
        /// True only when evolution is 1 or more; 0 or a negative count gives false.
        /// </summary>
        public bool isEvole {
            get {
                return 0 < evolution;
            }
        }

        /// <summary>
        /// Logs every field in declaration order joined by " : ". A null name shows as an empty
        /// segment, because string concatenation treats null as empty.
        /// </summary>
        public void Dump()
        {
            Debug.Log(friend_id + " : " + crypted_friend_id + " : " + name + " : " + level + " : " + high_score + " : " + front_chara_id + " : " + front_chara_level + " : " + evolution
         + " : " + is_removable + " : " + is_master + " : " + is_rookie + " : " + is_master_offer + " : " + is_rookie_offer);
        }
    }
}
