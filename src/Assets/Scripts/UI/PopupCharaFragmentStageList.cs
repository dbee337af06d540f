/*
 * Fills a popup with one character's fragment progress and the stages that drop that fragment,
 * marking the ones the user has cleared. Init starts OnLoad, which reads "mst_chara_id" and
 * "piece" from the popup data and sets the name, count text and gauge. OnLoad then runs ShowList.
 * If the proxy holds no stage clear list yet, ShowList first requests one from the server. It then
 * instantiates one frame per matching stage under spownTrans, and the no-quest text shows when
 * there is no piece or no stage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 429

[RequireComponent( typeof( Animation ) )]
public class PopupCharaFragmentStageList : UIPopup
{
	[SerializeField]
	private Image fragmentIcon;

	[SerializeField]
	private Text textName;

	[SerializeField]
	private Text textFragmentNum;

	[SerializeField]
	private UIGage gage;

	[SerializeField]
	private Text textNoOpenQuest;

	[SerializeField]
	private RectTransform spownTrans;

	[SerializeField]
	private FragmentGetStageFrame prefabFrame;

	public override void Init(Dictionary<string,object> _Data,System.Action<object> _CallBackOnDone )
	{
		base.Init( _Data, _CallBackOnDone );
		StartCoroutine( OnLoad() );
	}

	private IEnumerator OnLoad()
	{
		int							mst_chara_id	= (int)m_Data["mst_chara_id"];
		MasterData.MasterCharcter	mst_chara		= MasterDataManager.instance.GetCharaById( mst_chara_id );
		ApiData.CharacterPiece		piece			= (ApiData.CharacterPiece)m_Data["piece"];

		this.textName.text	= mst_chara.name;

		int	num	= 0;
		int	max	= 0;

		if( piece != null )
		{
			ResourceManager.instance.SetupCharacterPartsThumbnailById( piece.piece_id, this.fragmentIcon );
			num	= piece.cnt;
			// The target is next_piece when make_state_flg is nonzero, otherwise make_pice; for
			// example, flag 0, cnt 12 and make_pice 30 give 12 over 30.
			max	= ( piece.make_state_flg != 0 ) ? piece.next_piece : piece.make_pice;
		}

		// With no piece, num and max stay 0, so the text and the gauge both show zero.
		this.textFragmentNum.text	= CardUtility.HPSlashString( num, max );
		this.gage.CurrentNum		= num;
		this.gage.MaxNum			= max;

		yield return StartCoroutine(ShowList(piece));
	}

	private IEnumerator ShowList(ApiData.CharacterPiece piece)
	{
		textNoOpenQuest.enabled = false;

		if(piece == null)
		{
			textNoOpenQuest.enabled = true;
			yield break;
		}

		var clearList = UserDataManager.instance.Proxy.StageClearList;
		if(clearList == null)
		{
			yield return StartCoroutine(ConnectServerStageClearList());
		}
		// Read again after the request, since the coroutine fills the proxy rather than returning
		// the list.
		clearList = UserDataManager.instance.Proxy.StageClearList;

		var stateList	= MasterDataManager.instance.FindSamFragmentStage(piece.piece_id);
		bool is_zero_open_quest = true;
		// A stage counts as cleared only when its event, difficulty, quest and stage ids all match
		// a single clear record.
		foreach(var itr in stateList)
		{
			//クリアしてるクエストか判定させる
			var clear = clearList.Any( clearItr => 
				(clearItr.event_id		== itr.event_id) && 
				(clearItr.difficulty	== itr.difficulty) &&
				(clearItr.quest_id		== itr.quest_id) &&
				(clearItr.stage_id		== itr.stage_id));

			var frame = Instantiate<FragmentGetStageFrame>(prefabFrame, spownTrans);
			frame.Setup(itr, clear);

			// Any pass through the loop means a frame was made, so the empty-list text stays
			// hidden.
			is_zero_open_quest = false;
		}

		//0件だったらなんか出す
		textNoOpenQuest.enabled = is_zero_open_quest;
	}

	private IEnumerator ConnectServerStageClearList()
	{
		// Waits out any request already in flight before sending its own, then waits for that one
		// to finish.
		while (UserDataManager.instance.IsBusy)
		{
			yield return null;
		}

		int packetNumber = UserDataManager.instance.RequestStageClearList();

		while (UserDataManager.instance.IsBusy)
		{
			yield return null;
		}

		// On failure it just ends, and the caller reads the proxy list either way.
		if(!HTTP.PacketSuccession( packetNumber ))
		{
			//通信がうまく行ってない場合は抜ける
			yield break;
		}
	}
}
