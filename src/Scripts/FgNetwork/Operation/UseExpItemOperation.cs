/*
 * Request fields naming a character by int id, plus an item id and a count held as strings.
 */
using UnityEngine;

public class UseExpItemRequestParam : RequestPack
{

	public UseExpItemRequestParam() : base()
	{
	}

	public int chara_id {get; set;}
	public string item_id { get; set; }
	public string num { get; set; }


	public void Dump ()
	{
	}
}
