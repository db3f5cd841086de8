/*
 * Saves objects as JSON that names each type, either as plain UTF-8 or as AES cipher text behind
 * its random 16-byte IV, and reads such files back. SaveFile and SaveFileAsync go through ToBytes,
 * while ReadFile only undoes the encryption and returns bytes that DeSerialize then turns into an
 * object, with OwnTypesBinder limiting which types that JSON may name. The key comes from the
 * folder name and the device identifier, so only the same device with the same folder name can
 * read an encrypted file back.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using CommonComponent;
using UnityEngine;

namespace Utilities
{
    /// <summary>
    /// Files of one app data folder under the persistent data path: objects are saved as typed JSON, optionally
    /// AES-encrypted (random IV in front of the cipher text), and read back.
    /// </summary>
    public class LocalFileUtility
    {
        /// <summary>
        /// TypeNameHandling.All writes a $type for each object and collection so DeSerialize can
        /// rebuild the saved type without being told it; the binder decides which of those names
        /// are accepted.
        /// </summary>
        private static readonly JsonSerializerSettings typedJson = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All, SerializationBinder = new OwnTypesBinder() };
        private readonly string folderName;

        public LocalFileUtility(string folderName)
        {
            this.folderName = folderName;
        }

        public string GetDefaultFolder()
        {
            return Path.Combine(Application.persistentDataPath, folderName);
        }

        public void SaveFile(string folder, string fileName, object obj, bool encrypt, eAESKeySize keySize)
        {
            // Creating a folder that exists does nothing; a file of the same name is overwritten.
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, fileName), ToBytes(obj, encrypt, keySize));
        }

        public async Task SaveFileAsync(string folder, string fileName, object obj, bool encrypt, eAESKeySize keySize)
        {
            Directory.CreateDirectory(folder);
            await File.WriteAllBytesAsync(Path.Combine(folder, fileName), ToBytes(obj, encrypt, keySize));
        }

        public byte[] ReadFile(string folder, string fileName, bool encrypted)
        {
            string path = Path.Combine(folder, fileName);
            if (!File.Exists(path))
            {
                // A missing file gives null, as does a failed decryption below, so callers must
                // check before DeSerialize, which cannot take null.
                return null;
            }
            byte[] data = File.ReadAllBytes(path);
            if (!encrypted)
            {
                return data;
            }
            try
            {
                using (Aes aes = Aes.Create())
                {
                    // Reads always derive the 256-bit key.
                    aes.Key = Key((int)eAESKeySize.KS256);
                    byte[] iv = new byte[16];
                    // The first 16 bytes are the IV that ToBytes wrote and the rest is cipher
                    // text; a file shorter than 16 bytes, a wrong key or bad padding throws and
                    // lands in the catch below.
                    Array.Copy(data, iv, iv.Length);
                    aes.IV = iv;
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    {
                        return decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("[LocalFileUtility:ReadFile] Can't decrypt " + fileName + ": " + e.Message);
                return null;
            }
        }

        public object DeSerialize(byte[] data)
        {
            return JsonConvert.DeserializeObject(Encoding.UTF8.GetString(data), typedJson);
        }

        public void DeleteFile(string fileName)
        {
            // Unlike SaveFile and ReadFile, this and ReadJsonTxtFile always use the default
            // folder.
            string path = Path.Combine(GetDefaultFolder(), fileName);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public JSONObject ReadJsonTxtFile(string fileName, int parseLevel)
        {
            string path = Path.Combine(GetDefaultFolder(), fileName);
            if (!File.Exists(path))
            {
                return null;
            }
            return new JSONObject(File.ReadAllText(path), parseLevel);
        }

        private byte[] ToBytes(object obj, bool encrypt, eAESKeySize keySize)
        {
            // With the default PKCS7 padding, 20 bytes of JSON become 32 bytes of cipher text, and
            // with the 16-byte IV in front the file holds 48 bytes.
            byte[] plain = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(obj, typedJson));
            if (!encrypt)
            {
                return plain;
            }
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key((int)keySize);
                aes.GenerateIV();
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    byte[] result = new byte[aes.IV.Length + cipher.Length];
                    Array.Copy(aes.IV, result, aes.IV.Length);
                    Array.Copy(cipher, 0, result, aes.IV.Length, cipher.Length);
                    return result;
                }
            }
        }

        private byte[] Key(int bits)
        {
            // SHA-256 gives 32 bytes and the key is their first bits / 8, so 256 bits takes the
            // whole hash and 128 bits its first 16 bytes; changing folderName or the device
            // changes the key.
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(folderName + "|" + SystemInfo.deviceUniqueIdentifier));
            byte[] key = new byte[bits / 8];
            Array.Copy(hash, key, key.Length);
            return key;
        }

        /// <summary>
        /// Binds a type name read from a file only to a non-generic type of the program's own, as the saved objects are.
        /// </summary>
        private class OwnTypesBinder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Only names from this binder's own assembly are resolved; any other assembly,
                // such as the framework collections that TypeNameHandling.All also names, gives
                // null and the throw below.
                Type type = assemblyName == typeof(OwnTypesBinder).Assembly.GetName().Name ? base.BindToType(assemblyName, typeName) : null;
                if (type == null || type.IsGenericType)
                {
                    throw new JsonSerializationException("Type not allowed in a local file: " + typeName + ", " + assemblyName);
                }
                return type;
            }
        }
    }
}
