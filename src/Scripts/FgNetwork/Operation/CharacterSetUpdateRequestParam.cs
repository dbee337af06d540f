/*
 * Request parameters with a list of character ids and an int type; the list is null until
 * assigned.
 */
using System.Collections.Generic;

public class CharacterSetUpdateRequestParam : RequestPack
{

	public CharacterSetUpdateRequestParam() : base()
	{
	}

	public List<int> chara_id_list { get ; set ; }
	public int type { get ; set ; }
}
