/*
 * Provides the licensing crypto: RSA key-pair generation to XML files, RSA encryption from key
 * files or key strings, DES under one class-level key, MD5 digests, and registration-code
 * checking. CheckRegister chains the others: the code is hex DES ciphertext that DecryptByDES
 * turns into JSON for a Secretkey, whose MachineCode and EffectiveDate are then decrypted by
 * DecryptByRSA with the embedded private key. The string-keyed RSA pair uses a chunked format that
 * the XML-file pair does not read, so ciphertext must go back through the counterpart of the
 * method that made it. Failures come back as Result.Success false with a message instead of
 * exceptions.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using Newtonsoft.Json;
using System.Security.Principal;
using System.Management;
using HslCommunication;
namespace QuaviRix
{
    public class SecretkeyLib
    {
        /// <summary>
        /// 获取公钥和私钥并OUT
        /// </summary>
        /// <param name="path"></param>
        public void GetKey(string path)
        {
            string publicKey = string.Empty;//公钥
            string privateKey = string.Empty;//私钥
            // The parameterless constructor generates a fresh random key pair, so each call writes
            // a new pair and text encrypted under an earlier public key cannot be decrypted with
            // the new private key.
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            publicKey = rsa.ToXmlString(false);
            privateKey = rsa.ToXmlString(true);
            //输出公私密钥           
            using (StreamWriter fs1 = new StreamWriter(path + "PublicKey.xml"))
            {
                fs1.Write(rsa.ToXmlString(false));
            }
            using (StreamWriter fs2 = new StreamWriter(path + "PrivateKey.xml"))
            {
                // ToXmlString(true) adds the private parameters that DecryptByRSAXML needs; the
                // public file alone can only encrypt.
                fs2.Write(rsa.ToXmlString(true));
            }
        }

        /// <summary>
        /// 使用RSA XML公钥加密明文字符串
        /// </summary>
        /// <param name="path">XML文件所在文件路径</param>
        /// <param name="plaintext">等待加密的字符串</param>
        /// <returns></returns>
        public static Result EncryptByRSAXML(string path, string plaintext)
        {
            Result result = new Result();
            try
            {
                // A missing PublicKey.xml throws FileNotFoundException, which the catch turns into
                // Success false with the exception text.
                RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
                //从公钥BakUp文档中加载公钥
                using (StreamReader fs = new StreamReader(path + "PublicKey.xml"))
                {
                    RSA.FromXmlString(fs.ReadToEnd());
                }
                UnicodeEncoding ByteConverter = new UnicodeEncoding();
                // UTF-16 takes two bytes per character and everything goes through one Encrypt
                // call, so with a 1024-bit key and PKCS#1 v1.5 padding (false) at most 117 bytes,
                // i.e. 58 characters, fit; longer text throws and returns Success false.
                byte[] DataToEncrypt = ByteConverter.GetBytes(plaintext);
                byte[] Encryptdata = RSA.Encrypt(DataToEncrypt, false);
                result.Success = true;
                result.msg = "成功";
                result.data = Convert.ToBase64String(Encryptdata);
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.msg = ex.Message;
            }
            return result;

        }

        /// <summary>
        /// 使用RSA XML私钥解密
        /// </summary>
        /// <param name="path">XML文件所在文件路径</param>
        /// <param name="ciphertext">等待解密的字符串</param>
        /// <returns></returns>
        public static Result DecryptByRSAXML(string path, string ciphertext)
        {
            Result result = new Result();
            try
            {
                UnicodeEncoding ByteConverter = new UnicodeEncoding();
                RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
                //从私钥BakUp文档中加载私钥 
                using (StreamReader fs = new StreamReader(path + "PrivateKey.xml"))
                {
                    RSA.FromXmlString(fs.ReadToEnd());
                }
                // Only one Base64 block is decrypted, so output from EncryptByRSA is accepted here
                // only when it held a single block.
                byte[] Decryptdata = Convert.FromBase64String(ciphertext);
                byte[] data = RSA.Decrypt(Decryptdata, false);
                // Decoding must be UTF-16 like the encrypt side; another encoding would return
                // garbled text without error.
                string strData = ByteConverter.GetString(data);
                result.Success = true;
                result.msg = "成功";
                result.data = strData;
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.msg = ex.Message;
            }
            return result;


        }

        /// <summary>
        /// 使用公钥字符串加密
        /// </summary>
        /// <param name="plaintext"></param>
        /// <param name="publicKey"></param>
        /// <returns></returns>
        public static Result EncryptByRSA(string plaintext, string publicKey)
        {
            Result result = new Result();
            try
            {
                RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();

                // A private-key XML string also works here, since it carries the public
                // parameters.
                RSA.FromXmlString(publicKey);

                UnicodeEncoding ByteConverter = new UnicodeEncoding();
                byte[] DataToEncrypt = ByteConverter.GetBytes(plaintext);

                // Block count is the byte length over 117, rounded up: 100 characters give 200
                // bytes and blocks of 117 and 83 bytes; empty text gives zero blocks, an empty
                // data string and Success true.
                double length = Math.Ceiling(DataToEncrypt.Length / (double)117);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < (int)length; i++)
                {
                    var bytes = RSA.Encrypt(DataToEncrypt.Skip(i * 117).Take(117).ToArray(), false);
                    var item = Convert.ToBase64String(bytes);
                    // Blocks are joined with no separator; with a 1024-bit key each encrypted
                    // block is 128 bytes, whose Base64 is always 172 characters, the fixed width
                    // DecryptByRSA slices on.
                    sb.Append(item);

                }
                result.Success = true;
                result.msg = "成功";
                result.data = sb.ToString();
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.msg = ex.Message;
            }
            return result;

        }

        /// <summary>
        /// 使用私钥解密
        /// </summary>
        /// <param name="ciphertext">等待解密的字符串</param>
        /// <param name="privateKey">私钥</param>
        /// <returns></returns>
        public static Result DecryptByRSA(string ciphertext, string privateKey)
        {
            Result result = new Result();
            try
            {

                RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
                RSA.FromXmlString(privateKey);
                byte[] Decryptdata;
                byte[] data;
                // 按块解密后整体解码：117字节的块会拆开一个双字节字符
                MemoryStream ms = new MemoryStream();
                // Integer division skips any trailing characters past a multiple of 172, and input
                // shorter than 172 yields an empty string with Success true; a null ciphertext
                // throws and is reported as Success false.
                int length = ciphertext.Length / 172;
                for (int i = 0; i < length; i++)
                {
                    Decryptdata = Convert.FromBase64String(ciphertext.Substring(i * 172, 172));
                    data = RSA.Decrypt(Decryptdata, false);
                    // With 200 plain bytes, the character in bytes 116 and 117 spans the first and
                    // second block, so bytes are only gathered here.
                    ms.Write(data, 0, data.Length);
                }
                result.Success = true;
                result.msg = "成功";
                result.data = new UnicodeEncoding().GetString(ms.ToArray());
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.msg = ex.Message;
            }
            return result;

        }

        /// <summary>
        /// DES加密
        /// </summary>
        /// <param name="pToEncrypt"></param>
        /// <returns></returns>
        public static Result EncryptByDES(string pToEncrypt)
        {
            Result result = new Result();
            try
            {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                //把字符串放到byte数组中
                byte[] inputByteArray = Encoding.Default.GetBytes(pToEncrypt);
                // sKey supplies both key and IV; DES needs exactly 8 bytes, otherwise assigning
                // Key throws and the call returns Success false.
                des.Key = ASCIIEncoding.ASCII.GetBytes(sKey);
                des.IV = ASCIIEncoding.ASCII.GetBytes(sKey);
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock writes the last padded block (default CBC, PKCS7), without which
                // ms lacks it; 5 input bytes give 8 output bytes, exactly 8 give 16, shown as 16
                // or 32 hex digits.
                cs.FlushFinalBlock();
                StringBuilder ret = new StringBuilder();
                foreach (byte b in ms.ToArray())
                {
                    ret.AppendFormat("{0:X2}", b);
                }
                result.Success = true;
                result.msg = "成功";
                result.data = ret.ToString();
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.msg = ex.Message;
            }
            return result;

        }

        /// <summary>
        /// DES解密
        /// </summary>
        /// <param name="pToDecrypt"></param>
        /// <returns></returns>
        public static Result DecryptByDES(string pToDecrypt)
        {
            Result result = new Result();
            try
            {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] inputByteArray = new byte[pToDecrypt.Length / 2];
                // Two hex characters make one byte; an odd-length input drops its last character,
                // and a non-hex pair throws FormatException, caught as Success false.
                for (int x = 0; x < pToDecrypt.Length / 2; x++)
                {
                    int i = (Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16));
                    inputByteArray[x] = (byte)i;
                }
                des.Key = ASCIIEncoding.ASCII.GetBytes(sKey);
                des.IV = ASCIIEncoding.ASCII.GetBytes(sKey);
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock checks and strips the padding, so a wrong key or altered
                // ciphertext usually fails here with a CryptographicException.
                cs.FlushFinalBlock();
                string str = Encoding.Default.GetString(ms.ToArray());
                result.Success = true;
                result.msg = "成功";
                result.data = str;
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.msg = ex.Message;
            }
            return result;

        }

        /// <summary>
        /// 16位MD5加密
        /// </summary>
        /// <param name="password">密码</param>
        /// <returns>返回16位大写的加密字符串</returns>
        public static string Encrypt16ByMD5(string password)
        {
            MD5CryptoServiceProvider md5ByCsp = new MD5CryptoServiceProvider();
            //加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
            string cl2 = BitConverter.ToString(md5ByCsp.ComputeHash(Encoding.Default.GetBytes(password)), 4, 8);
            cl2 = cl2.Replace("-", "");//可以不加
            return cl2;
        }

        /// <summary>
        /// 32位MD5加密
        /// </summary>
        /// <param name="password">密码</param>
        /// <returns>返回大写的加密字符串</returns>
        public static string Encrypt32ByMD5(string password)
        {
            string cl1 = password;
            string pwd = "";
            MD5 md5 = MD5.Create();//实例化一个md5对像
                                   // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
            byte[] s = md5.ComputeHash(Encoding.UTF8.GetBytes(cl1));
            // Each of the 16 hash bytes becomes two uppercase hex digits, so the result is always
            // 32 characters.
            for (int i = 0; i < s.Length; i++)
            {
                // 加密后是一个字节类型的数组，将每一个元素拼接出来是我们需要的密码
                pwd = pwd + s[i].ToString("X2");

            }
            return pwd;
        }

        /// <summary>
        /// 64位MD5加密
        /// </summary>
        /// <param name="password">密码</param>
        /// <returns>返回Base64编码的加密字符串</returns>
        public static string Encrypt64ByMD5(string password)
        {
            string cl1 = password;
            MD5 md5 = MD5.Create();//实例化一个md5对像
                                   // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
            byte[] s = md5.ComputeHash(Encoding.UTF8.GetBytes(cl1));
            // Base64 of the 16-byte hash is always 24 characters ending in "==".
            return Convert.ToBase64String(s);
        }

        /// <summary>
        /// 检测授权码
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static Result CheckRegister(string code)
        {
            Result result = new Result();
            try
            {
                if (string.IsNullOrEmpty(code))
                {

                    result.Success = false;
                    result.msg = "系统监未测到授权信息！";
                    return result;
                }
                // Any DES failure, wrong key or bad hex alike, is reported as an invalid code and
                // the underlying message is dropped.
                Result re = DecryptByDES(code);
                if (!re.Success)
                {

                    result.Success = false;
                    result.msg = "系统无效的授权码！";
                    return result;
                }
                // Malformed JSON throws into the outer catch; the JSON literal null yields null
                // and the not-found message.
                var secretkes = JsonConvert.DeserializeObject<Secretkey>(re.data.ToString());
                if (secretkes == null)
                {

                    result.Success = false;
                    result.msg = "授权信息找不到！";
                    return result;
                }
                // An empty MachineCode skips the machine check, so such a code passes on any
                // machine; otherwise the decrypted text must equal
                // BaseCommLib.GetTheSerialNumber() exactly.
                if (!string.IsNullOrEmpty(secretkes.MachineCode))
                {//机器码检测
                    var code1 = DecryptByRSA(secretkes.MachineCode, thisprivateKey);
                    if (!code1.Success)
                    {

                        result.Success = false;
                        result.msg = "系统无效的授权码！";
                        return result;
                    }
                    var SYSMACHcode = code1.data.ToString();
                    if (BaseCommLib.GetTheSerialNumber() != SYSMACHcode)
                    {

                        result.Success = false;
                        result.msg = "系统机器码不匹配！";
                        return result;
                    }
                }
                //日期检测

                var code2 = DecryptByRSA(secretkes.EffectiveDate, thisprivateKey);

                // EffectiveDate is always required: null makes DecryptByRSA fail, and an empty
                // string decrypts to empty text that TryParse then rejects.
                if (!code2.Success)
                {

                    result.Success = false;
                    result.msg = "系统无效的授权码！";
                    return result;
                }
                DateTime dates;
                if (!DateTime.TryParse(code2.data.ToString(), out dates))
                {

                    result.Success = false;
                    result.msg = "授权日期获取错误！";
                    return result;
                }
                // The 1900-01-01 value marks a permanent licence and skips expiry; any other date
                // without a time parses as midnight, so the licence lapses when that day begins.
                if (dates != DateTime.Parse("1900-01-01"))
                {
                    TimeSpan TS = dates - DateTime.Now;
                    if (TS.TotalMinutes < 0)
                    {
                        result.Success = false;
                        result.msg = "系统授权已过期！";
                        return result;
                    }
                    result.Success = true;
                    // TS.Days truncates, so 18 hours remaining passes but reports 0 days.
                    result.msg = $"系统验证通过：距离到期还有{TS.Days}天！";
                    result.data = secretkes.ToJsonString(Newtonsoft.Json.Formatting.Indented);
                    return result;
                }
              
                result.Success = true;
                result.data = secretkes.ToJsonString(Newtonsoft.Json.Formatting.Indented);
                result.msg = $"系统验证通过：永久授权！";
                return result;

             


            }
            catch (Exception ex)
            {

                result.Success = false;
                // Only exceptions the helpers do not catch themselves, such as malformed JSON,
                // reach here.
                result.msg = "授权检测失败:" + ex.Message;
                return result;


            }
        }

        /// <summary>
        /// RSA private key used only by CheckRegister; codes must carry MachineCode and
        /// EffectiveDate encrypted by EncryptByRSA under the matching public key.
        /// </summary>
        private static string thisprivateKey = "<RSAKeyValue>YOUR_RSA_PRIVATE_KEY_XML</RSAKeyValue>";
        /// <summary>
        /// Shared DES key and IV for EncryptByDES and DecryptByDES; changing it makes every code
        /// already issued fail to decrypt.
        /// </summary>
        private static string sKey = "CHANGEME";
    }
}
