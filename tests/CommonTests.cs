/*
 * Tests for helpers in TormeTix.Common: decimal-to-hex conversion with zero padding, writing a
 * grouping title into the current user's shell MuiCache registry key, and the environment reports,
 * which put one label and value on each line.
 */
using System;
using Microsoft.Win32;
using TormeTix.Common;
using Xunit;

namespace braleLix.Tests
{
    public class CommonTests
    {
        [Fact]
        public void HexConversionPadsToWholeWords()
        {
            // 255 converts to FF, and padding widens it to four digits, one whole 16-bit word.
            Assert.Equal("00FF", TormeTixCommonMethods.FormatToZeroPadding(TormeTixCommonMethods.ConvertDecimalToHex("255")));
            Assert.Equal("12345", TormeTixCommonMethods.ConvertDecimalToHex("12345x").Substring(0, 5));
        }

        [Fact]
        public void TheGroupingTitleIsWrittenToTheShellsCache()
        {
            const string cache = @"SOFTWARE\Classes\Local Settings\Software\Microsoft\Windows\Shell\MuiCache";
            // The key is created first so that the method has somewhere to write. The finally
            // block deletes the whole tree so that no registry state carries over into later runs.
            Registry.CurrentUser.CreateSubKey(cache).Close();
            try
            {
                // The value's name is the executable path and its data is the title.
                TormeTixCommonMethods.SetGroupingTitle("Daily prints", "/opt/garteZa.exe");
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(cache))
                    Assert.Equal("Daily prints", key.GetValue("/opt/garteZa.exe"));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(cache);
            }
        }

        [Fact]
        public void EnvironmentDataIsOneAlignedLineAnItem()
        {
            // Each line is a label padded to 30 characters, followed by its value.
            Assert.Contains("User Name".PadRight(30) + Environment.UserName, SystemEnvironment.OnetimeSystemEnvironmentData);
            Assert.Contains("CLR Version".PadRight(30) + Environment.Version, SystemEnvironment.ApplicationEnvironmentData);
        }
    }
}
