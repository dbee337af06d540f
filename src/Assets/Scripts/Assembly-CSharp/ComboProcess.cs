using UnityEngine;


public class ComboProcess : MonoBehaviour 
{
	/// <summary>
	/// 現在combo進行中
	/// </summary>
	public GameObject ComboParent;
	/// <summary>
	/// コンボ数表示ラベル
	/// </summary>
	public NumberManager ComboCntLabel;


	/// <summary>
	/// 現在のコンボ数
	/// </summary>
	[SerializeField]
	int m_ComboCount = 0;

	/// <summary>
	/// ポーズ中
	/// </summary>
	public bool IsPaused { get; private set; }

	/// <summary>
	/// 時間継続
	/// </summary>
	float comboKeepTime = 0.0f;

	/// <summary>
	/// 最大コンボ数
	/// </summary>
	int m_MaxCombo = 0;


	bool m_ChangeComboText = false;

	/// <summary>
	/// Combo演出アニメ
	/// </summary>
	public Animator ComboCntAnim;
	/// <summary>
	/// 最大コンボ
	/// </summary>
	/// <value>The combo.</value>
	public int Max{ get{ return m_MaxCombo; } set{ m_MaxCombo = value; } }
	/// <summary>
	/// 現在のコンボ数
	/// </summary>
	/// <value>The combo.</value>
	public int Combo{ get { return m_ComboCount; } }

	/// <summary>
	/// 初期化
	/// </summary>
	public void Reset()
	{
		// Unlike ResetCombo, this does not refresh the label and does not lower Max.
		m_ComboCount = 0;
	}

	/// <summary>
	/// Adds the combo count.
	/// </summary>
	public void AddComboCount()
	{
		m_ComboCount++;
		// SetComboNum does nothing unless this flag is set.
		m_ChangeComboText = true;
		SetComboNum();
		comboKeepTime = Time.deltaTime;
	}

	void Awake()
	{
		// Hides the combo display from the start, because a count of 0 takes the else branch.
		ResetCombo();
	}

	public void ResetCombo()
	{
		m_ComboCount = 0;
		m_ChangeComboText = true;
		SetComboNum();

	}

	void Update()
	{
		if( IsPaused )
		{
			return;
		}
		if( PuzzleManager.instance.TimeProcessor.IsPaused )
		{
			return;
		}
	}

	public void TimePause()
	{
		if( IsPaused )
		{
			return;
		}
		IsPaused = true;
	}

	public void TimeResume()
	{
		if( IsPaused == false )
		{
			return;
		}
		IsPaused = false;
		comboKeepTime = Time.deltaTime;
	}

	private void SetComboNum()
	{
		//コンボ変更
		if( m_ChangeComboText )
		{
			// A single hit is not shown as a combo, so counts of 0 and 1 hide the display.
			if( m_ComboCount > 1 ){
				//1以上のコンボが発生した場合は、Comboと表示
				//コンボ数をセット
				SE se = (SE)Mathf.Clamp( (int)SE.COMBO1 + m_ComboCount - 1, (int)SE.COMBO1, (int)SE.COMBO5 );
				AudioManager.PlayEffectAndCloseBefore( se, 1f );

              
				ComboParent.SetActive( true );
                
				ComboCntLabel.Value = m_ComboCount;
				ComboCntAnim.Play( "ComboUp", 0, 0.0f );
				//最大コンボ数よりも大きい場合はおきかえ
				if( m_ComboCount > m_MaxCombo )
				{
					// Max only ever rises. ResetCombo leaves it unchanged.
					m_MaxCombo = m_ComboCount;
				}
            
			}
			else		//コンボが1よりも少ない場合はコンボ非表示
			{
				ComboParent.SetActive( false );
				ComboCntLabel.Value = m_ComboCount;
			}
			m_ChangeComboText = false;
		}
	}
}
