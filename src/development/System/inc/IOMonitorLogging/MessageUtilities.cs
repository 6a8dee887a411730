/*
 * Turns a hex string into readable text, two hex digits per byte.
 */
using System;
using System.Text;

namespace Agilent.TMFramework.InstrumentIO.Tracing
{
	internal class MessageUtilities
	{
		public static string BinHexToString(string binHexValue)
		{
			StringBuilder text = new StringBuilder();

			for(int i=0; i+1<binHexValue.Length; i+=2)
			{
				byte value = Convert.ToByte(binHexValue.Substring(i, 2), 16);

				// Bytes 0x20 to 0x7E stay as characters and others become \xHH, so "410A" gives
				// "A\x0A".
				if((value >= 0x20) && (value < 0x7F))
					text.Append((char)value);
				else
					text.Append("\\x" + value.ToString("X2"));
			}

			return text.ToString();
		}
	}
}
