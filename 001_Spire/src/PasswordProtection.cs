/*
 * Holds the settings of a salted password hash and moves them between memory and an XML element.
 * SetPassword derives a fresh hash and replaces every field, Clear resets all fields, Load fills
 * them from a named child element, and Save writes them back only when a hash exists. Strings use
 * null and integers use -1 to mean "not set", and Save relies on those markers to choose which
 * optional attributes to write.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using Spire.Presentation.Collections;

internal partial class PasswordProtection
{
    private string providerType;

    private string algorithmClass;

    private string algorithmType;

    private int algorithmSid = -1;

    private int spinCount = -1;

    private string saltData;

    private string hashData;

    private string provider;

    private int algorithmIdExtension = -1;

    private string algorithmIdExtensionSource;

    private int providerTypeExtension = -1;

    private string providerTypeExtensionSource;

    internal bool HasHash { get { return hashData != null; } }

    internal PasswordProtection()
    {
    }

    internal void SetPassword(string password)
    {
        // The 16 random salt bytes are all nonzero because GetNonZeroBytes is used, and they are
        // placed before the UTF-16 password bytes for the first hash.
        byte[] salt = new byte[16];
        RandomNumberGenerator random = new RNGCryptoServiceProvider();
        random.GetNonZeroBytes(salt);
        byte[] passwordBytes = Encoding.Unicode.GetBytes(password);
        byte[] hash = new byte[salt.Length + passwordBytes.Length];
        Buffer.BlockCopy(salt, 0, hash, 0, salt.Length);
        Buffer.BlockCopy(passwordBytes, 0, hash, salt.Length, passwordBytes.Length);
        // After the first hash, each step hashes the previous digest followed by the 4-byte loop
        // counter; step 0 appends BitConverter.GetBytes(0), which is 00 00 00 00, and step 1
        // appends 01 00 00 00 on a little-endian machine.
        int iterations = 100000;
        HashAlgorithm algorithm = new SHA1Managed();
        hash = algorithm.ComputeHash(hash);
        byte[] iterator = new byte[4];
        for (int i = 0; i < iterations; i++)
        {
            iterator = BitConverter.GetBytes(i);
            // AppendBytes takes the suffix first, so the counter goes after the current digest,
            // not before it.
            hash = AppendBytes(iterator, hash);
            hash = algorithm.ComputeHash(hash);
        }

        providerType = TextLineFormatCollection.b("", 7);
        algorithmClass = TextLineFormatCollection.b("", 7);
        algorithmType = TextLineFormatCollection.b("", 7);
        algorithmSid = 4;
        // The stored spin count is the same number of steps the loop ran, and the salt and hash
        // are kept as Base64 text.
        spinCount = iterations;
        saltData = Convert.ToBase64String(salt);
        hashData = Convert.ToBase64String(hash);
        // The optional fields are reset here so that values left over from an earlier Load are not
        // saved alongside the new hash.
        provider = null;
        algorithmIdExtension = -1;
        algorithmIdExtensionSource = null;
        providerTypeExtension = -1;
        providerTypeExtensionSource = null;
    }

    internal void Clear()
    {
        providerType = null;
        algorithmClass = null;
        algorithmType = null;
        algorithmSid = -1;
        spinCount = -1;
        saltData = null;
        hashData = null;
        provider = null;
        algorithmIdExtension = -1;
        algorithmIdExtensionSource = null;
        providerTypeExtension = -1;
        providerTypeExtensionSource = null;
    }

    internal void Load(XmlElementNode parent, string name, string namespaceUri)
    {
        // If the named child element is missing, the method returns without changing any field, so
        // the earlier values stay in place.
        XmlElementNode element = parent.dck(name, namespaceUri);
        if (element == null)
        {
            return;
        }

        // The last argument of each read, null or -1, is the fallback value, and these are the
        // same markers that Save checks.
        providerType = element.dck(TextLineFormatCollection.b("", 10), "", (string)null);
        algorithmClass = element.dck(TextLineFormatCollection.b("", 10), "", (string)null);
        algorithmType = element.dck(TextLineFormatCollection.b("", 10), "", (string)null);
        algorithmSid = element.dck(TextLineFormatCollection.b("", 10), "", -1);
        spinCount = element.dck(TextLineFormatCollection.b("", 10), "", -1);
        saltData = element.dck(TextLineFormatCollection.b("", 10), "", (string)null);
        hashData = element.dck(TextLineFormatCollection.b("", 10), "", (string)null);
        provider = element.dck(TextLineFormatCollection.b("", 10), "", (string)null);
        algorithmIdExtension = element.dck(TextLineFormatCollection.b("", 10), "", -1);
        algorithmIdExtensionSource = element.dck(TextLineFormatCollection.b("", 10), "", (string)null);
        providerTypeExtension = element.dck(TextLineFormatCollection.b("", 10), "", -1);
        providerTypeExtensionSource = element.dck(TextLineFormatCollection.b("", 10), "", (string)null);
    }

    internal void Save(XmlElementNode parent, string name, string namespaceUri)
    {
        // Without a hash nothing is written, so a cleared or never-set instance adds no element to
        // the parent.
        if (hashData == null)
        {
            return;
        }

        // Once past the guard, the seven core values are written unconditionally, with the
        // integers written as decimal text.
        XmlElementNode element = parent.dcl(name, namespaceUri);
        element.SetAttribute(TextLineFormatCollection.b("", 16), providerType);
        element.SetAttribute(TextLineFormatCollection.b("", 16), algorithmClass);
        element.SetAttribute(TextLineFormatCollection.b("", 16), algorithmType);
        element.SetAttribute(TextLineFormatCollection.b("", 16), algorithmSid.ToString());
        element.SetAttribute(TextLineFormatCollection.b("", 16), spinCount.ToString());
        element.SetAttribute(TextLineFormatCollection.b("", 16), saltData);
        element.SetAttribute(TextLineFormatCollection.b("", 16), hashData);

        // The remaining five values are written only when they differ from their unset marker.
        if (provider != null)
        {
            element.SetAttribute(TextLineFormatCollection.b("", 16), provider);
        }

        if (algorithmIdExtension != -1)
        {
            element.SetAttribute(TextLineFormatCollection.b("", 16), algorithmIdExtension.ToString());
        }

        if (algorithmIdExtensionSource != null)
        {
            element.SetAttribute(TextLineFormatCollection.b("", 16), algorithmIdExtensionSource);
        }

        if (providerTypeExtension != -1)
        {
            element.SetAttribute(TextLineFormatCollection.b("", 16), providerTypeExtension.ToString());
        }

        if (providerTypeExtensionSource != null)
        {
            element.SetAttribute(TextLineFormatCollection.b("", 16), providerTypeExtensionSource);
        }
    }

    /// <summary>
    /// Returns a new array holding prefix followed by suffix; for example, a 20-byte SHA-1 digest
    /// plus a 4-byte counter gives 24 bytes.
    /// </summary>
    private byte[] AppendBytes(byte[] suffix, byte[] prefix)
    {
        byte[] result = new byte[suffix.Length + prefix.Length];
        Buffer.BlockCopy(prefix, 0, result, 0, prefix.Length);
        Buffer.BlockCopy(suffix, 0, result, prefix.Length, suffix.Length);
        return result;
    }
}
