/*
 * Server data for one puzzle run. PuzzleStart is the start response, and PuzzleFinish is the clear
 * result with experience, rewards and quest mission progress. Shapes for chests, point results,
 * intimidation and the party follow. All are plain property bags. Only PuzzleStart.enemy and
 * PuzzleFinish.chara begin as empty dictionaries, so those two are never null on a new object
 * unless replaced.
 */
using System.Collections.Generic;

namespace ApiData
{
    /// <summary>
    /// パズル開始
    /// </summary>
    public class PuzzleStart
    {
        /// <summary> Wave番号ごとの敵（レスポンスから手で詰める） </summary>
        public Dictionary<int, List<PuzzleEnemy>> enemy = new Dictionary<int, List<PuzzleEnemy>>();
        /// <summary>
        /// The character list has no initializer and stays null until it is assigned.
        /// </summary>
        public List<PuzzleChara> chara { get; set; }
    }

    public class PuzzleEnemy
    {
        public int id { get; set; }
        public bool is_boss { get; set; }
        /// <summary> ドロップするか </summary>
        public bool drop { get; set; }
    }

    public class PuzzleChara
    {
        public int id { get; set; }
    }

    /// <summary>
    /// パズル終了
    /// </summary>
    public class PuzzleFinish
    {
        public int coin { get; set; }
        public bool is_first_clear { get; set; }
        public bool is_last_stage { get; set; }
        public PuzzleFinishUser user { get; set; }
        /// <summary>
        /// Keyed by string, unlike PuzzleStart.enemy, which is keyed by int wave number.
        /// </summary>
        public Dictionary<string, PuzzleFinishChara> chara { get; set; } = new Dictionary<string, PuzzleFinishChara>();
        public List<PuzzleFinishReward> reward { get; set; }
        public PuzzleFinishReward first_reward { get; set; }
        public PuzzleFinishMission mission { get; set; }
    }

    /// <summary>
    /// プレイヤーの経験値
    /// </summary>
    public class PuzzleFinishUser
    {
        /// <summary>
        /// Only the level before the run is sent. After-exp arrives without a matching after-level.
        /// </summary>
        public int before_level { get; set; }
        public int before_exp { get; set; }
        public int after_exp { get; set; }
    }

    /// <summary>
    /// キャラクターの経験値
    /// </summary>
    public class PuzzleFinishChara
    {
        public int before_level { get; set; }
        public int before_exp { get; set; }
        public int after_exp { get; set; }
        public UserCharacter info { get; set; }
    }

    public class PuzzleFinishReward
    {
        public int obj_kind { get; set; }
        public int obj_id { get; set; }
        public int obj_value { get; set; }
    }

    /// <summary>
    /// クエストミッション
    /// </summary>
    public class PuzzleFinishMission
    {
        /// <summary> 以前に達成済みのミッション </summary>
        public List<int> cleared_mission_id { get; set; }
        /// <summary> 今回達成したミッション </summary>
        public List<int> clear_mission_id { get; set; }
        /// <summary> コンプリート報酬 </summary>
        public PuzzleFinishReward reward { get; set; }
    }

    /// <summary>
    /// 中断データの状態（PUZZLE_SAVE の status）
    /// </summary>
    public enum QUEST_RESTORATION_STATE
    {
        /// <summary>
        /// PUZZLE_INPUT_WAIT and ACCEPT_PUZZLE are the two named status values.
        /// </summary>
        PUZZLE_INPUT_WAIT = 1,
        /// <summary>
        /// This must stay equal to PuzzleConstants.PUZZLE_LOAD.COMBO_WAITING (2), whose comment
        /// says it is saved with ACCEPT_PUZZLE.
        /// </summary>
        ACCEPT_PUZZLE = 2,
    }

    /// <summary>
    /// 宝箱
    /// </summary>
    public class PuzzleChest
    {
        public int type { get; set; }
        public int hp { get; set; }
        public int obj_kind { get; set; }
        public int obj_id { get; set; }
        public int obj_value { get; set; }
    }

    public class PuzzleChestReward
    {
        public int diamond { get; set; }
        public int coin { get; set; }
        public int heart { get; set; }
        public int point { get; set; }
    }

    public class PuzzleResultData
    {
        public int point { get; set; }
        public int point_add { get; set; }
        public int point_rate { get; set; }
    }

    /// <summary>
    /// イベント報酬の種類（EventInfo.reward_category）
    /// </summary>
    public static class EVENT_REWARD_CATEGORY
    {
        /// <summary>
        /// Kept as an int constant rather than an enum, so it compares directly with int category
        /// fields.
        /// </summary>
        public const int POINT = 3;
    }

    /// <summary>
    /// 威圧
    /// </summary>
    public class Intimidation
    {
        /// <summary>
        /// Both effects carry one value per party position.
        /// </summary>
        public IntimidationValue time_loss { get; set; }
        public IntimidationValue charge_up { get; set; }
    }

    /// <summary>
    /// 位置ごとの威圧の値
    /// </summary>
    public class IntimidationValue
    {
        /// <summary>
        /// The field order here (front, bottom, top) differs from AvatarPosition (FRONT, TOP,
        /// BOTTOM), so match the two by name rather than by index.
        /// </summary>
        public int front { get; set; }
        public int bottom { get; set; }
        public int top { get; set; }
    }

    /// <summary>
    /// パズルに出るキャラクター
    /// </summary>
    public class PuzzleCharacter
    {
        /// <summary>
        /// The same Front shape, an id with a level, is reused for all four slots, including
        /// support.
        /// </summary>
        public Front front { get; set; }
        public Front support { get; set; }
        public Front bottom { get; set; }
        public Front top { get; set; }
    }

    public class Front
    {
        public int id { get; set; }
        public int lv { get; set; }
    }

    public class PuzzleUser
    {
        public int score_bonus { get; set; }
    }
}
