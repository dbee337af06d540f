/*
 * Builds one formula instance for each FORMULA enum value, in the enum's declaration order. That
 * order becomes the order in which ScoreProcess runs them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MasterData;

/// <summary>
/// フォーミュラのファクトリクラス
/// エンジニア対応不要
/// </summary>
public class FormulaFactory
{
	public List<FormulaBase> CreateFormulas()
	{
		var array = Enum.GetValues(typeof(FORMULA));
		List<FormulaBase> formulas = new List<FormulaBase>();
		foreach (FORMULA fomula in array)
		{
			FormulaBase instance = GetFormulaClass(fomula.ToString());
			formulas.Add(instance);
		}
		return formulas;
	}

	/// <summary>
	/// A blank name yields FormulaPiece. Other names are lowercased and then Pascal-cased, so an
	/// enum value like PIECE_COMBO is expected to map to a class named along the lines of
	/// PieceCombo.
	/// </summary>
	FormulaBase GetFormulaClass(string className)
	{
		if (className.Equals(string.Empty))
		{
			return new FormulaPiece();
		}

		className = MasterData.Utility.ToPascalCase(className.ToLower());
		return Utility.StringToInstance<FormulaBase>(className);
	}
}
