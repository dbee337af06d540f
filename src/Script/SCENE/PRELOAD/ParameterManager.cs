/*
 * Holds references to quest battle, puzzle and debug parameter objects and exposes the most
 * recently awakened instance through a static field.
 */
using UnityEngine;

/// <summary>
/// スクリプタブルで作ったゲーム内で使うパラメータを主張を行う
/// </summary>
public class ParameterManager : MonoBehaviour
{
    public ParamQuestBattle paramQuestBattle;
    public ParamPuzzle paramPuzzle;

	public DebugParams paramDebug;

	public static ParameterManager instance = null;

	/*
	 * Methods
	 */
	private void Awake()
	{
        instance = this;
	}
}
