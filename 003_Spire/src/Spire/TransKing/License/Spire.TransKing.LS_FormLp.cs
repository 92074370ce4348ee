namespace Spire.TransKing.License
{
    #region Using branch

    using System;
    using System.Text;
    using System.Windows.Forms;
    using System.Security.Cryptography;
    using System.IO;
    using Microsoft.Win32;
    using Spire.TransKing.Forms;

    #endregion

    #region FormDesignerLicenseProvider

	public class FormDesignerLicenseProvider : System.ComponentModel.LicenseProvider 
	{	 
		private static bool IsAboutShowed =false;		 
		public override System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext context, Type type, object instance, bool allowExceptions) 
		{ 
			string fdpattern = "";
			fdpattern = FormDesignerProtect.GetStringPatternFromRegistry(DesignerCommon.REGISTRY_KEY, DesignerCommon.S_LICENSE_REGPATH);

			if(FormDesignerProtect.IsPatternValid(fdpattern))
			{
				context.SetSavedLicenseKey(type, fdpattern); 
				return new FormDesignerLicense(fdpattern); 
			}
			else
			{
				if(!IsAboutShowed)
				{
					IsAboutShowed = true;			
					AboutDataExport.ShowAbout(true);					
				}										
				return null;
			}
		} 		 
	}

    #endregion

    #region FormDesignerLicense

	internal class FormDesignerLicense : System.ComponentModel.License 
	{			
		private string m_softwareKeyHash = string.Empty;
		public FormDesignerLicense(string ValidKeyHash) 
		{
			m_softwareKeyHash = ValidKeyHash;
		} 

		public override void Dispose() 
		{ 			 
		} 

		public override string LicenseKey  
		{ 
			get { return m_softwareKeyHash; } 
		} 
	} 

    #endregion

    #region FormDesignerProtect

	internal abstract class FormDesignerProtect 
	{								 
		/// <summary>
		/// 从注册表中根据当前选定用户获得fdpattern字符串形式的注册模式码
		/// </summary>
		/// <param name="RegistryKey">RegistryKey</param>
		/// <param name="LicenseRegkey">LicenseRegkey</param>
		/// <returns>registrykey字符串形式</returns>
		/// <remarks></remarks>
		public static string GetStringPatternFromRegistry(RegistryKey RegistryKey, string LicenseRegkey)
		{
			string strKey = "";
			string strValue = "",strValue2 = "";

			try
			{
				RegistryKey RegKey = Registry.CurrentUser.OpenSubKey(LicenseRegkey);
				if((RegKey!=null))
				{					
					strKey = RegKey.GetValue("RegKey").ToString();
					strValue = RegKey.GetValue("RegName").ToString();					
                    strValue2 = encode(strValue + "HRKRTO" + strKey);
				}
				else
				{
                    return string.Empty;
				}
			}
			catch(Exception ex)
			{
                return string.Empty;
			}
			return strValue2;
		}
		/// <summary>
		/// 从本机注册表中获取反序列化后的注册序列码对象
		/// </summary>
		/// <param name="RegName"></param>
		/// <param name="RegKey"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		private static byte[] GetBinaryPatternFromRegInfo(string RegName, string RegKey)
		{
            return null;
		}
		public static bool IsPatternValid(string Pattern) 
		{	
			string str;	 
			string str1,str2;	 
			int i; 	 
			if(Pattern ==null) return false;
			str1 = "";
			str2 = "";
            str = decode(Pattern);
			i = str.IndexOf("HRKRTO");
			if(i>=0)
			{
				try
				{	 
					str1 = str.Substring(0,i);
					str2 = str.Substring(i+"HRKRTO".Length);
					return FormDesignerProtect.Register(str1,str2);
				}
				catch(Exception ex)
				{				
					return false;
				}
			}		 
			return false;
		}
	
        /// <summary>
		/// 检测试用注册信息是否合法并更新注册表
		/// </summary>
		/// <param name="UserName"></param>
		/// <param name="SN"></param>
		/// <remarks></remarks>
		public static bool IsRegistrationValid(string UserName, string SN) 
		{
			RegistryKey RegKey = default(RegistryKey);

			try
			{
				if(FormDesignerProtect.Register(UserName,SN))
				{			
					RegKey = Registry.CurrentUser.CreateSubKey(DesignerCommon.S_LICENSE_REGPATH);
					if((object)RegKey!=null && SN.Length>0 && UserName.Length>0)
					{
						RegKey.SetValue("RegKey",SN);
						RegKey.SetValue("RegName",UserName);
					}				
					return true;
				}
			}
			catch(Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}
			return false;
		}

        public static string GetUserName(string Pattern)
		{
			string str;			
            string str1;
			string strValue;
			int i; 				 
		
            str1 = "";
			i = -1;
			if(Pattern==null) return string.Empty;
			try
			{                
                strValue = decode(Pattern);
                i = strValue.IndexOf("HRKRTO");
				if(strValue.Length>0 && i>=0)
				{					
					str1 = strValue.Substring(0,i);
					str = str1;
				}
				else
				{
                    return string.Empty;
				}
			}
			catch(Exception ex)
			{
                return string.Empty;
			}
			return str;
		}

        #region Public symmetric method      

        internal static bool m_trial = true;
		internal static bool Register(String UserName, String Password) 
		{					
			String strTmp;
            String passPhrase = "PASS_PHRASE_PLACEHOLDER";  // Pass phrase from which the key is derived.
            String saltValue = "#546OUI@$";  // Salt used for password encryption.
			String hashAlgorithm = "SHA1";   // Hash algorithm used for password encryption.
			int passwordIterations = 2;      // Number of iterations used for password encryption.
            String initVector = "a8doSuDitOz1hZe#";  // Initialization vector or IV.
			int keySize = 128;
          			
			if(UserName.Trim().Length>0) 
			{
                try
                {
                    strTmp = Decrypt(Password, passPhrase, saltValue, hashAlgorithm,
							 passwordIterations, initVector, keySize);
                }
                catch (Exception)
                {
                    return false; // a serial that does not decrypt is refused
                }
				
				if(strTmp == UserName)				
				{					
					return true;
				}
				else
				{										
					return false;
				}
			}			
			return false;			
		}
		internal static string getPattern(String UserName, String Password) 
		{
			string passPhrase = "PASS_PHRASE_PLACEHOLDER"; // Pass phrase from which the key is derived.
			string saltValue = "#946OUI@$"; // Salt used for password encryption.
            string hashAlgorithm = "SHA1";   // Hash algorithm used for password encryption.
			int passwordIterations = 2;      // Number of iterations used for password encryption.
            string initVector = "a8doSuDitOz1hZe#";  // Initialization vector or IV.
			int keySize = 128;
			string strTmp;
		  
			if(UserName.Trim().Length<=0)
			{
				return string.Empty;
			}
            strTmp = Decrypt(UserName + "HRKRTO" + Password, passPhrase, saltValue, hashAlgorithm,
							 passwordIterations, initVector, keySize);

            return strTmp;

		}
		
		internal static string Decrypt(string cipherText, string passPhrase,
										   string saltValue,
										   string hashAlgorithm,
										   int passwordIterations,
										   string initVector,
										   int keySize)
		{		
		   // Convert strings defining encryption key characteristics into byte
		   // arrays. Let us assume that strings only contain ASCII codes.
		   // If strings include Unicode characters, use Unicode, UTF7, or UTF8
		   // encoding.
		   byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes(initVector);
		   byte[] saltValueBytes = System.Text.Encoding.ASCII.GetBytes(saltValue);
		 
		   // Convert our ciphertext into a byte array.
		   byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
		 
		   // First, we must create a password, from which the key will be 
		   // derived. This password will be generated from the specified 
		   // passphrase and salt value. The password will be created using
		   // the specified hash algorithm. Password creation can be done in
		   // several iterations.
		   PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm,passwordIterations);
		 
		   // Use the password to generate pseudo-random bytes for the encryption
		   // key. Specify the size of the key in bytes (instead of bits).
		   byte[] keyBytes = password.GetBytes(keySize/8);
		 
		   // Create uninitialized Rijndael encryption object.
		   RijndaelManaged symmetricKey = new RijndaelManaged();
		 
		   // It is reasonable to set encryption mode to Cipher Block Chaining
		   // (CBC). Use default options for other symmetric key parameters.
		   symmetricKey.Mode = CipherMode.CBC;
		 
		   // Generate decryptor from the existing key bytes and initialization vector. 
		   // Key size will be defined based on the number of the key bytes.
		   ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes,initVectorBytes);
		 
		   // Define memory stream which will be used to hold encrypted data.
		   MemoryStream memoryStream = new MemoryStream(cipherTextBytes);
		 
		   // Define cryptographic stream which reads and decrypts the data.
		   CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor,
		                                               CryptoStreamMode.Read);
		 
		   // Since at this point we don't know what the size of decrypted data
		   // will be, allocate the buffer long enough to hold ciphertext;
		   // plaintext is never longer than ciphertext.
		   byte[] plainTextBytes = new byte[cipherTextBytes.Length];
		 
		   // Start decrypting.
		   int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
		 
		   // Close both streams.
		   memoryStream.Close();
		   cryptoStream.Close();
		 
		   // Convert decrypted data into a string. 
		   // Let us assume that the original plaintext string was UTF8-encoded.
		   string plainText = System.Text.Encoding.UTF8.GetString(plainTextBytes,
		                                                           0,
		                                                           decryptedByteCount);
		   // Return decrypted string.   
		   return plainText;
		}


        internal static string encode(string str) //加密
        {
            string result = "";

            for (int i = 0; i < str.Length; i++)
            {
                result = result + (char)(str[i] + 10-2);
            }
            return result;
        }

        internal static string decode(string str) //解密
        {
            string result = "";
            for (int i = 0; i < str.Length; i++)
            {
                result = result + (char)(str[i] - 10+2);
            }
            return result;
        }
        #endregion

    }

    #endregion

    #region DesignerCommon
	
	internal class DesignerCommon 
	{ 		
		internal const string S_PRODUCT_NAME = "Spire.TransKing"; 		
		internal const string S_VERSION = "2.0"; 		

		internal const string S_ABOUT = "(About Spire.TransKing)"; 	
		internal const string S_REG_URL = "http://www.e-norsavex.com/transking/index.htm"; 	
		internal const string S_LICENSE_REGPATH = "Software\\e-norsavex\\Spire.TransKing\\2.0\\";
		internal const string S_RES_LICENSE = "License";
		internal const string S_REG_NAME = "RegName";
		internal const string S_REG_KEY = "RegKey";
		internal static readonly RegistryKey REGISTRY_KEY = Registry.CurrentUser;
	}

    #endregion
}
