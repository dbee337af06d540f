/// <summary>
/// Request parameters carrying a single character id, built on RequestPack.
/// </summary>
public class CharacterEvolutionChangeRequestParam : RequestPack
{

	public CharacterEvolutionChangeRequestParam() : base()
	{
	}

	public int chara_id { get ; set ; }
}
