/*
 * Sends each request as a JSON POST through UnityWebRequest inside a coroutine. Progress is kept
 * in an HTTPPacket, which Request returns before any network work starts. Send repeats the request
 * while the response is missing, is not valid JSON or is a retryable failure, as long as the user
 * confirms a retry popup. Finish then sets the final status, records the numbers of succeeded
 * packets and calls the callback. Some outcomes show an alert and move to the START scene, and the
 * shared s_IsPopupShown flag keeps at most one popup open at a time.
 */
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MasterData;

/// <summary>
/// サーバーAPI通信
/// リクエストは API名(小文字)をキーにした辞書をJSONにしてPOSTする
/// </summary>
public static class HTTP
{
	const string POPUP_NAME      = "PopupCommon";
	const string TITLE_ERROR     = "通信エラー";
	const string MESSAGE_RETRY   = "通信に失敗しました\n再試行しますか？";
	const string MESSAGE_FAILED  = "エラーが発生しました\n(エラーコード:{0})";
	const string MESSAGE_TITLE   = "エラーが発生しました\nタイトルに戻ります";
	const string TITLE_MAINTENANCE   = "メンテナンス";
	const string MESSAGE_MAINTENANCE = "ただいまメンテナンス中です\nしばらくお待ちください";
	const string TITLE_VERSION   = "アップデート";
	const string MESSAGE_VERSION = "新しいバージョンがあります\nアップデートをお願いします";
	const string TITLE_ASSET     = "データ更新";
	const string MESSAGE_ASSET   = "新しいデータがあります\nタイトルに戻ります";

	/// <summary>
	/// Pre-incremented in Request, so the first packet is numbered 1.
	/// </summary>
	private static int s_PacketNumber = 0;
	/// <summary>
	/// Holds the number of every packet that Finish marked SUCCEEDED. Entries are only added, so
	/// PacketSuccession still answers for any earlier packet.
	/// </summary>
	private static HashSet<int> s_SucceededPackets = new HashSet<int>();
	/// <summary>
	/// True while one ShowPopup call owns the popup; other calls wait on it frame by frame.
	/// </summary>
	private static bool s_IsPopupShown = false;

	public static HTTPPacket Request(object data, Dictionary<string, string> header, OnHTTPRequestEvent callback, bool doLock = false)
	{
		return Request(GlobalSettings.SERVER_URL + "v1/api/exec", data, header, callback, doLock);
	}

	public static HTTPPacket Request(string url, object data, Dictionary<string, string> header, OnHTTPRequestEvent callback, bool doLock)
	{
		var packet = new HTTPPacket(++s_PacketNumber, url, data, header, callback, doLock);
		CoroutineProcessor.Start(Send(packet));
		return packet;
	}

	/// <summary> 指定番号のパケットが成功したか </summary>
	public static bool PacketSuccession(int packetNumber)
	{
		return s_SucceededPackets.Contains(packetNumber);
	}

	/// <summary> レスポンスのエラーコード </summary>
	public static long GetStatus(string response)
	{
		// A response that does not parse to a JSON object gives 0.
		var root = MiniJSON.Json.Deserialize(response) as IDictionary;
		if (root == null)
		{
			return 0;
		}
		return root.CastChildWith<long>("error_code");
	}

	private static IEnumerator Send(HTTPPacket packet)
	{
		// urlOverride は Request の戻り値に設定されるので、送信は次のフレームから
		yield return null;

		RESPONSE_STATE state;
		packet.status = HTTP_PACKET_STATUS.REQUEST;
		while (true)
		{
			// The connection lock covers only the network wait, not the retry popup.
			if (packet.doLock)
			{
				UIManager.Connection(true);
			}
			// The body is rebuilt from packet.data on every attempt, and urlOverride is used
			// instead of url when it is set.
			var request = new UnityWebRequest(packet.urlOverride ?? packet.url, UnityWebRequest.kHttpVerbPOST,
				new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(MiniJSON.Json.Serialize(packet.data))));
			request.uploadHandler.contentType = "application/json";
			if (packet.header != null)
			{
				foreach (var pair in packet.header)
				{
					request.SetRequestHeader(pair.Key, pair.Value);
				}
			}
			request.SendWebRequest();
			while (!request.isDone)
			{
				yield return null;
			}
			if (packet.doLock)
			{
				UIManager.Connection(false);
			}
			packet.error = request.error;
			packet.response = request.downloadHandler.text;

			// Validate reads the packet, whose error and response were stored just above.
			state = new ResponseHandler(packet).Validate();
			if (state != RESPONSE_STATE.NO_RESPONSE && state != RESPONSE_STATE.INVALID_JSON && state != RESPONSE_STATE.FAIL_AND_RETRYABLE)
			{
				break;
			}

			packet.status = HTTP_PACKET_STATUS.ERROR;
			var retry = RETRY_STATUS.NONE;
			// Confirming gives RETRY_OK and closing gives CANCEL; the lambda copies the answer
			// into retry.
			yield return ShowPopup(TITLE_ERROR, MESSAGE_RETRY, PopupCommon.Type.CONFIRM, RETRY_STATUS.RETRY_OK, RETRY_STATUS.CANCEL, (r) => retry = r);
			// Cancelling leaves state at the failure value, so the switch below finishes the
			// packet as CANCEL.
			if (retry == RETRY_STATUS.CANCEL)
			{
				break;
			}
			packet.status = HTTP_PACKET_STATUS.RETRY;
		}

		switch (state)
		{
		case RESPONSE_STATE.NORMAL:
			Finish(packet, HTTP_PACKET_STATUS.SUCCEEDED);
			break;
		case RESPONSE_STATE.NONE:
			// retry 無しのエラーコード: init API（引き継ぎ）は呼び出し側がコードを読む。それ以外は失敗（リトライしない）
			Finish(packet, (packet.urlOverride ?? packet.url).EndsWith("v1/init/exec") ? HTTP_PACKET_STATUS.SUCCEEDED : HTTP_PACKET_STATUS.FORCE_CANCEL);
			break;
		case RESPONSE_STATE.ASSET_BUNDLE_UPDATE:
			// The callback fires with COMPLETE before the alert, so the caller gets the response
			// even though the game then returns to START.
			Finish(packet, HTTP_PACKET_STATUS.SUCCEEDED);
			yield return ShowPopup(TITLE_ASSET, MESSAGE_ASSET, PopupCommon.Type.ALERT, RETRY_STATUS.FORCE_TITLE, RETRY_STATUS.FORCE_TITLE, null);
			SceneDirector.instance.NextScene(Scenes.START);
			break;
		case RESPONSE_STATE.FAIL_AND_RETRY_PROHIBITED:
			// The code shown to the user is read back from error_code in the response, and Finish
			// waits until the alert is closed.
			yield return ShowPopup(TITLE_ERROR, string.Format(MESSAGE_FAILED, GetStatus((string)packet.response)), PopupCommon.Type.ALERT, RETRY_STATUS.CANCEL, RETRY_STATUS.CANCEL, null);
			Finish(packet, HTTP_PACKET_STATUS.FORCE_CANCEL);
			break;
		case RESPONSE_STATE.FORCE_TO_TITLE:
			yield return ForceToTitle(packet, TITLE_ERROR, MESSAGE_TITLE);
			break;
		case RESPONSE_STATE.MAINTENENCE:
			yield return ForceToTitle(packet, TITLE_MAINTENANCE, MESSAGE_MAINTENANCE);
			break;
		case RESPONSE_STATE.VERSION_UPDATE:
			yield return ForceToTitle(packet, TITLE_VERSION, MESSAGE_VERSION);
			break;
		case RESPONSE_STATE.NO_RESPONSE:
		case RESPONSE_STATE.INVALID_JSON:
		case RESPONSE_STATE.FAIL_AND_RETRYABLE:
			Finish(packet, HTTP_PACKET_STATUS.CANCEL);
			break;
		}
	}

	private static IEnumerator ForceToTitle(HTTPPacket packet, string title, string message)
	{
		yield return ShowPopup(title, message, PopupCommon.Type.ALERT, RETRY_STATUS.FORCE_TITLE, RETRY_STATUS.FORCE_TITLE, null);
		Finish(packet, HTTP_PACKET_STATUS.FORCE_CANCEL);
		SceneDirector.instance.NextScene(Scenes.START);
	}

	/// <summary>
	/// Only SUCCEEDED is recorded and reported as COMPLETE; every other status, including a plain
	/// CANCEL, reaches the callback as ERROR.
	/// </summary>
	private static void Finish(HTTPPacket packet, HTTP_PACKET_STATUS status)
	{
		packet.status = status;
		if (status == HTTP_PACKET_STATUS.SUCCEEDED)
		{
			s_SucceededPackets.Add(packet.packetNumber);
		}
		if (packet.callback != null)
		{
			packet.callback(status == HTTP_PACKET_STATUS.SUCCEEDED ? HTTP_REQUEST_EVENT.COMPLETE : HTTP_REQUEST_EVENT.ERROR, packet);
		}
	}

	/// <summary> PopupCommon を出して閉じられるまで待つ（同時に出すのは1つまで） </summary>
	private static IEnumerator ShowPopup(string title, string message, PopupCommon.Type type, RETRY_STATUS onConfirm, RETRY_STATUS onClose, System.Action<RETRY_STATUS> onAnswer)
	{
		while (s_IsPopupShown)
		{
			yield return null;
		}
		s_IsPopupShown = true;

		var answer = RETRY_STATUS.NONE;
		var param = new Dictionary<string, object>();
		param["title"] = title;
		param["message"] = message;
		param["type"] = type;
		// A result whose confirm entry is true maps to onConfirm, and anything else maps to
		// onClose; ALERT callers pass the same value for both.
		System.Action<object> onDone = (data) =>
		{
			var result = (Dictionary<string, object>)data;
			answer = result.ContainsKey("confirm") && (bool)result["confirm"] ? onConfirm : onClose;
		};
		while (UIManager.ShowPopup(POPUP_NAME, param, onDone) == null)
		{
			yield return null;
		}
		while (answer == RETRY_STATUS.NONE)
		{
			yield return null;
		}

		// The flag is cleared before onAnswer runs, so a waiting caller can open the next popup.
		s_IsPopupShown = false;
		if (onAnswer != null)
		{
			onAnswer(answer);
		}
	}
}
