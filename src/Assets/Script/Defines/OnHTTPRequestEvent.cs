/// <summary>
/// Request_Event発生時のコールバック関数型
/// </summary>
public delegate void OnHTTPRequestEvent(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet);
