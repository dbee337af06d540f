/*
 * Keeps user identifiers, a UUID and an age-confirmation flag in PlayerPrefs under fixed keys. A
 * user counts as created once user_id holds a non-empty string. CreateUser writes the three ids
 * and saves them, and DeleteUser removes the same three keys.
 */
using UnityEngine;

/// <summary>
/// ユーザーの識別情報を端末に保存する
/// </summary>
public static class CryptographicProtection
{
	const string KEY_USER_ID      = "user_id";
	const string KEY_CRYPT_ID     = "crypted_user_id";
	const string KEY_MILADEX_ID   = "miladex_user_id";
	const string KEY_UUID         = "uuid";
	const string KEY_CONFIRM_AGE  = "finish_confirm_age";

	public static bool IsUserCreated()
	{
		return !string.IsNullOrEmpty(PlayerPrefs.GetString(KEY_USER_ID));
	}

	public static void CreateUser(string userId, string cryptId, string miladexId)
	{
		PlayerPrefs.SetString(KEY_USER_ID, userId);
		PlayerPrefs.SetString(KEY_CRYPT_ID, cryptId);
		PlayerPrefs.SetString(KEY_MILADEX_ID, miladexId);
		PlayerPrefs.Save();
	}

	public static void DeleteUser()
	{
		PlayerPrefs.DeleteKey(KEY_USER_ID);
		PlayerPrefs.DeleteKey(KEY_CRYPT_ID);
		PlayerPrefs.DeleteKey(KEY_MILADEX_ID);
	}

	public static string GetCryptId()
	{
		return PlayerPrefs.GetString(KEY_CRYPT_ID);
	}

	/// <summary> 問い合わせ用のID </summary>
	public static string GetCybId()
	{
		return PlayerPrefs.GetString(KEY_MILADEX_ID);
	}

	/// <summary> ヘルプページ用のID </summary>
	public static string GetZentalixId()
	{
		// Reads the same key as GetCryptId.
		return PlayerPrefs.GetString(KEY_CRYPT_ID);
	}

	public static string GetUUId()
	{
		return PlayerPrefs.GetString(KEY_UUID);
	}

	public static void SetUUId(string uuid)
	{
		// Nothing is saved here; the value is written out whenever PlayerPrefs is next saved.
		PlayerPrefs.SetString(KEY_UUID, uuid);
	}

	public static void DeleteUUIdKey()
	{
		PlayerPrefs.DeleteKey(KEY_UUID);
	}

	public static void CreateFinishConfirmAge()
	{
		PlayerPrefs.SetInt(KEY_CONFIRM_AGE, 1);
	}

	public static bool IsFinishConfirmAge()
	{
		// GetInt returns 0 for a missing key, so this stays false until CreateFinishConfirmAge
		// runs.
		return PlayerPrefs.GetInt(KEY_CONFIRM_AGE) == 1;
	}
}
