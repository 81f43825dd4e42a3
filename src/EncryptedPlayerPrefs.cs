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
        byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(keys[0] + key + keys[1]));
        return Convert.ToHexString(hash);
    }

    static byte[] Secret()
    {
        return SHA256.HashData(Encoding.UTF8.GetBytes(string.Join("|", keys)));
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
            byte[] cipher = aes.EncryptCbc(plain, aes.IV);
            byte[] stored = new byte[aes.IV.Length + cipher.Length];
            aes.IV.CopyTo(stored, 0);
            cipher.CopyTo(stored, aes.IV.Length);
            PlayerPrefs.SetString(StoredKey(key), Convert.ToBase64String(stored));
        }
    }

    public static string GetString(string key)
    {
        string stored = PlayerPrefs.GetString(StoredKey(key));
        if (stored == string.Empty)
        {
            return string.Empty;
        }
        byte[] data = Convert.FromBase64String(stored);
        using (Aes aes = Aes.Create())
        {
            aes.Key = Secret();
            return Encoding.UTF8.GetString(aes.DecryptCbc(data[16..], data[..16]));
        }
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString());
    }

    public static int GetInt(string key)
    {
        int value;
        return int.TryParse(GetString(key), out value) ? value : 0;
    }
}
