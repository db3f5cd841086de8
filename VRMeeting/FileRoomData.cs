/*
 * Carries the server's room-join answer as serializable fields, plus one helper that decrypts hex
 * strings with the room's cryptoKey. The AES key is the SHA-256 hash of cryptoKey's UTF-8 bytes,
 * so any key text becomes a 32-byte AES-256 key. Every failure returns an empty string, so a
 * caller cannot tell a failure from an empty plain text.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using VRMeeting.Session;

namespace VRMeeting
{
    /// <summary>
    /// The room the server let this user into (answer of meetingarea/joinroom): its id, password, token, owner and
    /// settings, the area servers, and whether joining succeeded (error tells why not).
    /// </summary>
    [Serializable]
    public class FileRoomData
    {
        public bool success;
        public string error;
        public string roomId;
        public string password;
        public string token;
        public string creator;
        public string ownerName;
        public bool isHost;
        public bool isPersonal;
        public bool isPersonalOffice;
        public bool permanentPublicWindows;
        public string customScene;
        public int maxNumberCanJoin;
        public string guestCode;
        public string area;
        public string areaAddress;
        public AreaVsAddressData[] areaList;
        public string webViewStreamingUrl;
        public string cryptoKey;

        /// <summary>
        /// Decrypts a hex string (IV then AES-CBC cipher text) with this room's key; empty when it can't.
        /// </summary>
        public string DecryptString(string hexText)
        {
            // With no text or no key, decryption is not attempted.
            if (string.IsNullOrEmpty(hexText) || string.IsNullOrEmpty(cryptoKey))
            {
                return string.Empty;
            }
            try
            {
                byte[] data = Convert.FromHexString(hexText);
                using (Aes aes = Aes.Create())
                {
                    aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(cryptoKey));
                    byte[] iv = new byte[16];
                    // The first 16 bytes are the IV. Shorter data makes this copy throw, and the
                    // catch below turns that into an empty result.
                    Array.Copy(data, iv, iv.Length);
                    aes.IV = iv;
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    {
                        // Decrypts only the bytes after the IV. Aes.Create defaults to CBC with
                        // PKCS7 padding, so a wrong key or damaged data normally throws here and
                        // ends in the catch.
                        return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length));
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("[FileRoomData][DecryptString] " + e.Message);
                return string.Empty;
            }
        }
    }
}
