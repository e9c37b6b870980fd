/*
 * Saves PlayerData as JSON encrypted with Rijndael to PlayerData.dat in the persistent data folder
 * and loads it back at startup. Init prepares the key, IV and path before loading, since
 * GetSavedData reads them. Any read or decrypt failure keeps the current in-memory defaults, and
 * Encrypt and Decrypt pass their results through the encrypted and decrypted fields.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System;

public class StorageSystem : MonoBehaviour
{
    private readonly string fileName = "PlayerData.dat";
    private readonly string ivName = "IV_PLACEHOLDER__";
    private readonly string keyName = "KEY_PLACEHOLDER_KEY_PLACEHOLDER_";
    private string path;
    private string json;
    private byte[] iv;
    private byte[] key;
    private byte[] encrypted;
    private string decrypted;
    private ScriptHandler scriptHandler;
    public PlayerData data = new PlayerData();
    public void Init (ScriptHandler sh)
    {
        // ASCII gives one byte per character, so key and IV sizes equal the string lengths;
        // Rijndael needs a 16, 24 or 32 byte key and, at its default 128-bit block, a 16 byte IV,
        // otherwise the setters below throw and the catch blocks handle it.
        iv = System.Text.Encoding.ASCII.GetBytes(ivName);
        key = System.Text.Encoding.ASCII.GetBytes(keyName);
        path = Path.Combine(Application.persistentDataPath, fileName);
        data = GetSavedData();
        scriptHandler = sh;
    }
    public void SaveData()
    {
        json = JsonUtility.ToJson(data);
        Encrypt(json);
        File.WriteAllBytes(path, encrypted);
    }
    PlayerData GetSavedData()
    {
        // With no file, the default PlayerData built by the field initializer is kept.
        if (!File.Exists(path))
            return data;
        encrypted = File.ReadAllBytes(path);
        Decrypt();
        // Null here means decryption threw, for example because the key changed or the file is
        // damaged.
        if (decrypted == null)
            return data;
        return JsonUtility.FromJson<PlayerData>(decrypted);
    }
    void Encrypt(string original)
    {
        try
        {
            using (Rijndael myRijndael = Rijndael.Create())
            {
                myRijndael.IV = iv;
                myRijndael.Key = key;
                encrypted = EncryptStringToBytes(original, myRijndael.Key, myRijndael.IV);
            }
        }
        catch (Exception e)
        {
            encrypted = null;
            Debug.Log("Error: {0} " + e.Message);
        }
    }
    void Decrypt()
    {
        try
        {
            using (Rijndael myRijndael = Rijndael.Create())
            {
                myRijndael.IV = iv;
                myRijndael.Key = key;
                decrypted = DecryptStringFromBytes(encrypted, myRijndael.Key, myRijndael.IV);
            }
        }
        catch (Exception e)
        {
            decrypted = null;
            Debug.Log("Error: {0} " + e.Message);
        }
    }
    byte[] EncryptStringToBytes(string plainText, byte[] Key, byte[] IV)
    {
        // An empty string throws too, which Encrypt catches and turns into a null result.
        if (plainText == null || plainText.Length <= 0)
            throw new ArgumentNullException(nameof(plainText));
        if (Key == null || Key.Length == 0)
            throw new ArgumentNullException(nameof(Key));
        if (IV == null || IV.Length == 0)
            throw new ArgumentNullException(nameof(IV));
        byte[] encrypted;
        using (Rijndael rijAlg = Rijndael.Create())
        {
            rijAlg.Key = Key;
            rijAlg.IV = IV;
            ICryptoTransform encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);
            using (MemoryStream msEncrypt = new MemoryStream())
            {
                // Disposing the writer and CryptoStream flushes the final padded block, which is
                // why ToArray runs only after that; with the default CBC mode and PKCS7 padding,
                // 40 bytes of UTF-8 JSON become 48 bytes.
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, System.Security.Cryptography.CryptoStreamMode.Write))
                using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                {
                    swEncrypt.Write(plainText);
                }
                encrypted = msEncrypt.ToArray();
            }
        }
        return encrypted;
    }
    string DecryptStringFromBytes(byte[] cipherText, byte[] Key, byte[] IV)
    {
        if (cipherText == null || cipherText.Length == 0)
            throw new ArgumentNullException(nameof(cipherText));
        if (Key == null || Key.Length == 0)
            throw new ArgumentNullException(nameof(Key));
        if (IV == null || IV.Length == 0)
            throw new ArgumentNullException("IV");
        string plaintext = null;
        using (Rijndael rijAlg = Rijndael.Create())
        {
            rijAlg.Key = Key;
            rijAlg.IV = IV;
            ICryptoTransform decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);
            using (MemoryStream msDecrypt = new MemoryStream(cipherText))
            {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, System.Security.Cryptography.CryptoStreamMode.Read))
                using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                {
                    // ReadToEnd decodes the whole plaintext; bad padding from a wrong key or
                    // altered bytes usually throws here.
                    plaintext = srDecrypt.ReadToEnd();
                }
            }
        }
        return plaintext;
    }
}
