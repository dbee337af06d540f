// Stand-in for the Round1 "RMC" score SDK (RMCManager): no Round1 server is reachable here, so every score sent fails as an unreachable service would.

/// <summary>Round1 アプリゲーム大会へのスコア送信（送信先に届かない）</summary>
public class RMCManager
{
    /// <summary>rmc_app_score の結果</summary>
    public enum Result
    {
        Failed,
        Success,
    }

    static RMCManager s_Instance;

    string m_Message = string.Empty;

    public static RMCManager getInstance()
    {
        if (s_Instance == null)
        {
            s_Instance = new RMCManager();
        }
        return s_Instance;
    }

    /// <summary>スコアを送る。送信先に届かないので常に Failed。</summary>
    public int rmc_app_score(string url, string gameId, string score)
    {
        m_Message = "could not connect to " + url;
        return (int)Result.Failed;
    }

    /// <summary>直前の送信のメッセージ</summary>
    public string rmc_get_message()
    {
        return m_Message;
    }
}
