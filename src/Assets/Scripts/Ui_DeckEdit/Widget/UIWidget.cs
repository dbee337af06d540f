/*
 * A UI widget base over UIBase that adds nothing at initialisation.
 */
using UnityEngine;

// UI の基底クラス
public class UIWidget : UIBase
{
	protected override void OnInitialized()
	{
	}

}
