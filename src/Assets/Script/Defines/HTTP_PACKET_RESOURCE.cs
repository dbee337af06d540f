/// <summary>
/// HTTPパケットリソース
/// </summary>
public enum HTTP_PACKET_RESOURCE {
	TEXT,        //!< テキスト
	BINARY,      //!< バイナリ
	ASSETBUNDLE  //!< アセットバンドル
}
