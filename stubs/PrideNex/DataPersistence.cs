// Stand-in for the PrideNex desktop sign-in SDK (no registry serves it): its local encrypted store.
// One file per key, named after the key, in a folder under the user's local application data.
// The contents are JSON (Newtonsoft.Json), encrypted by the given protector.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace PrideNex.Desktop.DataPersistence
{
    public interface IPersistData
    {
        string BasePath { get; }
        bool Exists(string key);
        T Retrieve<T>(string key);
        void Store<T>(string key, T value);
        void Delete(string key);
    }

    public interface IDataProtector
    {
        byte[] Protect(byte[] data);
        byte[] Unprotect(byte[] data);
    }

    public class PersistEncryptedJson : IPersistData
    {
        private readonly IDataProtector protector;

        public PersistEncryptedJson(IDataProtector protector, string folderName)
        {
            this.protector = protector;
            BasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), folderName);
            Directory.CreateDirectory(BasePath);
        }

        public string BasePath { get; private set; }

        public bool Exists(string key)
        {
            return File.Exists(PathOf(key));
        }

        /// <summary>Gives default(T) for a missing key; a file that can't be decrypted throws CryptographicException.</summary>
        public T Retrieve<T>(string key)
        {
            if (!Exists(key)) return default(T);
            var json = Encoding.UTF8.GetString(protector.Unprotect(File.ReadAllBytes(PathOf(key))));
            return JsonConvert.DeserializeObject<T>(json);
        }

        public void Store<T>(string key, T value)
        {
            File.WriteAllBytes(PathOf(key), protector.Protect(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value))));
        }

        public void Delete(string key)
        {
            File.Delete(PathOf(key));
        }

        private string PathOf(string key)
        {
            return Path.Combine(BasePath, key);
        }
    }

    /// <summary>
    /// Binds the data to this user on this machine. WMI, whose machine identity the name refers to,
    /// does not exist under Mono: the machine name is the entropy for the system's ProtectedData.
    /// </summary>
    public class WmiObjectDataProtector : IDataProtector
    {
        private static readonly byte[] entropy = Encoding.UTF8.GetBytes(Environment.MachineName);

        public byte[] Protect(byte[] data)
        {
            return ProtectedData.Protect(data, entropy, DataProtectionScope.CurrentUser);
        }

        public byte[] Unprotect(byte[] data)
        {
            return ProtectedData.Unprotect(data, entropy, DataProtectionScope.CurrentUser);
        }
    }
}
