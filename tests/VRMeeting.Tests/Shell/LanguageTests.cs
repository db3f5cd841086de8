/*
 * Checks that every STRING_ key quoted in the program's source has a text in each of the three
 * shipped languages. The source is found from this test file's own compile-time path: three
 * folders up, then every .cs file under VRMeeting. Each language is switched to in turn, and any
 * key whose text comes back null is reported.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using SmartLocalization;
using Xunit;

namespace VRMeeting.Tests.Shell
{
    public class LanguageTests
    {
        [Fact]
        public void EachLanguageFileHoldsEveryTextKeyTheProgramNames()
        {
            string root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(ThisFile()), "../../.."));
            var named = new HashSet<string>();
            foreach (string folder in new[] { "VRMeeting" })
            {
                foreach (string file in Directory.GetFiles(Path.Combine(root, folder), "*.cs", SearchOption.AllDirectories))
                {
                    // Only quoted literals made of STRING_ followed by word characters count, so a
                    // key built up at run time is not collected.
                    foreach (Match key in Regex.Matches(File.ReadAllText(file), "\"(STRING_\\w+)\""))
                    {
                        named.Add(key.Groups[1].Value);
                    }
                }
            }
            foreach (string language in new[] { "en-US", "zh-TW", "zh-CN" })
            {
                LanguageManager.Instance.ChangeLanguage(language);
                Assert.Empty(named.Where(key => LanguageManager.Instance.GetTextValue(key) == null));
            }
        }

        /// <summary>
        /// CallerFilePath fills in the path of this source file when it is compiled, so the scan
        /// needs the sources on disk at that path.
        /// </summary>
        private static string ThisFile([CallerFilePath] string path = "")
        {
            return path;
        }
    }
}
