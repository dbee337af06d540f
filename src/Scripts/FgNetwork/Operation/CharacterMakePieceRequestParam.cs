/// <summary>
/// Request parameters carrying a single character id, built on RequestPack.
/// </summary>
public class CharacterMakePieceRequestParam : RequestPack
{

	public CharacterMakePieceRequestParam() : base()
	{
	}

	public int chara_id { get ; set ; }
}
