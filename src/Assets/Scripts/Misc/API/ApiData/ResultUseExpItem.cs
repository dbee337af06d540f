namespace ApiData
{
    /// <summary>
    /// Response of using experience items on one character. Flag fields such as lvup, lvmax and
    /// evolution arrive as ints, not bools.
    /// </summary>
    public class ResultUseExpItem
    {
        /// <summary> 武将ID </summary>
        public int chara_id { get; set; }

        /// <summary> 武将レベル </summary>
        public int lv { get; set; }

        /// <summary> 武将経験値 </summary>
        public int exp { get; set; }

        /// <summary> 現在のレベルで格納すべき武将経験値 </summary>
        public int pre_exp { get; set; }

        /// <summary> 武将レベルアップしたか </summary>
        public int lvup { get; set; }

        /// <summary> 武将レベル最大か </summary>
        public int lvmax { get; set; }

        /// <summary> 武将進化したか </summary>
        public int evolution { get; set; }

        /// <summary> 武将スキルレベル </summary>
        public int skill_lv { get; set; }

        /// <summary> 武将スキル経験値 </summary>
        public int skill_exp { get; set; }

        /// <summary> 現在のスキルレベルで格納すべき武将スキル経験値 </summary>
        public int skill_pre_exp { get; set; }

        /// <summary> 武将スキルレベルアップしたか </summary>
        public int skill_lvup { get; set; }

        /// <summary> 武将スキルレベル最大か </summary>
        public int skill_lvmax { get; set; }

        /// <summary>
        /// Logs every field on one line in declaration order, joined by " : ".
        /// </summary>
        public void Dump()
        {
            UnityEngine.Debug.Log(chara_id + " : " + lv + " : " + exp + " : " + pre_exp + " : " + lvup + " : " + lvmax + " : " + evolution + " : " + skill_lv + " : " + skill_exp + " : " + skill_pre_exp + " : " + skill_lvup + " : " + skill_lvmax);
        }

    }
}
