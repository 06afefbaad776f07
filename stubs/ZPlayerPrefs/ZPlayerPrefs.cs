// Plain stand-in for the ZPlayerPrefs plug-in (PlayerPrefs with keys and values encrypted under a password and salt), for running the game here.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Keeps each value in PlayerPrefs under an HMAC-SHA256 of its key, sealed with AES-GCM as a Base64
/// string of nonce, tag and ciphertext, with both keys taken from Initialize's PBKDF2 output, so
/// Initialize must run before any other call. A stored value that fails to decode or authenticate
/// reads as the default. Host.Reset forgets both keys.
/// </summary>
public static class ZPlayerPrefs
{
    private static byte[] cipherKey;
    private static byte[] nameKey;

    static ZPlayerPrefs()
    {
        Host.OnReset += () =>
        {
            cipherKey = null;
            nameKey = null;
        };
    }

    public static void Initialize(string password, string salt)
    {
        byte[] keys = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), Encoding.UTF8.GetBytes(salt), 10000, HashAlgorithmName.SHA256, 64);
        cipherKey = keys[..32];
        nameKey = keys[32..];
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static void SetFloat(string key, float value)
    {
        SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public static void SetString(string key, string value)
    {
        string name = StoredName(key);
        byte[] plain = Encoding.UTF8.GetBytes(value ?? string.Empty);
        byte[] sealedValue = new byte[12 + 16 + plain.Length];
        RandomNumberGenerator.Fill(sealedValue.AsSpan(0, 12));
        using (var aes = new AesGcm(cipherKey, 16))
        {
            aes.Encrypt(sealedValue.AsSpan(0, 12), plain, sealedValue.AsSpan(28), sealedValue.AsSpan(12, 16), Encoding.UTF8.GetBytes(name));
        }
        PlayerPrefs.SetString(name, Convert.ToBase64String(sealedValue));
    }

    public static int GetInt(string key, int defaultValue = 0, bool isDecrypt = true)
    {
        if (!isDecrypt)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }
        string text = Read(key);
        return text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;
    }

    public static float GetFloat(string key, float defaultValue = 0f)
    {
        string text = Read(key);
        return text != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : defaultValue;
    }

    public static string GetString(string key, string defaultValue)
    {
        return Read(key) ?? defaultValue;
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    private static string StoredName(string key)
    {
        if (cipherKey == null)
        {
            throw new InvalidOperationException("ZPlayerPrefs.Initialize(password, salt) must be called first.");
        }
        return Convert.ToBase64String(HMACSHA256.HashData(nameKey, Encoding.UTF8.GetBytes(key)));
    }

    private static string Read(string key)
    {
        string name = StoredName(key);
        if (!PlayerPrefs.HasKey(name))
        {
            return null;
        }
        try
        {
            byte[] sealedValue = Convert.FromBase64String(PlayerPrefs.GetString(name, string.Empty));
            byte[] plain = new byte[sealedValue.Length - 28];
            using (var aes = new AesGcm(cipherKey, 16))
            {
                aes.Decrypt(sealedValue.AsSpan(0, 12), sealedValue.AsSpan(28), sealedValue.AsSpan(12, 16), plain, Encoding.UTF8.GetBytes(name));
            }
            return Encoding.UTF8.GetString(plain);
        }
        catch (Exception e) when (e is FormatException || e is CryptographicException || e is OverflowException)
        {
            return null;
        }
    }
}
