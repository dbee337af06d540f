/*
 * Fills a row for an offer that has already been sent, showing the other player's level, lead
 * character level, name, high score and thumbnail. Its cancel button calls OnOfferAction with
 * CANSEL, and is_master picks which withdrawal text the button shows. Once the action completes,
 * the row hides itself and then calls CallbackDoneAction if it is set.
 */
using UnityEngine;
using ApiData;

public class SendedListItemHandler : OfferListItemHandler
{
	//===============================================================================
	//
	//		Unityシリアライズ
	//
	//===============================================================================

	[SerializeField]
	private UnityEngine.UI.Image icon;
	[SerializeField]
	private NumberManager levelNum;
	[SerializeField]
	private NumberManager charaNum;
	[SerializeField]
	private NumberManager scoreNum;
	[SerializeField]
	private UnityEngine.UI.Text txtName;
	[SerializeField]
	private UnityEngine.UI.Text txtOfferCansel;

	//===============================================================================
	//
	//		メソッド(protected)
	//
	//===============================================================================

	protected override void SetupUI()
    {
		// オファーの取り下げのリスナー
		Helper.FindChild<EffectButton>( transform , "ButtonCancel" ).onClickWhenEffectOver.AddListener( () => { OnOfferAction(REQUEST_OFFER.SET.CANSEL); } );

        // levelNum , charaNum , nameText , scoreNum
        levelNum.Value = m_Data.level;
        charaNum.Value = m_Data.front_chara_level;
		txtName.text = m_Data.name;
        scoreNum.Value = m_Data.high_score;


		// The thumbnail is set only when the ResourceManager singleton already exists.
		if (StaticMonoBehaviour<ResourceManager>.isInstantiated) 
		{
            StaticMonoBehaviour<ResourceManager>.instance.SetupFrontThumbnailById(m_Data.front_chara_id , m_Data.isEvole , icon);
		}
		
		//====================

		// 弟子に出していたら
		if(m_Data.is_master == true)
		{
			// When is_master is true, the label reads as withdrawing a master offer; otherwise it
			// reads as withdrawing a disciple offer.
			txtOfferCansel.text = "師匠オファーを取り下げる";
		}
		// 師匠に出していたら
		else
		{
			txtOfferCansel.text = "弟子オファーを取り下げる";
		}
    }

	protected override void OnActionComplete()
	{
		// The row is deactivated before the callback, so the callback sees it hidden.
		gameObject.SetActive( false );

		if( CallbackDoneAction != null )
		{
			CallbackDoneAction( );
		}
	}
}
