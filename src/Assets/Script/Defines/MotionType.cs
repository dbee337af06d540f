/// <summary>
/// Motion kinds spaced 100 apart, from IDLE at 0 to LOSE at 600.
/// </summary>
public enum MotionType
{
	IDLE    = 0,
	ATTACK = 100,
	DAMAGE = 200,
	WIN     = 300,
	KNOCK  = 400,
	SKILL =  500,
	LOSE   = 600,
}
