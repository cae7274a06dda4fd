/*
 * Holds shared string constants and a few stateless static helpers: conversion of decimal text to
 * hex, left zero padding of hex text to a multiple of four characters, and writing a display title
 * into a per-user shell cache key in the registry. The helpers can be called in any order, and the
 * padding helper can take the converter's output, e.g. "255" becomes "FF" and then "00FF".
 * WhiteChar and WhiteSpace are the padding and separator characters used when SystemEnvironment
 * builds its report lines.
 */
using System;
using System.Windows.Forms;
using System.IO.Compression;
using System.Security.Principal;
using System.Xml.Serialization;
using Microsoft.Win32; //for registry command.
using System.Security;
using System.Security.Permissions;

namespace TormeTix.Common
{
    /// <summary>
    /// Utility methods to be used across IBApp.
    /// </summary>
    public sealed class TormeTixCommonMethods
    {
        public const string InstallCartridge = "Install Cartridge";
        public const string MemoryError = "Memory Error";
        public const string WrongPosition = "Wrong Position";
        public const string NotGenuine = "Not Genuine";
        public const string UnableToAuthenticate = "Unable to Authenticate";
        public const string Unknown = "Unknown";
        public const string Used = "Used";
        public const string Incompatible = "Incompatible";
        public const string Unsupported = "Unsupported";
        public const string NotVerified = "Not Verified";
        public const string PrinterError = "PrinterError";
        public const string NetworkError = "NetworkError";
        public const string NoError = "NoError";
        public const char WhiteChar = ' ';
        public const string WhiteSpace = " ";

        /// <summary>
        /// Convert to hex value.
        /// </summary>
        /// <param name="decimalValue">Decimal value as string</param>
        /// <returns>Returns the hex formatted value</returns>
        public static string ConvertDecimalToHex(string decimalValue)
        {
            // The same provider is used both to parse the input and to format the result.
            IFormatProvider format = new FormatProvider();
            string hexValue = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(decimalValue))
                {
                    // Parses the text as an unsigned 32-bit value and prints it as uppercase hex
                    // with no padding, e.g. "4096" gives "1000"; negative, non-numeric or larger
                    // than 4294967295 input throws and is caught below.
                    hexValue = Convert.ToUInt32(decimalValue, format).ToString("X", format);
                }
            }
            catch
            {
                // On any parse failure the input comes back unchanged, so the result may not be
                // hex; null or empty input returns an empty string.
                hexValue = decimalValue;
            }
            return hexValue;
        }

		/// <summary>
		///  For formating value to the zero padding
		/// </summary>
		/// <param name="strHexValue"></param>
		/// <returns></returns>
		public static string FormatToZeroPadding(string strHexValue)
		{
			int stringLength = 0;
			string strZeroPaddString = string.Empty;
			try
			{
				// Null or empty input returns an empty string.
				if (!string.IsNullOrEmpty(strHexValue))
				{
					stringLength = strHexValue.Length;
					if (stringLength != 0)
					{
						// Pads up to the next multiple of four, e.g. "ABCDE" has length 5 and
						// remainder 1, so 3 zeros are added to give "000ABCDE"; length 8 is
						// returned as is.
						int remainder = stringLength % 4;

						if (remainder != 0)
						{
							int paddedLength = (4 - remainder) + stringLength;
							strZeroPaddString = strHexValue.PadLeft(paddedLength, '0');
						}
						else
						{
							strZeroPaddString = strHexValue;
						}
					}
				}

			}
			catch (Exception ex)
			{

				throw ex;
			}
			return strZeroPaddString;
		}

        /// <summary>
        /// Update the title of Grouped Taskbar application in the registry.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="applicationPath"></param>
        public static void SetGroupingTitle(string title, string applicationPath)
        {
            try
            {
                // Opens the first cache key for writing and falls back to the second location only
                // when the first is absent; when neither exists nothing is written and no error is
                // raised.
                RegistryKey myKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\ShellNoRoam\MUICache", true);
                if (myKey == null)
                {
                    myKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Classes\Local Settings\Software\Microsoft\Windows\Shell\MuiCache", true);
                }
                if (myKey != null)
                {
                    // The value name is the application path and its data is the title.
                    myKey.SetValue(applicationPath, title);
                        myKey.Close();
                }
            }
            catch
            {
                // Registry failures, such as denied write access, reach the caller.
                throw;
            }
        }


    }
}
