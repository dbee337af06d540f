/// <summary>
/// 時間増加。
/// </summary>
public class TimeAddition : SkillBridge
{
    public TimeAddition()
    {
        // 基本処理
        m_SkillAction = AddTime;
    }

    #region ★内部メソッド

    /// <summary>
    /// 時間増加。
    /// </summary>
    void AddTime()
    {
        m_PuzzleManager.TimeProcessor.TimeAddition(m_Power);
    }

    #endregion
}
