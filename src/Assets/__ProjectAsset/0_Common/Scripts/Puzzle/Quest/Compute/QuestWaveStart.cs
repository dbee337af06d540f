/// <summary>
/// Starts a turn by resetting combo, matched pieces and time, and by counting the turn. It
/// refreshes enemy and hero UI, hiding enemies with zero HP along with their target frames. It then
/// unlocks enemy and hero clicks, board input, shuffle and the header menu, clears both death
/// flags, and goes to "inputWait".
/// </summary>
public class QuestWaveStart : QuestComputeBase
{
	public QuestWaveStart( DungeonProcess _pro ) : base( _pro )
	{

	}

	public override void Update()
	{
	}

	public override void OnEnter()
	{
		comboProcess.ResetCombo();
		matchProcess.ResetMatchPiece();
		timeProcess.ResetTime();

		pro.AddTurnCount();

		QuestEnemyHolder enemyHolder = pro.GetEnemyHolder();
		enemyHolder.Closure(
			( e ) =>
			{
				e.UpdateUI();
				if( e.IsHPZero() )
				{
					e.Show( false );
					e.TargetFrameShow( false );
				}
			} );

		heroHolder.UpdateUI();

		enemyHolder.ClickLock = false;

		input.UnLock();
		PieceUtils.ShuffleCtrl.IsLock = false;
		heroHolder.ClickLock = false;
		pro.puzzleHeader.MenuUnLock();

		// The flags are cleared so later state checks only see results from this turn.
		pro.isEnemyDeadWave = false;
		pro.isPlayerDead = false;

		pro.StateMachine.Chenge( "inputWait" );
	}

	public override void OnExit()
	{

	}
}
