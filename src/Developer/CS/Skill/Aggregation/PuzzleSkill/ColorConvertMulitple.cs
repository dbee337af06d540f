/*
 * Converts pieces of the colors listed in m_Color into the owning character's attribute color.
 * ChangePieceColorMultiple resolves the attribute color and collects the indexes of every piece of
 * each listed color. It then draws up to skillValue of them at random without replacement. Each
 * drawn piece is lifted above covers, and its recolor, draw-order reset and match processing run
 * in a SkillAffection callback. That callback checks the color again. The subclasses below only
 * fill m_Color in their constructors.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

public class ColorConvertMultiple : AttributionColor
{
	/// <summary>
	/// Source colors to convert; it must be assigned by a subclass before the action runs, since
	/// its Length is read.
	/// </summary>
	protected PIECE_TYPE[] m_Color;

	//--------------------------------------------------
	/// <summary>
	/// 指定した色のピースを所属キャラクターの色に変える.
	/// 対象の色は、サブクラスで指定してください..
	/// </summary>
	//--------------------------------------------------
	public ColorConvertMultiple()
		: base()
	{
		//-----------------------------------------
		// アクションの設定.
		//-----------------------------------------
		m_SkillAction = this.ChangePieceColorMultiple;
	}

	//--------------------------------------------------
	/// <summary>
	/// 対象となるピースの色に変更する.
	/// </summary>
	//--------------------------------------------------
	void ChangePieceColorMultiple()
	{
		// ピースの指定の色を設定.
		PrepareAttributeColor();

		// 影響をうけないcoverがあったらその上に配置する.
		int order = puzzleManager.SkillProcess.CoverUnaffctedPiece (true);

		List<Vector2> indexs = new List<Vector2> ();
		// Indexes are appended color by color, so the pool holds every listed color before any
		// random draw.
		for (int i = 0; i < m_Color.Length; i++) {
			// 指定のピースを爆発させないように選択して取得
			List<Vector2> tmpList = PuzzleManager.instance.Processor.GetBombAffectedPieces (new Vector2 (-1, -1), PIECE_CATEGORY.NORMAL, PIECE_TYPE.COLOR, m_Color [i], false, false);
			for (int j = 0; j < tmpList.Count; j++)
				indexs.Add (tmpList [j]);
		}

		// Each iteration is one attempt: with skillValue 3 and only 2 indexes, at most 2 pieces
		// change and the last attempt does nothing.
		for (int i = 0; i < skillValue ; i++) {
			if (indexs.Count > 0) {
				int rand = UnityEngine.Random.Range (0, indexs.Count);
				var obj = PieceUtils.GetObjectFromList (indexs [rand]);
				// These continue paths leave the index in the pool and still use up the attempt,
				// so the same index may be drawn again later.
				if (obj == null)
					continue;
				
				Piece piece = obj.GetComponent<Piece> ();
				// The piece's type can differ from when the pool was built, so a piece no longer
				// in m_Color is left alone.
				if (!m_Color.Contains(piece.PieceType))
					continue;
				
				piece.ChangeDrawOrder (++order);

				piece.SkillAffection (() => {
					// 再チェックを通過。
					if ( m_Color.Contains(piece.PieceType) ){
						// PieceType is read again when the callback runs, so a piece that changed
						// color in the meantime is not converted.
						piece.SetPieceType (m_AttributeColor);
						piece.ChangeDrawOrder ( Piece.DEFAULT_DRAW_ORDER );
						PuzzleManager.instance.MatchProcessor.PieceMatchProcess (piece);
					}
				});
				// Removing the drawn index keeps the next Range call within the shrunken pool and
				// prevents picking it twice.
				indexs.RemoveAt (rand);
			}
		}
	}
}

public class ToConvertColorPower : ColorConvertMultiple {
	public ToConvertColorPower()
		: base()
	{
		m_Color = new PIECE_TYPE[1];
	}
}

public class ToConvertColorSpeed : ColorConvertMultiple {
	public ToConvertColorSpeed()
		: base()
	{
		m_Color = new PIECE_TYPE[]{PIECE_TYPE.BLUE};
	}
}

public class ToConvertColorTechnic : ColorConvertMultiple {
	public ToConvertColorTechnic()
		: base()
	{
		m_Color = new PIECE_TYPE[]{PIECE_TYPE.GREEN};
	}
}

public class ToConvertColorWise : ColorConvertMultiple {
	public ToConvertColorWise()
		: base()
	{
		m_Color = new PIECE_TYPE[]{PIECE_TYPE.YELLOW};
	}

}

/// <summary>
/// Each two-color subclass converts pieces of either listed color into the attribute color.
/// </summary>
public class GreenBlue : ColorConvertMultiple {
	public GreenBlue()
		: base()
	{
		m_Color = new PIECE_TYPE[]{PIECE_TYPE.GREEN, PIECE_TYPE.BLUE};
	}
}

public class RedCyan : ColorConvertMultiple {
	public RedCyan()
		: base()
	{
		m_Color = new PIECE_TYPE[]{PIECE_TYPE.RED, PIECE_TYPE.PINK};
	}
}

public class RedYellow : ColorConvertMultiple {
	public RedYellow()
		: base()
	{
		m_Color = new PIECE_TYPE[]{PIECE_TYPE.RED, PIECE_TYPE.YELLOW};
	}
}

public class RedBlue : ColorConvertMultiple {
	public RedBlue()
		: base()
	{
		m_Color = new PIECE_TYPE[]{PIECE_TYPE.RED, PIECE_TYPE.BLUE};
	}
}

public class RedGreen : ColorConvertMultiple {
	public RedGreen()
		: base()
	{
		m_Color = new PIECE_TYPE[]{PIECE_TYPE.RED, PIECE_TYPE.GREEN};
	}
}

public class CyanYellow : ColorConvertMultiple {
	public CyanYellow()
		: base()
	{
		m_Color = new PIECE_TYPE[]{PIECE_TYPE.PINK, PIECE_TYPE.YELLOW};
	}
}

public class CyanBlue : ColorConvertMultiple {
	public CyanBlue()
		: base()
	{
		m_Color = new PIECE_TYPE[]{PIECE_TYPE.PINK, PIECE_TYPE.BLUE};
	}
}

public class CyanGreen : ColorConvertMultiple {
	public CyanGreen()
		: base()
	{
		m_Color = new PIECE_TYPE[]{PIECE_TYPE.PINK, PIECE_TYPE.GREEN};
	}
}

public class YellowBlue : ColorConvertMultiple {
	public YellowBlue()
		: base()
	{
		m_Color = new PIECE_TYPE[]{PIECE_TYPE.YELLOW, PIECE_TYPE.BLUE};
	}
}

public class YellowGreen : ColorConvertMultiple {
	public YellowGreen()
		: base()
	{
		m_Color = new PIECE_TYPE[]{PIECE_TYPE.YELLOW, PIECE_TYPE.GREEN};
	}
}

public class BlueGreen : ColorConvertMultiple {
	public BlueGreen()
		: base()
	{
		m_Color = new PIECE_TYPE[]{PIECE_TYPE.BLUE, PIECE_TYPE.GREEN};
	}
}
