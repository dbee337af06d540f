/*
 * Stores strings in files encrypted with AES. The key is the SHA-256 hash of the device's unique
 * identifier, so a file is read back with the key of the current device identifier. Each save
 * writes a fresh random IV followed by the ciphertext, and each load takes the IV from the front
 * of the file. An empty file stands for empty data.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// 端末に保存するデータの暗号化（端末ごとの鍵で AES 暗号化してファイルに保存する）
/// </summary>
public class EncryptionManager {

	static EncryptionManager _instance;

	public static EncryptionManager GetInstance() {
		if (_instance == null) {
			_instance = new EncryptionManager();
		}
		return _instance;
	}

	/// <summary>
	/// 保存したデータを読み込む（ファイルが無ければ null）
	/// </summary>
	public string getData(string path) {
		if (!File.Exists(path)) {
			return null;
		}
		byte[] bytes = File.ReadAllBytes(path);
		if (bytes.Length == 0) {
			return string.Empty;
		}
		using (Aes aes = CreateAes()) {
			byte[] iv = new byte[aes.BlockSize / 8];
			// The IV length is the block size in bytes, so 128 bits gives 16 bytes.
			Array.Copy(bytes, iv, iv.Length);
			aes.IV = iv;
			using (ICryptoTransform decryptor = aes.CreateDecryptor()) {
				byte[] plain = decryptor.TransformFinalBlock(bytes, iv.Length, bytes.Length - iv.Length);
				return Encoding.UTF8.GetString(plain);
			}
		}
	}

	/// <summary>
	/// データを暗号化して保存する
	/// </summary>
	public void savaData(string data, string path) {
		if (string.IsNullOrEmpty(data)) {
			// Null and empty data both write an empty file, and getData reads that back as an
			// empty string, not null.
			File.WriteAllBytes(path, new byte[0]);
			return;
		}
		using (Aes aes = CreateAes()) {
			aes.GenerateIV();
			using (ICryptoTransform encryptor = aes.CreateEncryptor()) {
				byte[] plain = Encoding.UTF8.GetBytes(data);
				byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
				byte[] bytes = new byte[aes.IV.Length + cipher.Length];
				Array.Copy(aes.IV, bytes, aes.IV.Length);
				Array.Copy(cipher, 0, bytes, aes.IV.Length, cipher.Length);
				File.WriteAllBytes(path, bytes);
			}
		}
	}

	private Aes CreateAes() {
		Aes aes = Aes.Create();
		using (SHA256 sha = SHA256.Create()) {
			// SHA-256 yields 32 bytes, which sets a 256-bit AES key.
			aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier));
		}
		return aes;
	}
}
