/*
 * Resolves the owning hero's attribute into a piece colour stored in m_AttributeColor, which
 * colour-based skills such as ColorBurst read.
 */
using System;

using UnityEngine;
using DG.Tweening;

public class AttributeBridge : SkillPuzzleBridge
{
	protected PIECE_TYPE m_AttributeColor;
	public AttributeBridge ()
		: base()
	{
		// 所属キャラクターのアトリビュートカラーを求める.
		PrepareAttributeColor ();
	}
	
	/// <summary>
	/// 所属キャラクターのアトリビュートカラーを求める.
	/// </summary>
	protected void PrepareAttributeColor()
	{
		// 所属キャラ.
		var hero = dungeon.FindPositionHero (positionId);

		// カラー.
		if (m_AttributeColor != PIECE_TYPE.COLOR) {
			// If the lookup fails, TryGetValue leaves the enum default in m_AttributeColor, and
			// the assert only reports the failure.
			bool success = CardUtility.CovertPieceTypeTable.TryGetValue (hero.Attribute (), out m_AttributeColor);
			Debug.Assert (success, "キャラクター属性からPiceカラーの変換に失敗しました");
		}
	}
}
