/*
 * Fills one offer-list row with a player's level, lead character level, name, high score and
 * thumbnail. The row itself acts as the button: an EffectButton on the same object calls
 * OnOfferAction with SEND once its effect ends. After the action, OnActionComplete hides the row
 * and calls CallbackDoneAction if it is set.
 */
using UnityEngine;
using ApiData;

public class SendListItemHandler : OfferListItemHandler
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

    //===============================================================================
    //
    //      メソッド(protected)
    //
    //===============================================================================

    protected override void SetupUI()
    {
		// 送信ボタン
		gameObject.GetComponent<EffectButton>().onClickWhenEffectOver.AddListener( () => { OnOfferAction(REQUEST_OFFER.SET.SEND); } );

        // levelNum , charaNum , nameText , scoreNum
        levelNum.Value = m_Data.level;
        charaNum.Value = m_Data.front_chara_level;
		txtName.text = m_Data.name;
        scoreNum.Value = m_Data.high_score;

		// If ResourceManager has not been created, this is skipped and the icon stays as it is.
		if (StaticMonoBehaviour<ResourceManager>.isInstantiated) 
		{
            StaticMonoBehaviour<ResourceManager>.instance.SetupFrontThumbnailById(m_Data.front_chara_id , m_Data.isEvole , icon);
		}
	}

	protected override void OnActionComplete()
	{
		// The row is hidden before the callback runs.
		gameObject.SetActive( false );

		if( CallbackDoneAction != null )
		{
			CallbackDoneAction( );
		}
	}
}
