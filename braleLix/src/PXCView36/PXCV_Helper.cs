using System;

namespace PXCView36
{
	#region PXCV_Helper Class

	/// <summary>
	/// PXCV_Helper 구현에 사용되는 Helper 클래스
	/// </summary>
	class PXCV_Helper
	{
		/// <summary>
		/// Byte array를 String으로 변환
		/// </summary>
		/// <param name="bytes">변환할 byte array</param>
		/// <param name="len">텍스트 길이</param>
		/// <returns>변환된 string</returns>
		public static String BytesToString(Byte[] bytes, int len)
		{
			String str = "";

			for (int i = 0; i < len; i++)
			{
				if (bytes[i] == 0)
					break;
				str += (char)bytes[i];
			}

			return str;
		}

		/// <summary>
		/// String을 Byte array로 변환
		/// </summary>
		/// <param name="text">변환할 text</param>
		/// <returns>변환된 byte array</returns>
		public static Byte[] StringToBytes(String text)
		{
			Byte[] bytes = new Byte[text.Length];

			for (int i = 0; i < text.Length; i++)
			{
				bytes[i] = (Byte)text[i];
			}

			return bytes;
		}

		#region RECT Class

		/// <summary>
		/// Windows의 RECT 정의
		/// </summary>
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		#endregion
	}

	#endregion
}
