/*
 * Area bursts pick m_Power distinct random cells, expand each one to the area shape chosen by
 * m_AreaType, and destroy the union at the default draw order. AreaMBurst and AreaSBurst change
 * only the shape.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

public class AreaLBurst : SkillBridge
{
	/// <summary>
	/// Selects the area shape passed to GetAreaSkillPieces; the L shape is the default.
	/// </summary>
	protected RANDOM_BURST m_AreaType;

	//-------------------------
	// ランダムな視点からエリアを破壊
	//-------------------------
	public AreaLBurst()
		: base ()
	{
		m_AreaType = RANDOM_BURST.AREA_L_BURST;
		m_SkillAction = this.AreaBurst;
	}

	//--------------------------------
	/// <summary>
	/// 処理の実行.
	/// </summary>
	//--------------------------------
	public override void Perform (NoParameterDel onSkillOver)
	{			
		// Only defers to SkillBridge.Perform, which runs m_SkillAction and does not call
		// onSkillOver.
		base.Perform(onSkillOver);
	}

	//-------------------------
	// エリア爆破対象の算出
	//-------------------------
	void AreaBurst()
	{
		var randIndexs = GetRandomIndexs ();
		
		// As in HlineBurst, foreach iterates the original list, so cells added by the union are
		// not expanded again.
		foreach( var index in randIndexs )
		{
			var skillAffectPieces = PieceUtils.GetAreaSkillPieces (index, m_AreaType);
			randIndexs = randIndexs.Union ( skillAffectPieces ).Distinct ().ToList ();
		}
		// Unlike the line bursts, there is no cover check here; pieces use the default draw order.
		PieceUtils.DestroyPieceInList ( randIndexs, Piece.DEFAULT_DRAW_ORDER, true );
	}
	
	//-------------------------
	// 指定したindexが存在しているか.
	//-------------------------
	bool IsIndexExists(Vector2 index , List<Vector2> list)
	{
		// The same exact-cell test as SkillBridge.IsIndexExists, hidden by this private copy.
		int chkIndex = list.FindIndex (x => x == index);
		return (chkIndex >= 0);
	}

	//------------------------------------
	/// <summary>
	/// 重複のないランダムな指定した個数分のIndexsを返します.
	/// </summary>
	/// <returns>The indexs.</returns>
	//------------------------------------
	List<Vector2> GetRandomIndexs()
	{
		var list = new List<Vector2>();

		// The count comes from m_Power rather than skillValue; zero or less yields an empty list,
		// so nothing is destroyed.
		for (int i = 0; i < m_Power; i++) {
			var tempIndex = PieceUtils.GetRandomIndex();

			if (list.Count > 0) {
				while ( IsIndexExists ( tempIndex, list )  )
					tempIndex = PieceUtils.GetRandomIndex ();
				list.Add ( tempIndex );
			} else {
				list.Add ( tempIndex );	
			}
		}

		return list;
	}
}


public class AreaMBurst : AreaLBurst
{
	public AreaMBurst()
		: base ()
	{
		m_AreaType = RANDOM_BURST.AREA_M_BURST;
	}
}

public class AreaSBurst : AreaLBurst
{
	public AreaSBurst()
		: base ()
	{
		m_AreaType = RANDOM_BURST.AREA_S_BURST;
	}
}
