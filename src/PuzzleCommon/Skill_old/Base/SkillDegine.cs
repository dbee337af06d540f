/// <summary>
/// Holds the shared skill level cap, 6.
/// </summary>
public class SkillDefine
{
	public const int SKILL_MAX_LV = 6;
}
