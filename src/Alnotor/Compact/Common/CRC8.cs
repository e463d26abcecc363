using System.Text;

namespace Alnotor.Compact.Common
{
	/// <summary>
	/// CRC-8 (полином 0x07) от байтов строки в UTF-8
	/// </summary>
	public static class CRC8
	{
		public static byte GetCRC(string value)
		{
			byte crc = 0;
			foreach (byte b in Encoding.UTF8.GetBytes(value ?? ""))
			{
				crc ^= b;
				for (int i = 0; i < 8; i++)
					crc = (byte)((crc & 0x80) != 0 ? (crc << 1) ^ 0x07 : crc << 1);
			}
			return crc;
		}
	}
}
