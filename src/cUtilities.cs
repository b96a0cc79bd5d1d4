using System;
using System.Globalization;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace ValsaTro
{
    /// <summary>
    /// Settings file, XML element helpers, safe number parsing, credential encryption and the log
    /// file. The settings file and the log live in a ValsaTro folder under the user's application
    /// data folder.
    /// </summary>
    public static class cUtilities
    {
        private const string SettingsFileName = "settings.xml";
        private const string LogFileName = "ValsaTro.log";

        // Key material for the remembered credentials; the salt is stored with nothing else.
        private static readonly byte[] CredentialSalt = Encoding.ASCII.GetBytes("ValsaTro.Credentials");

        private static string Settings_Folder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ValsaTro");
        }

        /// <summary>
        /// "" means the default settings file.
        /// </summary>
        private static string Settings_Path(string path)
        {
            return (path == "") ? Path.Combine(Settings_Folder(), SettingsFileName) : path;
        }

        /// <summary>
        /// Reads the settings file into cConfiguration; with no file yet the defaults stand.
        /// </summary>
        public static void Load(string path)
        {
            string file = Settings_Path(path);
            if (File.Exists(file))
            {
                cConfiguration.FromXML(File.ReadAllText(file));
            }
            else
            {
                cConfiguration.Clear();
            }
        }

        public static void Save(string path)
        {
            string file = Settings_Path(path);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllText(file, cConfiguration.ToXML());
        }

        /// <summary>
        /// Builds one element, indented by indent levels, with the closing tag indented by
        /// closing_indent levels. A value that starts on its own line holds child elements and is
        /// written as it is; any other value is text and is escaped.
        /// </summary>
        public static string xml(string name, string value, int indent, int closing_indent)
        {
            string body = value ?? "";
            if (!body.StartsWith("\r\n"))
            {
                body = SecurityElement.Escape(body);
            }
            return new string(' ', indent * 2) + "<" + name + ">" + body + new string(' ', closing_indent * 2) + "</" + name + ">";
        }

        /// <summary>
        /// The unescaped text of the first element named tag, or default_value when it is absent.
        /// </summary>
        public static string XMLExtract(string xml, string tag, string default_value)
        {
            string open = "<" + tag + ">";
            int start = xml.IndexOf(open, StringComparison.Ordinal);
            if (start < 0) return default_value;
            start += open.Length;
            int end = xml.IndexOf("</" + tag + ">", start, StringComparison.Ordinal);
            if (end < 0) return default_value;
            return System.Net.WebUtility.HtmlDecode(xml.Substring(start, end - start));
        }

        public static int safe_str_to_int(string s, int default_value)
        {
            int result;
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : default_value;
        }

        public static double safe_str_to_double(string s, double default_value)
        {
            double result;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : default_value;
        }

        private static Aes Credential_Cipher()
        {
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(Environment.UserName, CredentialSalt, 1000))
            {
                aes.Key = key.GetBytes(32);
            }
            return aes;
        }

        /// <summary>
        /// AES under a key derived from the user name; the random IV is stored in front of the
        /// cipher text and the whole is written as base 64.
        /// </summary>
        public static string Encrypt(string s)
        {
            using (Aes aes = Credential_Cipher())
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(s ?? "");
                byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                byte[] stored = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(stored, 0);
                cipher.CopyTo(stored, aes.IV.Length);
                return Convert.ToBase64String(stored);
            }
        }

        /// <summary>
        /// "" for an empty value or one that cannot be read back.
        /// </summary>
        public static string Decrypt(string s)
        {
            if (string.IsNullOrEmpty(s)) return "";
            try
            {
                byte[] stored = Convert.FromBase64String(s);
                using (Aes aes = Credential_Cipher())
                {
                    byte[] iv = new byte[aes.BlockSize / 8];
                    Array.Copy(stored, iv, iv.Length);
                    aes.IV = iv;
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    {
                        return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(stored, iv.Length, stored.Length - iv.Length));
                    }
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Appends a dated line to the log file beside the settings file.
        /// </summary>
        public static void Log(string message)
        {
            Directory.CreateDirectory(Settings_Folder());
            File.AppendAllText(Path.Combine(Settings_Folder(), LogFileName),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
        }
    }
}
