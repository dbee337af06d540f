/*
 * Request parameters carrying a list of character ids; the list is null until assigned.
 */
using System.Collections.Generic;

public class CharacterPieceRequestParam : RequestPack
{

	public CharacterPieceRequestParam() : base()
	{
	}

	public List<int> chara_id { get ; set ; }
}
