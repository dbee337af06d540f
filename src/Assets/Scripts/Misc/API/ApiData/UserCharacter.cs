using MasterData;
using System;
using UnityEngine;

namespace ApiData
{


    public class UserCharacter
    {
        /// <summary> プライマリーキー（PK_user_character） </summary>
        public int id { get; set; }
        /// <summary> 外部キー（FK_user_character/user_table/id） </summary>
        public int user_id { get; set; }
        /// <summary> レベル </summary>
        public int level { get; set; }
        /// <summary> 最大レベル </summary>
        public int max_level { get; set; }
        /// <summary> 経験値 </summary>
        public int exp { get; set; }
        /// <summary> HP </summary>
        public int hp { get; set; }
        /// <summary> 攻撃力 </summary>
        public int attack { get; set; }
        /// <summary> 回復力 </summary>
        public int recovery { get; set; }
        /// <summary> 進化回数 </summary>
        public int evolve { get; set; }
        /// <summary> スキルLv </summary>
        public int skill_level { get; set; }
        /// <summary> スキル経験値 </summary>
        public int skill_exp { get; set; }
        /// <summary> 武将ID </summary>
        public int master_id { get; set; }
        /// <summary> レアリティ </summary>
        public int master_rarity { get; set; }
        /// <summary> 登録日時 </summary>
        public string insert_date { get; set; }
        /// <summary> 更新日時 </summary>
        public string update_date { get; set; }

        public UserCharacter()
        {
        }

        /// <summary>
        /// Builds a fresh character from master data. Rarity and base stats are copied and skill
        /// level starts at 1, while level, exp, evolve and the ids stay 0. A null mst throws
        /// NullReferenceException.
        /// </summary>
        public UserCharacter( MasterCharcter mst )
        {
            master_rarity = mst.rarity;
            hp = mst.base_hp;
            attack = mst.base_attack;
            recovery = mst.base_recovery;
            skill_level = 1;
        }

        /// <summary>
        /// 現在進化回数から最大取得可能なスキルレベルを算出、
        /// スキルレベル最大値を超えないように丸める
        /// </summary>
        /// <returns>最大取得可能なスキルレベル値</returns>
        public int GetEvoSkillMaxLv()
        {
            // The skill cap rises by one per evolution and stops at 6. For example, evolve 0 gives
            // 1, evolve 3 gives 4 and evolve 7 gives 6. A negative evolve gives a cap below 1.
            return Math.Min( evolve + 1, 6 );
        }

        public void Dump()
        {
            // Logs every field in declaration order joined by ":".
            Debug.Log(id + ":" + user_id + ":" + level + ":" + max_level + ":" + exp + ":" + hp + ":" + attack + ":" + recovery
                + ":" + evolve + ":" + skill_level + ":" + skill_exp + ":" + master_id + ":" + master_rarity + ":" + insert_date + ":" + update_date);
        }
    }

    public class UserCharacterSet : Cloneable
    {
        /// <summary> ユーザーID </summary>
        public int user_id { get; set; }
        public int type { get; set; }
        /// <summary> 編成武将情報 </summary>
        public System.Collections.Generic.List<int> chara_id { get; set; }
        /// <summary> 登録日時 </summary>
        public string insert_date { get; set; }
        /// <summary> 更新日時 </summary>
        public string updae_date { get; set; }

        /// <summary> 主将武将ID </summary>
        public int front_chara_id { get; set; }

        /// <summary> 副将武将ID </summary>
        public int support_chara_id { get; set; }

        /// <summary> 下段武将ID </summary>
        public int bottom_chara_id { get; set; }

        /// <summary> 上段武将ID </summary>
        public int top_chara_id { get; set; }

        public void Dump()
        {
            // Logs only the user id and the front and support ids; chara_id, type and the top and
            // bottom slots are left out.
            Debug.Log(user_id + " : " + front_chara_id + " : " + support_chara_id);
        }
    }

    public class UserInfo : Cloneable
    {
        /// <summary> ユーザーID </summary>
        public int user_id { get; set; }
        /// <summary> ユーザー名 </summary>
        public String name { get; set; }
        /// <summary> ユーザーレベル </summary>
        public int level { get; set; }
        /// <summary> 経験値 </summary>
        public int exp { get; set; }
        /// <summary> ダイアモンド </summary>
        public int diamond { get; set; }
        /// <summary> 無料ダイヤモンド </summary>
        public int free_diamond { get; set; }
        /// <summary> コイン </summary>
        public int coin { get; set; }
        /// <summary> スタミナ </summary>
        public int heart { get; set; }
        /// <summary> スタミナ最終消費日 </summary>
        public string heart_date { get; set; }
        /// <summary> スタミナ最大値 </summary>
        public int max_heart { get; set; }
        /// <summary> スタミナ拡張値 </summary>
        public int ext_heart { get; set; }
        /// <summary> フレンド上限値 </summary>
        public int max_friend { get; set; }
        /// <summary> 武将の所持数上限 </summary>
        public int max_character { get; set; }
        /// <summary> 最後に使用したデッキタイプ </summary>
        public int last_deck { get; set; }
        /// <summary> ログイン日時 </summary>
        public string login_date { get; set; }
        /// <summary> 登録日時 </summary>
        public string insert_date { get; set; }
        /// <summary> 更新日時 </summary>
        public string update_date { get; set; }
        /// <summary> チュートリアル状態 </summary>
        public bool is_beginner { get; set; }
        /// <summary> 暗号化したユーザーID </summary>
        public string crypted_user_id { get; set; }
        /// <summary> 認証コード </summary>
        public string transfer_code { get; set; }
        /// <summary> ビギナー用プレイヤーレベル </summary>
        public int beginner_level { get; set; }
        /// <summary> 新米プレイヤーレベル制限 </summary>
        public int rookie_limit { get; set; }
        /// <summary>ログイン日数</summary>
        public int login_days { get; set; }
        /// <summary>
        /// Always derived from level and rookie_limit, and the setter discards any assigned value.
        /// For example, level 9 with rookie_limit 10 is true, and level 10 is false.
        /// </summary>
        public bool is_rookie { get { return level < rookie_limit; } set { } }
        public int diamondAll {
            get {
                // Paid plus free diamonds, e.g. 100 + 25 = 125. This is plain int addition, so a
                // sum past int.MaxValue wraps to a negative number in an unchecked context.
                return diamond + free_diamond;
            }
        }


        public void Dump()
        {
        }
    }

    public class UserMessage : Cloneable
    {
        /// <summary> メッセージID </summary>
        public int id { get; set; }
        /// <summary> メッセージ </summary>
        public string message { get; set; }
        public void Dump()
        {
            Debug.Log(id + " : " + message );
        }
    }

    public class UserRecovery
    {


    }
}
