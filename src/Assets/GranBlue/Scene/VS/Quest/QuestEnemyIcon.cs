/*
 * Drives one enemy icon in a quest battle. SetParam loads a master-data enemy and resets its live
 * hp, attack and turn counter. Later state comes from Damage, ActiveTurnNext and ResetTurn, or
 * from save data through SetRestorationParam. Damage changes hp at once, while DamagePerformance
 * animates the HP bars from its own running total until UpdateUI resynchronises them. Fade starts
 * a coroutine that lerps the CanvasGroup alpha using fadeTimer, which Update advances while isFade
 * is set.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using static CardUtility;


public class QuestEnemyIcon : MonoBehaviour
{
    [SerializeField] 
    AttributeCompatibilityShake uiShake = null;
    [SerializeField] 
    Animator turnTextAnime = null;

    /// <summary>
    /// Update advances this only while isFade is true, and AlphaFade reads it as elapsed time. It
    /// is reset to zero when a fade starts.
    /// </summary>
    float fadeTimer;
    //ステータス等々の管理定義
    public bool                 isEnd = false;
    public bool                 isFade        { get; private set; }
    public bool                 IsDead        { get; private set; }
    public bool                 IsDamagePerformance { get; private set; }

    public int                  hp;
    public int                  attack;
    public int                  activeTurn;
    public int                  maxHp;

    public bool                 IsBoss        = false;
    /// <summary>
    /// When set, neither Damage nor DamagePerformance takes hp below 1.
    /// </summary>
    public bool                 IsHPOne       = false;
    //データベースから格納される基礎ステータス,属性
    public MasterData.MasterEnemy     baseParam     { get; private set; }

    //ポジション
    public int                  positionIndex { get; private set; }

    //UI 各種画像系
    [SerializeField] Image              imageIcon   = null; //キャラチップ
    [SerializeField] Image              imageElement= null; //属性
    [SerializeField] Image              imageHp     = null; //HP
    [SerializeField] Image              imageHPBack = null; //HPバック
    [SerializeField] Text               textAttackTurn = null; //行動ターン

    /// <summary>
    /// animeOldHP is the hp the bars started from, and subPerformDamage is the damage shown since
    /// then. ResetAnimeParam sets both back to the current hp.
    /// </summary>
    int animeOldHP;
    float animeHp;
    int subPerformDamage;

    [SerializeField] Button              button       = null; 
    [SerializeField] GameObject          objTargetFrame = null; //敵ターゲットを表すフレーム
    [SerializeField] GameObject          root         = null;
    [SerializeField] QuestTreasureSpown  treasureSpown= null;
    [SerializeField] CanvasGroup         group        = null;

    RectTransform rootTrans;

    public RectTransform ThisTrans { get; private set; }

    public void Awake()
    {
        root.SetActive(false);
        imageIcon.enabled = false;

        rootTrans = root.GetComponent<RectTransform>();
        ThisTrans = this.GetComponent<RectTransform>();
    }

    public void SetParam(MasterData.MasterEnemy _baseCharParam,int posIndex,bool _isBoss = false)
    {
        baseParam       = _baseCharParam;
        positionIndex   = posIndex;
        IsBoss          = _isBoss;

        if(_isBoss){
            // Only a boss writes its master data to the shared PuzzleDataManager.mstEnemyByBoss,
            // so with several bosses the last one set wins.
            PuzzleDataManager.mstEnemyByBoss = _baseCharParam;
        }

        //キャラチップ
        ResourceManager.instance.SetupCharacterThumbnailById(baseParam.chara_id, imageIcon);

        //自分で上書きしたいので一時的にfalse
        imageElement.enabled = false;
        
		//baseパラメータの破壊を避けるためインスタンスパラメータの初期化
		SetInstanceParam();

        TargetFrameShow(false);
        UpdateUI();

        // The icon ends hidden, and the caller must call Show(true) to display it.
        Show(false);
    }

    public void Update()
    {
        //フェイドアウトに使う時間計測
        if (isFade)
        {
            fadeTimer += Time.deltaTime;
        }
    }

    //UI上,データ上の現在状況更新
    public void UpdateUI()
    {
		// Resetting first makes later DamagePerformance calls count from the current hp. For
		// example, hp 30 of 120 fills both bars to 0.25.
		ResetAnimeParam();
        imageHp.fillAmount = (hp / (float)GetMaxHp());
        imageHPBack.fillAmount = imageHp.fillAmount;
        textAttackTurn.text = activeTurn.ToString();
    }

    public void TargetFrameShow(bool isShow) { objTargetFrame.SetActive(isShow); }

    //画像表示
    public void Show(bool isShow) { 
        root.SetActive(isShow);
        imageIcon.enabled = isShow;
    }

    public void SetInstanceParam()
    {
        // Master values are copied into live fields so damage and turn changes never touch
        // baseParam. hp starts full.
        maxHp   = baseParam.hp;
        hp      = maxHp;
        animeHp = hp;
        animeOldHP = hp;
        attack  = baseParam.attack;
        activeTurn = baseParam.start_turn;
    }

    public void SetRestorationParam(EnemySaveData data)
    {
        // Restores only hp and the turn counter. maxHp and attack keep the values SetParam gave
        // them.
        hp = data.hp;
        activeTurn = data.active_turn;
        if (this.IsHPZero()) {
            // An enemy saved at zero hp is hidden instantly and flagged dead, without the fade
            // that Dead uses.
            group.alpha = 0.0f;
            IsDead = true;
        }
        UpdateUI();
    }
    private void ResetAnimeParam()
    {
        animeHp = hp;
        animeOldHP = hp;
        subPerformDamage = 0;
    }

    public bool IsAttackTurn() { return (activeTurn <= 0); }

    //アタックターンを進める
    public void ActiveTurnNext()
    {
        // Counts down by one but clamps at zero, so IsAttackTurn stays true until ResetTurn sets
        // attack_cycle again. For example, 1 goes to 0, then stays 0.
        activeTurn--;
        activeTurn = Mathf.Max(activeTurn, 0);
    }

    //ターンの表示演出
    public void TurnTextPerformance() {
        // Shows 0 and restarts AttackTurnIdle from its beginning with the AttackCount parameter at
        // 0.
        textAttackTurn.text = "0";
        turnTextAnime.SetInteger("AttackCount", 0);
        turnTextAnime.Play("AttackTurnIdle", 0, 0f);
    }

    public void ResetTurn()
    {
        // Changes only the data. ResetTurnPerformance puts the new value on screen.
        activeTurn = baseParam.attack_cycle;
    }

    public void ResetTurnPerformance()
    {
        textAttackTurn.text = activeTurn.ToString();
        turnTextAnime.SetInteger("AttackCount", activeTurn);
        turnTextAnime.Play("AttackTurnIdle", 0, 0f);
    }

    //敵が終了判定になっている場合はターンを消費できない
    public bool IsEnd() { return isEnd; }
    public void End()   { isEnd = true; }
    public void Active(){ isEnd = false; }

    public bool IsHPZero() { return (hp <= 0); }

    public int GetMaxHp()  { return maxHp; }

    public CardAttribute Attribute() { return (CardAttribute)baseParam.attribute; }

    
    //ダメージ
    public void Damage(int damage)
    {
        // Clamps at zero. With IsHPOne, a hit of 50 on 30 hp leaves 1 instead of 0.
        hp = Mathf.Max(0, hp - damage);
        if (IsHPOne) { hp = Mathf.Max(1, hp); }
    }

    public void Dead() { 
        // Alpha goes from 1 to 0 over 0.2 s. If another fade is running, Fade drops this call, but
        // IsDead is still set.
        Fade(1.0f,0.0f,0.2f);
        IsDead = true; 
    }

    //それぞれアニメ段階で通す
    public void DamagePerformance(int damage, AttributeCompatibilityType type)
    {
        IsDamagePerformance = true;

        // Damage accumulates across calls until UpdateUI. For example, with animeOldHP 100, hits
        // of 30 and 40 show 70 then 30. With IsHPOne and 120 total, the total is capped at 99 so
        // the bar stays at 1.
        subPerformDamage += damage;
        if (IsHPOne && animeOldHP <= subPerformDamage) {
            subPerformDamage = animeOldHP - 1;
        }

        int hp = Mathf.Max(animeOldHP - subPerformDamage, 0);
        float rate = (hp/(float)GetMaxHp());

        // The front bar jumps to the new rate and the back bar follows over 0.5 s.
        // IsDamagePerformance returns to false when that tween completes.
        imageHp.fillAmount = rate;
        imageHPBack.DOFillAmount(rate, 0.5f).OnComplete(()=>{ IsDamagePerformance = false; });
        ShakePerformance(type);
    }

    private void HeelGagePerformance(int heelHp,int maxHp) {
        float rate = (heelHp/(float)maxHp);

        imageHPBack.DOFillAmount(rate, 0.5f).OnComplete(()=>{ IsDamagePerformance = false; });
    }

    ///アルファをfadeの間に設定した値まで補間して元に戻す
    private IEnumerator AlphaFade(float sec,float endAlpha)
    {
        // Captures the start alpha and resets fadeTimer, so each fade measures its own elapsed
        // time as Update advances it.
        float tAlpha = group.alpha;
        fadeTimer = 0.0f;
        float t = 0.0f;

        while(true)
        {
            // t is clamped to 1. For example, sec 0.2 with 0.1 s elapsed puts alpha halfway.
            // Clearing isFade at the end stops Update advancing fadeTimer.
            t = Mathf.Min(fadeTimer / sec, 1.0f);
            group.alpha = Mathf.Lerp(tAlpha, endAlpha, t);

            if (t >= 1.0f) {
                isFade = false;
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    ///フェイド起動
    public void Fade(float startAlpha,float endAlpha,float sec)
    {
        // Only one fade runs at a time. A call made during a fade is dropped, not queued.
        if (isFade) { return; }

        isFade     = true;
        group.alpha= startAlpha;
        StartCoroutine(AlphaFade(sec, endAlpha));
    }

    public void CreateTreasureBox(System.Action cb = null)
    {
        // The box spawns at this icon's local position, and cb is passed on to Spown.
        treasureSpown.Spown(ThisTrans.localPosition,cb);
    }

    void ShakePerformance(AttributeCompatibilityType type)
    {
        // Hands the hit's compatibility type to the AttributeCompatibilityShake component.
        uiShake.Shake(type);
    }
}
