/*
 * Turns a byte array into an AIInfo. ReadHead checks the first 6 bytes, GetType reads a type byte
 * at offset 12, and GetData zlib-decompresses everything from offset 16 and decodes it as UTF-8.
 * ReadAI maps that JSON with LitJson and returns null when ReadHead returns false or mapping
 * fails.
 */
using System;
using System.IO;
using System.Text;
using LitJson;
using Ionic.Zlib;

namespace AI
{
    public class AIReader
    {
        public AIReader()
        {
        }

		/** ファイルチェック.
		 *  @param	byteData	読み込みデータ
		 *  @param	return  	true:異常ファイル  false:正常ファイル
		 */
		private bool ReadHead(byte[] byteData)
		{
			// Decodes exactly 6 bytes, so byteData must hold at least 6 bytes or GetString throws.
			Encoding	s = System.Text.Encoding.GetEncoding("utf-8");

			String	n = s.GetString(byteData, 0, 6);

			if (n == "AI"){
				return false;
			}

			return true;
		}

		/** 
		 *  @param	byteData	読み込みデータ
		 *  @retval	AIHeadBinary.TYPE	データの情報
		 */
		private AIHeadBinary.TYPE GetType(byte[] byteData)
		{
			return (AIHeadBinary.TYPE)byteData[12];
		}

		/** JSONのデータ取得.
		 *  @param	byteData	読み込みデータ
		 *  @retval	JSONの文字列
		 */
		private string GetData(byte[] byteData)
		{
			MemoryStream	ms = new MemoryStream();
			// Skips the 16-byte header; only the remainder goes through the zlib stream.
			ms.Write(byteData, 16, (byteData.Length - 16));
			ms.Seek(0, SeekOrigin.Begin);
			ZlibStream	str = new ZlibStream(ms, CompressionMode.Decompress);

			byte[]  buffer = new byte[1024 * 64];   // 64 kb
			int     totalLength = 0;
			string  dataStr = string.Empty;     // 空文字で初期化.

			while (true) {
				// Each read fills the buffer from totalLength onward. For example, 1000 bytes from
				// the first read make the buffer 128 KB, so the next read asks for up to 131072 -
				// 1000 bytes.
				int length = str.Read(buffer, totalLength, buffer.Length - totalLength);
				if (length == 0) {
					break;
				}   

				totalLength += length;
				// The buffer grows by 64 KB after every non-empty read, so free space never runs
				// out before Read returns 0.
				System.Array.Resize(ref buffer, buffer.Length + 1024 * 64);  // 足りなくなったら拡張.
			}   

			Encoding	s = System.Text.Encoding.GetEncoding("utf-8");
			dataStr = s.GetString(buffer, 0, totalLength);

			ms.Close();
			str.Close();

			return dataStr;
		}

		/** 
		 *  @param	byteData	読み込みデータ
		 *  @retval	AIのデータ	AIInfo
		 */
		public AIInfo ReadAI(byte[] byteData)
		{
			if (!ReadHead(byteData)) {
				return null;
			}

			string aiDataStr = GetData(byteData);

			AIInfo	aiData = null;

			try {
				aiData = JsonMapper.ToObject<AIInfo>(aiDataStr);
			} catch {
				CMNDebug.LogError("ERR : aiFile json errors.");
			}
			
			return aiData;
		}
	}
}
