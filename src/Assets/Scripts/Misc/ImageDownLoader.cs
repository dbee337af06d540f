/*
 * download resolves the URL and starts a coroutine. The coroutine reads the image from a file
 * cache, or fetches it and writes it to the cache, then sets ImageTexture and IsFinish.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.IO;

/// <summary>
/// 画像のダウンロード（ファイル名だけならゲームサーバーから。persistentDataPath/dir にキャッシュする）
/// </summary>
public static class ImageDownLoader
{
	public static DownLoadImageData download(string url, string dir)
	{
		// A relative name is resolved against SERVER_URL, while an absolute URL is used as it is.
		url = new System.Uri(new System.Uri(GlobalSettings.SERVER_URL), url).AbsoluteUri;
		var data = new DownLoadImageData();
		CoroutineProcessor.Start(data.Load(url, Path.Combine(Application.persistentDataPath, dir)));
		return data;
	}
}

/// <summary>
/// ダウンロードした画像
/// </summary>
public class DownLoadImageData
{
	public bool IsFinish { get; private set; }
	public Texture2D ImageTexture { get; private set; }

	public IEnumerator Load(string url, string cacheDir)
	{
		// The cache file is named after the last path segment of the URL, with the query ignored.
		string cachePath = Path.Combine(cacheDir, Path.GetFileName(url.Split('?')[0]));
		byte[] bytes = null;
		if (File.Exists(cachePath))
		{
			bytes = File.ReadAllBytes(cachePath);
		}
		else
		{
			UnityWebRequest request = UnityWebRequest.Get(url);
			yield return request.SendWebRequest();
			// On failure ImageTexture stays null, but IsFinish is still set.
			if (request.isNetworkError || request.isHttpError)
			{
				Debug.LogWarning("image download failed: " + url + " " + request.error);
			}
			else
			{
				bytes = request.downloadHandler.data;
				Directory.CreateDirectory(cacheDir);
				File.WriteAllBytes(cachePath, bytes);
			}
		}
		if (bytes != null)
		{
			ImageTexture = new Texture2D(2, 2);
			ImageTexture.name = url;
			ImageTexture.LoadImage(bytes);
		}
		IsFinish = true;
	}

	public Sprite convertSprite()
	{
		// Needs a loaded ImageTexture and places the pivot at the centre.
		return Sprite.Create(ImageTexture, new Rect(0, 0, ImageTexture.width, ImageTexture.height), new Vector2(0.5f, 0.5f));
	}

	public void clear()
	{
		ImageTexture = null;
	}
}
