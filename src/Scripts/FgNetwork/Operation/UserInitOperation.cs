/// <summary>
/// Request carrying the name and character id used to initialise a user.
/// </summary>
public class UserInitRequestParam : RequestPack
{

	public UserInitRequestParam() : base()
	{
	}

	public string name { get ; set ; }
	public int chara_id {get ; set ; }
}
