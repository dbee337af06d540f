/*
 * The enemy compute step used in the tutorial, with isSave turned off.
 */
using UnityEngine;
using ApiData;
using PuzzleConstants;

public class QuestEnemyCompute_Tutorial : QuestEnemyCompute
{
	public QuestEnemyCompute_Tutorial( DungeonProcess _pro ) : base( _pro )
	{
		this.isSave = false;
	}
}
