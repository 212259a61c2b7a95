/*
 * Shared helpers for reading and writing text files, finding a language-code pair among
 * tab-separated lines, rewriting or removing markup tags with regular expressions, and building a
 * request signature. buidSign joins an app key, the MD5 hex of the source text, a salt from
 * createSalt, a timestamp from generateTimestamp and the secret, then hashes the whole string with
 * SHA-256. The static fields are set once when the type is first used, and the instance methods
 * keep no state, so one Common object can serve many calls.
 */
using Sdl.Core.PluginFramework;
using Sdl.LanguagePlatform.TranslationMemory;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace CyvaRex
{
    public class Common
    {
        private static System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
        /// <summary>
        /// Reads the version resource of the file this assembly was loaded from, so productversion
        /// is fixed for the life of the process.
        /// </summary>
        private static System.Diagnostics.FileVersionInfo fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(executingAssembly.Location);
        public static readonly string productversion = fileVersionInfo.ProductVersion;

        public static readonly Dictionary<string, string> MTLanguageMap = new Dictionary<string, string>
        {
            { "uk", "cn" },
            { "ru", "ko" }
        };

        public static readonly Dictionary<string, int> Industry_Dict = new Dictionary<string, int>
        {
            {"TECHNOLOGY - SOFTWARE AND HARDWARE", 0},
            {"INTERNET AND E-COMMERCE", 1},
            {"LEGAL - ALL INCLUDED", 2},
            {"ECONOMY - TRADE, BUSINESS, FINANCE AND BANKING", 3},
            {"CONSTRUCTION AND PUBLIC WORKS", 4},
            {"MEDICAL AND PHARMACEUTICAL", 5},
            {"COSMETICS AND PERSONAL CARE", 6},
            {"TELECOMMUNICATION AND AUDIO-VISUAL - ALL INCLUDED", 7},
            {"EDUCATION AND SOCIAL", 8},
            {"ENERGY AND NATURAL RESOURCES", 9},
            {"MANAGEMENT, HUMAN RESOURCES AND ADMINISTRATION", 10},
            {"ART, CULTURE AND CREATION", 11},
            {"AUTOMOBILE SPARE PARTS", 12},
            {"HOME APPLIANCES, FURNITURE, DECORATION AND APPLICATION", 13},
            {"FOOD PROCESSING, AGRO-FOOD AND AGRICULTURE", 14},
            {"GENERAL", 15},
            {"VETERINARY, ANIMAL, PLANT, FLOWER AND FORESTRY", 16},
            {"HOTEL, TOURISM, FITNESS AND CULTURAL RECREATION", 17},
            {"MANUFACTURING INDUSTRY - CHEMICAL INDUSTRY AND ENERGY RESOURCES", 18},
            {"OTHERS - CLOTHING, GARMENT AND HOMETEXTILE", 19}
        };

        public Common()
        {
        }

        public string getFileContent(string file)
        {
            // FileMode.Open throws if the file does not exist; the whole file comes back as one
            // string.
            FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(fs);
            string content = sr.ReadToEnd();
            sr.Close();
            fs.Close();
            return content;
        }

        public void createFile(string file, string content)
        {
            // This StreamWriter constructor creates the file or overwrites an existing one.
            StreamWriter sw = new StreamWriter(file);
            sw.Write(content);
            sw.Close();
        }

        public static List<string> getEachLineFromFile(string file)
        {
            List<string> rt = new List<string>();

            FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(fs);
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                // Lines holding only whitespace are dropped, but kept lines are added untrimmed.
                if (line.Trim() != "")
                {
                    rt.Add(line);
                }
            }
            sr.Close();
            fs.Close();

            return rt;
        }

        /// <summary>
        /// Each entry is expected as source, target, source code, target code, separated by tabs.
        /// The first entry whose first two columns equal the inputs wins, so "en-US\tde-DE\ten\tde"
        /// with en-US and de-DE returns ["en","de"]. If nothing matches, or either code is blank,
        /// the list is empty.
        /// </summary>
        public static List<string> getCyvaRexLanguageCode(List<string> supportedlanguagelist, string inputsourcelang, string inputtargetlang)
        {
            List<string> rt = new List<string>();

            string sourcecode = "";
            string targetcode = "";

            char[] splitchar = { '\t' };

            if (supportedlanguagelist.Count > 0)
            {
                for (int i = 0; i < supportedlanguagelist.Count; i = i + 1)
                {
                    string[] languageset = supportedlanguagelist[i].Split(splitchar);
                    // Entries with fewer than four columns are skipped.
                    if (languageset.Length >= 4)
                    {
                        if ((inputsourcelang == languageset[0].Trim()) && (inputtargetlang == languageset[1].Trim()))
                        {
                            sourcecode = languageset[2].Trim();
                            targetcode = languageset[3].Trim();
                            break;
                        }
                    }
                }
            }

            if ((sourcecode != "") && (targetcode != ""))
            {
                rt.Add(sourcecode);
                rt.Add(targetcode);
            }

            return rt;
        }
        public string StripTags(string source)
        {
            // The lazy match removes everything from each "<" to the nearest ">", including across
            // newlines, so "a<b>c</b>" becomes "ac".
            return Regex.Replace(source, @"<(.|\n)*?>", string.Empty);
        }

        public static string ModifyTag(string textLine)
        {
            // Because [\s\S]+ is greedy, one match runs to the last "/>" on the line.
            return new Regex(@"<e([0-9]+)([\s\S]+)\/>").Replace(textLine, new MatchEvaluator(ReplaceNumbertoeSymbol));
        }

        private static string ReplaceNumbertoeSymbol(Match m)
        {
            // Drops the "<" and "/>" and puts the digits before an "e", so "<e5 x/>" becomes "5 e
            // x".
            return m.Groups[1].Value + " e" + m.Groups[2].Value;
        }

        public static string createSalt(int length)
        {
            byte[] randomBytes = new byte[4];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                // Each output character draws four fresh random bytes, reads them as a uint and
                // takes it modulo 62 to pick from the alphabet. ToArray runs the lazy sequence
                // while the generator is still undisposed.
                return new string(Enumerable.Repeat("abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", length).Select(s =>
                {
                    random.GetBytes(randomBytes);
                    return s[(int)(BitConverter.ToUInt32(randomBytes, 0) % (uint)s.Length)];
                }).ToArray());
            }
        }

        public static string generateTimestamp()
        {
            // Milliseconds since the Unix epoch, rounded to a whole number before formatting.
            double totalmilliseconds = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds;
            return Math.Round(totalmilliseconds, 0).ToString();
        }

        public string MD5(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            byte[] hashBytes = new MD5CryptoServiceProvider().ComputeHash(bytes);
            StringBuilder hashstring = new StringBuilder();

            foreach (byte hashByte in hashBytes)
            {
                // Two lowercase hex digits per byte give a 32-character string.
                hashstring.Append(hashByte.ToString("x2"));
            }
            return hashstring.ToString();
        }

        public string computeSha256Hash(string rawData)
        {
            using (SHA256 sha256Hash = SHA256.Create())
            {
                // Compute the hash of the given string
                byte[] bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(rawData));
                // Convert the byte array to string format
                StringBuilder hashstring = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    // SHA-256 gives 32 bytes, so the result is 64 lowercase hex characters.
                    hashstring.Append(bytes[i].ToString("x2"));
                }
                return hashstring.ToString();
            }
        }

        public string getDictStringValue(Dictionary<string, string> dict, string key)
        {
            // A missing key yields an empty string instead of throwing.
            string rt = "";
            if (dict.ContainsKey(key))
            {
                rt = dict[key];
            }
            return rt;
        }

        public int getDictIntValue(Dictionary<string, int> dict, string key)
        {
            // A missing key yields 0 instead of throwing.
            int rt = 0;
            if (dict.ContainsKey(key))
            {
                rt = dict[key];
            }
            return rt;
        }

        public string buidSign(string appkey, string appsecret, string source, string salt, string timestamp)
        {
            return computeSha256Hash(appkey + MD5(source) + salt + timestamp + appsecret);
        }
        public static int getDictIndex(Dictionary<string, int> dict, string key)
        {
            // Returns the key's position in the dictionary's key enumeration, or -1 if absent.
            int index = Array.IndexOf(dict.Keys.ToArray(), key);
            return index;
        }
    }
}
