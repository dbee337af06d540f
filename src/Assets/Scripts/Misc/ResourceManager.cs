/*
 * Loads prefabs and sprites from Resources, and text assets and audio clips from asset bundles
 * under StreamingAssets/AssetBundles. Each bundle is cached by name in m_Bundles after its first
 * load. Sprite helpers build a Resources path from a folder and an id, then start a coroutine that
 * loads the sprite asynchronously and hands it to a callback or an Image. IsAssetUpdated keeps the
 * last server asset version so it can detect a change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// リソース管理
/// プレハブは Resources から、マスタ・サウンドは StreamingAssets/AssetBundles のバンドルから読み込む
/// </summary>
public class ResourceManager : StaticMonoBehaviour<ResourceManager>
{
	/// <summary>アセットバンドル読み込みの状態</summary>
	public class BundleRequest
	{
		/// <summary>
		/// IsDone is already true when LoadAssetBundle returns, because loading is synchronous.
		/// </summary>
		public bool IsDone { get; internal set; }
		public AssetBundle Bundle { get; internal set; }
	}

	/// <summary>
	/// Bundles are never released here, so a second request for the same name reuses the cached
	/// one.
	/// </summary>
	private Dictionary<string, AssetBundle> m_Bundles = new Dictionary<string, AssetBundle>();

	/// <summary>サーバーのアセットバージョン</summary>
	public string SERVER_VERSION { get; private set; }

	/// <summary>
	/// The first call stores the version and returns false; later calls return true only when the
	/// version differs. For example, "a" gives false, "a" again gives false, then "b" gives true.
	/// </summary>
	public static bool IsAssetUpdated(string bundleVersion)
	{
		string current = instance.SERVER_VERSION;
		instance.SERVER_VERSION = bundleVersion;
		return current != null && current != bundleVersion;
	}

	public static GameObject LoadPrefab(string path)
	{
		// A missing prefab is logged and gives null instead of a clone.
		GameObject prefab = Resources.Load<GameObject>(path);
		if (prefab == null)
		{
			Debug.LogError("LoadPrefab: " + path + " not found");
			return null;
		}
		return ClonePrefab(prefab);
	}

	public static GameObject ClonePrefab(GameObject prefab)
	{
		return Instantiate(prefab);
	}

	public static GameObject ClonePrefabAsChild(GameObject prefab, Transform parent)
	{
		return UIUtil.AddChild(parent.gameObject, ClonePrefab(prefab));
	}

	public BundleRequest LoadAssetBundle(string bundleName)
	{
		var request = new BundleRequest();
		AssetBundle bundle;
		// The cache is checked first, so the file is opened only on the first request for a name.
		if (!m_Bundles.TryGetValue(bundleName, out bundle))
		{
			bundle = AssetBundle.LoadFromFile(Path.Combine(Path.Combine(Application.streamingAssetsPath, "AssetBundles"), bundleName));
			m_Bundles[bundleName] = bundle;
		}
		request.Bundle = bundle;
		request.IsDone = true;
		return request;
	}

	public TextAsset LoadTextAsset(string fileName, string bundleName)
	{
		// Opens the bundle first if needed, then loads the named TextAsset from it.
		return LoadAssetBundle(bundleName).Bundle.LoadAsset<TextAsset>(fileName);
	}

	public Coroutine LoadClips(string bundleName, UnityAction<AudioClip[]> onLoaded)
	{
		return StartCoroutine(OpLoadClips(bundleName, onLoaded));
	}

	private IEnumerator OpLoadClips(string bundleName, UnityAction<AudioClip[]> onLoaded)
	{
		// The wait never spins because the request comes back finished; onLoaded receives every
		// AudioClip in the bundle.
		BundleRequest request = LoadAssetBundle(bundleName);
		while (!request.IsDone) yield return null;
		onLoaded(request.Bundle.LoadAllAssets<AudioClip>());
	}

	// 画像（キャラ・アイテム・スキル）
	private Coroutine SetupSprite(string path, UnityAction<Sprite> onComplete)
	{
		return StartCoroutine(OpSetupSprite(path, onComplete));
	}

	private IEnumerator OpSetupSprite(string path, UnityAction<Sprite> onComplete)
	{
		// LoadAsync does not block the frame, and a path that does not exist yields a null asset,
		// which is passed on unchanged.
		ResourceRequest request = Resources.LoadAsync<Sprite>(path);
		while (!request.isDone) yield return null;
		if (onComplete != null) onComplete((Sprite)request.asset);
	}

	private static UnityAction<Sprite> ToImage(Image image)
	{
		// Unity's null check skips an Image that was destroyed before the sprite arrived.
		return (Sprite sprite) => { if (image != null) image.sprite = sprite; };
	}

	/// <summary>
	/// Each helper only builds the path; for example, id 12 loads "Character/Thumbnail/12".
	/// </summary>
	public Coroutine SetupCharacterThumbnailById(int id, UnityAction<Sprite> onComplete) { return SetupSprite("Character/Thumbnail/" + id, onComplete); }
	public Coroutine SetupCharacterThumbnailById(int id, Image image) { return SetupCharacterThumbnailById(id, ToImage(image)); }
	public Coroutine SetupCharacterPartsThumbnailById(int id, UnityAction<Sprite> onComplete) { return SetupSprite("Character/PartsThumbnail/" + id, onComplete); }
	public Coroutine SetupCharacterPartsThumbnailById(int id, Image image) { return SetupCharacterPartsThumbnailById(id, ToImage(image)); }
	public Coroutine SetupCharacterPartsNoframeById(int id, UnityAction<Sprite> onComplete) { return SetupSprite("Character/PartsNoframe/" + id, onComplete); }
	public Coroutine SetupCharacterPartsNoframeById(int id, Image image) { return SetupCharacterPartsNoframeById(id, ToImage(image)); }
	public Coroutine SetupCharacterCardById(int id, UnityAction<Sprite> onComplete) { return SetupSprite("Character/Card/" + id, onComplete); }
	public Coroutine SetupCharacterCardById(int id, Image image) { return SetupCharacterCardById(id, ToImage(image)); }
	public Coroutine SetupCharacterStandById(int id, UnityAction<Sprite> onComplete) { return SetupSprite("Character/Stand/" + id, onComplete); }
	public Coroutine SetupCharacterGcThumbnailById(int id, Image image) { return SetupSprite("Character/GcThumbnail/" + id, ToImage(image)); }
	/// <summary>
	/// Evolved forms add "_evo", so id 5 evolved loads "Character/FrontThumbnail/5_evo".
	/// </summary>
	public Coroutine SetupFrontThumbnailById(int id, bool isEvolved, Image image) { return SetupSprite("Character/FrontThumbnail/" + id + (isEvolved ? "_evo" : ""), ToImage(image)); }
	public Coroutine SetupThumbnailByIdAndSetActive(int id, bool isEvolved, Image image)
	{
		// The image is activated before its sprite has loaded, so it shows its previous sprite
		// until the load completes.
		image.gameObject.SetActive(true);
		return SetupFrontThumbnailById(id, isEvolved, image);
	}
	public Coroutine SetupItemIconById(int id, UnityAction<Sprite> onComplete) { return SetupSprite("Item/Icon/" + id, onComplete); }
	public Coroutine SetupItemIconById(int id, Image image) { return SetupItemIconById(id, ToImage(image)); }
	public Coroutine SetupItemIconNoFrameById(int id, UnityAction<Sprite> onComplete) { return SetupSprite("Item/IconNoFrame/" + id, onComplete); }
	public Coroutine SetupSkillIconById(int id, Image image) { return SetupSprite("Skill/Icon/" + id, ToImage(image)); }
	/// <summary>
	/// The level is joined with an underscore, so id 3 at lv 2 loads "Skill/Name/3_2".
	/// </summary>
	public Coroutine SetupSkillNameById(int id, int lv, UnityAction<Sprite> onComplete) { return SetupSprite("Skill/Name/" + id + "_" + lv, onComplete); }
	public Coroutine SetupSkillStandById(int id, UnityAction<Sprite> onComplete) { return SetupSprite("Skill/Stand/" + id, onComplete); }
	public Coroutine SetupPuzzleBg(string name, Image image) { return SetupSprite("Puzzle/" + name, ToImage(image)); }
	public Coroutine SetupEventQuestBanner(int eventId, Image image) { return SetupSprite("Event/QuestBanner/" + eventId, ToImage(image)); }
	/// <summary>
	/// This runs synchronously: onLoaded is called at once with the clone, or with null when the
	/// prefab is missing.
	/// </summary>
	public void LoadSkillCutin(int controlId, int rarity, int type, UnityAction<GameObject> onLoaded) { onLoaded(LoadPrefab("Cutin/Skill/" + controlId + "_" + rarity + "_" + type)); }
	/// <summary>
	/// Treats atlas as a Resources folder and sprite as the file name inside it.
	/// </summary>
	public Coroutine SetupImageFromPackedSprite(string atlas, string sprite, Image image) { return SetupSprite(atlas + "/" + sprite, ToImage(image)); }
}
