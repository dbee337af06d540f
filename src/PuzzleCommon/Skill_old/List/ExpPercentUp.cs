/// <summary>
/// Passive subclass whose Setup override has an empty body.
/// </summary>
public class ExpPercentUp: PassiveBase 
{
	public ExpPercentUp()
	{
	}

	public override void Setup ()
	{
	}
}
