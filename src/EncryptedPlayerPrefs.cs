/*
 * Wraps PlayerPrefs so that each value is AES-encrypted and stored under a SHA-256 hex name
 * derived from its key. StoredKey and Secret both hash the keys array, so keys must be set before
 * any call, and changing them makes earlier values unreachable. Setting a value prepends the IV to
 * the ciphertext and Base64-encodes the result; reading splits the first 16 bytes back off as the
 * IV. Ints are stored as their decimal text.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs that a player cannot read or edit: each value is stored under a hash of its key,
/// encrypted with AES under the keys that GameSettings.SetKeys gives. Missing values read as 0
/// or "".
/// </summary>
public static class EncryptedPlayerPrefs
{
    public static string[] keys;

    static string StoredKey(string key)
    {
        using (SHA256 sha = SHA256.Create())
        {
            // keys[0] and keys[1] wrap the key before hashing, giving a name of 64 uppercase hex
            // characters with the dashes removed.
            byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(keys[0] + key + keys[1]));
            return BitConverter.ToString(hash).Replace("-", string.Empty);
        }
    }

    static byte[] Secret()
    {
        using (SHA256 sha = SHA256.Create())
        {
            // The 32-byte hash of all keys joined by "|" serves as a 256-bit AES key.
            return sha.ComputeHash(Encoding.UTF8.GetBytes(string.Join("|", keys)));
        }
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(StoredKey(key));
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(StoredKey(key));
    }

    public static void SetString(string key, string value)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = Secret();
            byte[] plain = Encoding.UTF8.GetBytes(value);
            byte[] cipher;
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
            }
            // Aes.Create produces a random IV, so storing the same value twice gives different
            // text.
            byte[] stored = new byte[aes.IV.Length + cipher.Length];
            aes.IV.CopyTo(stored, 0);
            cipher.CopyTo(stored, aes.IV.Length);
            PlayerPrefs.SetString(StoredKey(key), Convert.ToBase64String(stored));
        }
    }

    public static string GetString(string key)
    {
        string stored = PlayerPrefs.GetString(StoredKey(key));
        // A missing key reads as an empty string, which GetInt then turns into 0.
        if (stored == string.Empty)
        {
            return string.Empty;
        }
        byte[] data = Convert.FromBase64String(stored);
        using (Aes aes = Aes.Create())
        {
            aes.Key = Secret();
            byte[] iv = new byte[16];
            // The IV length is the 16-byte AES block size, matching what SetString prepended.
            Array.Copy(data, iv, 16);
            aes.IV = iv;
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 16, data.Length - 16));
            }
        }
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString());
    }

    public static int GetInt(string key)
    {
        int value;
        // Text that does not parse as an int also reads as 0.
        return int.TryParse(GetString(key), out value) ? value : 0;
    }
}
