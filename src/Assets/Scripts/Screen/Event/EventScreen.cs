/*
 * Holds the Inspector-assigned UI references and per-event state for a SceneBase-derived event
 * screen. It covers the event point and duration labels, player info, banners and backgrounds,
 * bingo widgets, next-reward progress, and the character frames with their helper and support
 * change buttons. The class declares fields and a button-index enum only. None of its code fills
 * or reads these values.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using MasterData;
using ApiData;

public class EventScreen : SceneBase
{

	/// <summary>
	/// Members are numbered from PUZZLE = 0 upward with no gaps, through BINGOREWARD = 8, so an int
	/// index and this enum convert directly by casting.
	/// </summary>
	private enum BUTTON_INDEX
	{
		PUZZLE = 0,
		RANKINGLIST,
		REWARD,
		RANKINGREWARD,
		EVENTGACHA,
		RULE,
		HOME,
		BINGO,
		BINGOREWARD
	}
	 
	/// <summary>
	/// Per-event values kept as plain (non-serialized) fields. The finish time is held as a string,
	/// not a parsed date.
	/// </summary>
	int m_EventId;
	int m_BannerVersion;
	string m_FinishTimestamp;

	[SerializeField]
	NumberManager m_EventPointLabel;
	[SerializeField]
	Text m_DurationLabel;
	[SerializeField]
	Text playerName;
	[SerializeField]
	Image playerIcon;
	[SerializeField]
	Text[] m_DateStartRanking;

	[SerializeField]
	Image m_BgEvent;
	[SerializeField]
	Image m_BannerNoRank;
	[SerializeField]
	Image m_Logo;
	[SerializeField]
	Image m_BgSeason;
	[SerializeField]
	Image m_BgSeasonBingo;
	[SerializeField]
	GameObject m_InfoReward;

	[SerializeField]
	GameObject m_ObjBgEvent;
	[SerializeField]
	GameObject m_Line;
	[SerializeField]
	GameObject m_Footer;
	[SerializeField]
	GameObject m_BtnGacha;

	[SerializeField]
	Image m_ImgBannerTop;
	[SerializeField]
	Image m_ImgBannerBottom;
	[SerializeField]
	Text m_TxtSheetDetail;
	[SerializeField]
	Text m_TxtBingoDetail;
	[SerializeField]
	Image m_IconBingo;
	[SerializeField]
	Image m_IconBingo_item;
	[SerializeField]
	Image m_IconBingo_char;
	[SerializeField]
	Sprite m_SprBlank;
	[SerializeField]
	Text m_TxtNumGetBingo;



	/// <summary>
	/// Serialized array of objects grouped under one name, so they can be toggled together as a
	/// set.
	/// </summary>
	[SerializeField]
	GameObject[] m_ChangeHalf;

	/// <summary>
	/// Starts as null, so any reader has to cope with no bingo data having been assigned yet.
	/// </summary>
	EventBingoInfo m_EventBingoInfo = null;

	#region Attribute

	[SerializeField]
	GameObject m_iconNextRewardScore;
	[SerializeField]
	GameObject m_iconNextRewardPoint;
	[SerializeField]
	GameObject m_objRemainNextReward;
	[SerializeField]
	NumberManager m_TotalValue;
	[SerializeField]
	NumberManager m_RemainNextReward;
	[SerializeField]
	Image m_GageRemainNextReward;

	[SerializeField]
	Image m_Icon;
	[SerializeField]
	Image m_Icon_item;
	[SerializeField]
	Image m_Icon_char;

	[SerializeField]
	Text m_TxtNotice;
	[SerializeField]
	Text m_TxtNumGet;


	[SerializeField]
	GameObject m_TxtKiloTotal;
	[SerializeField]
	GameObject m_TxtKiloReward;

	[SerializeField]
	Sprite ItemIcon_Coin;
	[SerializeField]
	Sprite ItemIcon_Heart;
	[SerializeField]
	Sprite ItemIcon_Diamond;

	/// <summary>
	/// Item sprite array kept next to the three separately named coin, heart and diamond sprites.
	/// </summary>
	[SerializeField]
	Sprite[] ItemIcons;

	#endregion // Attribute

	#region Character

	[SerializeField]
	GameObject m_objFrameChar;
	[SerializeField]
	Image IconFooterPoint;

	[SerializeField] GameObject m_BtnCursorLeft;
	[SerializeField] GameObject m_BtnCursorRight;
	#endregion // Character

	#region EncountChara
	[SerializeField]
	GameObject m_objFrameCharMain;
	[SerializeField]
	GameObject m_objFrameSupport;
	[SerializeField]
	GameObject m_objFrameCharHelper1;
	[SerializeField]
	GameObject m_objFrameCharHelper2;
	[SerializeField]
	EffectButton m_btnChangeHelper1;
	[SerializeField]
	EffectButton m_btnChangeHelper2;
	[SerializeField]
	EffectButton m_btnChangeSupport;
	[SerializeField]
	Sprite[] m_sprElements;
	[SerializeField] GameObject banInput;
	#endregion // EncountChara

}
