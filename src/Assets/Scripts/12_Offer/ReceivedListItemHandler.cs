/*
 * Fills an offer row that has cancel and approve buttons, showing the other player's level, lead
 * character level, name, high score and thumbnail. SetupUI connects the buttons to OnOfferAction
 * with CANCEL or ACCEPT and picks the accept label from is_master. When the action completes,
 * OnActionComplete hides the row and then calls CallbackDoneAction if it is set.
 */
using UnityEngine;
using ApiData;

public class ReceivedListItemHandler : OfferListItemHandler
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
	private UnityEngine.UI.Text txtOfferAccept;

	//===============================================================================
	//
	//		メソッド(protected)
	//
	//===============================================================================

	protected override void SetupUI()
    {
		// オファーの承諾・キャンセルリスナー
		Helper.FindChild<EffectButton>( transform , "ButtonCancel" ).onClickWhenEffectOver.AddListener( () => { OnOfferAction(REQUEST_OFFER.SET.CANCEL); } );
		Helper.FindChild<EffectButton>( transform , "ButtonApproval" ).onClickWhenEffectOver.AddListener( () => { OnOfferAction(REQUEST_OFFER.SET.ACCEPT); } );

        // levelNum , charaNum , nameText , scoreNum
        levelNum.Value = m_Data.level;
        charaNum.Value = m_Data.front_chara_level;
		txtName.text = m_Data.name;
        scoreNum.Value = m_Data.high_score;

		// The thumbnail is set only when the ResourceManager singleton already exists; otherwise
		// the icon keeps its current sprite.
		if (StaticMonoBehaviour<ResourceManager>.isInstantiated) 
		{
            StaticMonoBehaviour<ResourceManager>.instance.SetupFrontThumbnailById(m_Data.front_chara_id, m_Data.isEvole, icon);
		}

		//====================

		// 師匠になるなら
		if(m_Data.is_master == true)
		{
			// When is_master is true, the accept label offers to become a disciple; otherwise it
			// offers to become a master.
			txtOfferAccept.text = "弟子になる";
		}
		// 弟子になるなら
		else
		{
			txtOfferAccept.text = "師匠になる";
		}
    }

	protected override void OnActionComplete()
	{
		// The row is deactivated before the callback runs, so the callback already sees it hidden.
		gameObject.SetActive( false );

		if( CallbackDoneAction != null )
		{
			CallbackDoneAction( );
		}
	}
}
