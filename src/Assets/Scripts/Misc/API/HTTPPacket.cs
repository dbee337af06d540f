/*
 * Holds the state of one request, which HTTP.Send updates as it runs. isBusy stays true until
 * status reaches SUCCEEDED, CANCEL or FORCE_CANCEL, including while a retry popup is waiting for
 * an answer.
 */
using System.Collections.Generic;

/// <summary>
/// HTTP通信1回分のパケット
/// </summary>
public class HTTPPacket
{
	public int packetNumber { get; private set; }
	public object response { get; internal set; }
	public string error { get; internal set; }
	/// <summary>
	/// Send reads this only from its second frame, so it can be set right after Request returns.
	/// </summary>
	public string urlOverride { get; set; }

	/// <summary> 通信中（リトライ待ちを含む） </summary>
	public bool isBusy
	{
		get { return status != HTTP_PACKET_STATUS.SUCCEEDED && status != HTTP_PACKET_STATUS.CANCEL && status != HTTP_PACKET_STATUS.FORCE_CANCEL; }
	}

	public bool isSucceeded
	{
		get { return status == HTTP_PACKET_STATUS.SUCCEEDED; }
	}

	/// <summary> リトライ禁止で終了した </summary>
	public bool isForced
	{
		// FORCE_CANCEL comes from prohibited retries, forced returns to the title and non-init
		// responses in the NONE state.
		get { return status == HTTP_PACKET_STATUS.FORCE_CANCEL; }
	}

	internal HTTP_PACKET_STATUS status;
	internal readonly string url;
	internal readonly object data;
	internal readonly Dictionary<string, string> header;
	internal readonly OnHTTPRequestEvent callback;
	internal readonly bool doLock;

	internal HTTPPacket(int number, string url, object data, Dictionary<string, string> header, OnHTTPRequestEvent callback, bool doLock)
	{
		packetNumber = number;
		status = HTTP_PACKET_STATUS.CREATE;
		this.url = url;
		this.data = data;
		this.header = header;
		this.callback = callback;
		this.doLock = doLock;
	}
}
