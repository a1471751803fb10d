/*
 * Judges each condition type by deserializing it from catalog-style XML and reading IsTrue. An
 * AbstractUpdateConditionBase element names the concrete type through xsi:type. IsTrue builds that
 * element, and the small helpers build the inner elements, so each test varies one field against
 * real state. That state is five.txt of five bytes in the common data folder, an installed
 * product, an environment variable or a registry value. Each test starts from a reset installation
 * that holds five.txt.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Entity.Conditions;
using CaltaTor.MicomTool.Update.Tests.Support;
using Microsoft.Win32;
using Xunit;

namespace CaltaTor.MicomTool.Update.Tests
{
    /// <summary>
    /// Conditions as the catalog gives them (xsi:type), judged on real files, folders, variables and install information.
    /// </summary>
    [Collection(TestInstallation.COLLECTION)]
    public class UpdateConditionTests
    {
        /// <summary>
        /// The conditions reach five.txt through the UpdateManagerCommonApplicationData base path,
        /// so that path is expected to name this folder.
        /// </summary>
        private readonly string folder;

        public UpdateConditionTests()
        {
            TestInstallation.Reset();
            folder = TestInstallation.CommonData;
            File.WriteAllText(Path.Combine(folder, "five.txt"), "12345");
        }

        [Fact]
        public void ArithmeticConditionsCombineTheirComparisons()
        {
            // Listed comparisons combine as alternatives. 5 is not greater than 5 but is equal to
            // it, so GreaterThan EqualTo holds, while GreaterThan LessThan does not.
            Assert.True(IsTrue("FileLengthCondition", Length("GreaterThan EqualTo", 5)));
            Assert.False(IsTrue("FileLengthCondition", Length("GreaterThan LessThan", 5)));
            // A missing file fails even an equality test.
            Assert.False(IsTrue("FileLengthCondition", Length("EqualTo", 5).Replace("five.txt", "none.txt")));

            TestInstallation.WriteProduct("Compiler", "3.2.1");
            // Versions compare part by part, so 3.2.1 is below 3.10, although the strings would
            // sort the other way. A product that is not installed fails the condition.
            Assert.True(IsTrue("InstalledProductVersionCondition", "<ArithmeticComparisons>LessThan</ArithmeticComparisons><TargetProductName>Compiler</TargetProductName><BaselineVersionString>3.10</BaselineVersionString>"));
            Assert.False(IsTrue("InstalledProductVersionCondition", "<ArithmeticComparisons>LessThan</ArithmeticComparisons><TargetProductName>Linker</TargetProductName><BaselineVersionString>3.10</BaselineVersionString>"));
            Assert.True(IsTrue("OperatingSystemVersionCondition", "<ArithmeticComparisons>GreaterThan</ArithmeticComparisons><BaselineVersionString>0.1</BaselineVersionString>"));
            Assert.True(IsTrue("UICultureLCIDCondition", "<ArithmeticComparisons>EqualTo</ArithmeticComparisons><BaselineLCID>" + CultureInfo.CurrentUICulture.LCID + "</BaselineLCID>"));
            // A file without a version never holds, whatever the comparison.
            Assert.False(IsTrue("FileVersionCondition", "<ArithmeticComparisons>LessThan GreaterThan EqualTo</ArithmeticComparisons><BasePath>UpdateManagerCommonApplicationData</BasePath><RelativePath>five.txt</RelativePath><BaselineVersionString>1.0</BaselineVersionString>"));
        }

        [Fact]
        public void StringConditionsCompareAsTheirRuleSays()
        {
            Environment.SetEnvironmentVariable("UPDATE_TEST_VARIABLE", "Alpha-Beta");
            // The variable holds Alpha-Beta, so ignoring case matches it and exact Equals does
            // not.
            Assert.True(IsTrue("EnvironmentVariableConditon", Variable("EqualsIgnoreCase", "alpha-beta")));
            Assert.False(IsTrue("EnvironmentVariableConditon", Variable("Equals", "alpha-beta")));
            Assert.True(IsTrue("EnvironmentVariableConditon", Variable("DoesNotContain", "Gamma")));
            // An unset variable fails even DoesNotContain.
            Assert.False(IsTrue("EnvironmentVariableConditon", Variable("DoesNotContain", "Gamma").Replace("UPDATE_TEST_VARIABLE", "UPDATE_TEST_UNSET")));
            Assert.True(IsTrue("UICultureNameCondition", "<BaseLineString>" + CultureInfo.CurrentUICulture.Name + "</BaseLineString><StringComparison>Equals</StringComparison>"));
        }

        [Fact]
        public void BooleanConditionsHoldWhenTheFactIsAsExpected()
        {
            // Expected says whether the path should exist: true for five.txt and false for
            // none.txt both hold. The folder itself exists, so expecting it not to fails.
            Assert.True(IsTrue("FileExistsOrNotExistsCondition", Located("true", "five.txt")));
            Assert.True(IsTrue("FileExistsOrNotExistsCondition", Located("false", "none.txt")));
            Assert.False(IsTrue("DirectoryExistsOrNotExistsCondition", Located("false", ".")));

            string hash = Hash(Path.Combine(folder, "five.txt"));
            // Expected true holds when the file's hash matches, and expected false with that same
            // hash fails. A missing file fails too, rather than counting as a mismatch.
            Assert.True(IsTrue("FileHashCondition", Located("true", "five.txt") + hash));
            Assert.False(IsTrue("FileHashCondition", Located("false", "five.txt") + hash));
            Assert.False(IsTrue("FileHashCondition", Located("false", "none.txt") + hash));
        }

        [Fact]
        public void ARegistrySpecifiedFileHashReadFromTheCatalogIsCompared()
        {
            const string key = @"Software\UpdateLib.Tests";
            // The registry value holds the folder path, and RegistryPath ends in the value name.
            // The key is deleted in finally so it does not outlive the test.
            using (RegistryKey created = Registry.CurrentUser.CreateSubKey(key))
            {
                created.SetValue("Folder", folder);
            }
            try
            {
                string condition = @"<Expected>true</Expected><RegistryPath>HKEY_CURRENT_USER\" + key + @"\Folder</RegistryPath><RelativePath>five.txt</RelativePath>" + Hash(Path.Combine(folder, "five.txt"));
                Assert.True(IsTrue("RegistrySpecifiedFileHashCondition", condition));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(key);
            }
        }

        [Fact]
        public void OrHoldsWhenOneHoldsAndAndWhenAllHold()
        {
            string yes = "<AbstractUpdateConditionBase xsi:type=\"FileExistsOrNotExistsCondition\">" + Located("true", "five.txt") + "</AbstractUpdateConditionBase>";
            string no = yes.Replace("five.txt", "none.txt");
            // Or needs one condition that holds, and an empty Or fails. And needs all of them, and
            // an empty And holds.
            Assert.True(IsTrue("UpdateOrCondition", "<Conditions>" + no + yes + "</Conditions>"));
            Assert.False(IsTrue("UpdateOrCondition", "<Conditions />"));
            Assert.False(IsTrue("UpdateAndCondition", "<Conditions>" + yes + no + "</Conditions>"));
            Assert.True(IsTrue("UpdateAndCondition", "<Conditions>" + yes + yes + "</Conditions>"));
            Assert.True(IsTrue("UpdateAndCondition", "<Conditions />"));
        }

        private static bool IsTrue(string type, string content)
        {
            // Declares the xsi namespace on the root so that xsi:type can pick the concrete class
            // to deserialize.
            string xml = "<AbstractUpdateConditionBase xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:type=\"" + type + "\">" + content + "</AbstractUpdateConditionBase>";
            return ((AbstractUpdateConditionBase)Serializer.Deserialize(typeof(AbstractUpdateConditionBase), xml)).IsTrue;
        }

        private static string Length(string comparisons, long length)
        {
            return "<ArithmeticComparisons>" + comparisons + "</ArithmeticComparisons><BasePath>UpdateManagerCommonApplicationData</BasePath><RelativePath>five.txt</RelativePath><BaselineLength>" + length + "</BaselineLength>";
        }

        private static string Variable(string comparison, string baseline)
        {
            return "<BaseLineString>" + baseline + "</BaseLineString><StringComparison>" + comparison + "</StringComparison><Name>UPDATE_TEST_VARIABLE</Name><Target>Process</Target>";
        }

        private static string Located(string expected, string relativePath)
        {
            return "<Expected>" + expected + "</Expected><BasePath>UpdateManagerCommonApplicationData</BasePath><RelativePath>" + relativePath + "</RelativePath>";
        }

        private static string Hash(string file)
        {
            // Hashes the file's bytes with SHA-256 and writes each of the 32 bytes as its own
            // unsignedByte element in decimal; a byte 0x1F becomes an element holding 31.
            byte[] hash = SHA256.Create().ComputeHash(File.ReadAllBytes(file));
            return "<SHA256Hash>" + string.Concat(hash.Select(b => "<unsignedByte>" + b + "</unsignedByte>")) + "</SHA256Hash>";
        }
    }
}
