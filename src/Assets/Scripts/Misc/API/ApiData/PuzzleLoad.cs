/*
 * Resume data for an interrupted puzzle. Status -1 marks the stamina-refund case, and a non-empty
 * data string means saved progress exists.
 */
namespace ApiData
{
    /// <summary>
    /// 中断データ
    /// </summary>
    public class PuzzleLoad
    {
        public int status { get; set; }
        public string data { get; set; }
        public PuzzleSaveData puzzleSataData { get; set; }

        /// <summary> 開始したが保存前に終わった（スタミナ補填） </summary>
        public bool IsStaminaCompensation()
        {
            return status == -1;
        }

        public bool InterruptionDataExists()
        {
            // Both null and "" count as no saved data.
            return !string.IsNullOrEmpty(data);
        }
    }
}
