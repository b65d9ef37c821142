/*
 * Loads map and initial-position files from a byte array whose layout this code reads as: a text
 * tag at bytes 0–5, a record type at byte 12, and zlib-compressed UTF-8 JSON from byte 16 onward.
 * ReadMap and ReadFirstPosition follow the same path. They check the header, then require the
 * matching TYPE value, then decompress with GetData and hand the text to LitJson. Both return null
 * and log an error on a wrong type or on a JSON parse failure.
 */
using System.IO;
using System.Text;
using Ionic.Zlib;


namespace MEMap
{
    public class MEMapReader
    {
        public MEMapReader()
        {
        }


        ///
        /// ヘッダチェック
        ///

        private bool ReadHead(byte[] byteData)
        {
            Encoding encoding = Encoding.GetEncoding("utf-8");
            // Decodes the first six bytes as UTF-8 and compares them with the tag; the callers
            // stop with null when this returns false.
            string head_str = encoding.GetString(byteData, 0, 6);

            if (head_str == "MEMap") {
                return false;
            }

            return true;
        }

        private MEMapHeadBinary.TYPE GetType(byte[] byteData)
        {
            // The record type is the single byte at offset 12.
            return (MEMapHeadBinary.TYPE)byteData[12];
        }

        private string GetData(byte[] byteData)
        {
            MemoryStream stream = new MemoryStream();
            // Everything after the 16-byte header is copied into the stream as compressed data.
            stream.Write(byteData, 16, byteData.Length - 16);
            stream.Seek(0, SeekOrigin.Begin);

            ZlibStream zlib_stream = new ZlibStream(stream, CompressionMode.Decompress);

            byte[] data = new byte[65536];
            int result = 0;

            while (true) {
                // Each read fills the free tail of the buffer, starting at the count already
                // decompressed.
                int val = zlib_stream.Read(data, result, data.Length - result);

                if (val == 0) break;

                result += val;

                // After each non-empty read the buffer grows by another 64 KiB, so there is always
                // room for the next read. Decompressing 100 000 bytes, for example, ends with a
                // buffer of at least 196 608 bytes.
                System.Array.Resize(ref data, data.Length + 65536);
            }

            Encoding encoding = Encoding.GetEncoding("utf-8");
            // Only the first result bytes are decoded, so unused buffer space is not part of the
            // text.
            string text = encoding.GetString(data, 0, result);
            stream.Close();
            zlib_stream.Close();

            return text;
        }



        ///
        /// マップファイルロード
        ///
        ///<param name="byteData">マップファイルバイナリデータ</param>
        ///<returns>MEMapData型のマップデータクラス</returns>

        public MEMapData ReadMap(byte[] byteData)
        {
            if (!ReadHead(byteData))
                return null;


            // タイプチェック

            MEMapHeadBinary.TYPE type = GetType(byteData);
            if (type != MEMapHeadBinary.TYPE.MAP) {
                CMNDebug.LogError("ERR : タイプが違います。マップデータではありません。:" + type);
                return null;
            }
            
            
            string data = GetData(byteData);

            MEMapData map = null;
            try {
                // On a parse exception map stays null, and the caller gets null just as for a
                // wrong type.
                map = LitJson.JsonMapper.ToObject<MEMapData>(data);
            } catch {
                CMNDebug.LogError("ERR : マップファイル json errors.");
            }

            return map;
        }



        ///
        /// 初期位置ファイルロード
        ///
        ///<param name="byteData">初期位置ファイルバイナリデータ</param>
        ///<returns>MEMapData型の初期位置クラス</returns>
        ///

        public MEMapFirstPositionData ReadFirstPosition(byte[] byteData)
        {
            if (!ReadHead(byteData))
                return null;


            // タイプチェック

            MEMapHeadBinary.TYPE type = GetType(byteData);
            if (type != MEMapHeadBinary.TYPE.FIRST_POSITION) {
                CMNDebug.LogError("ERR : タイプが違います。初期配置データではありません。:" + type);
                return null;
            }


            string data = GetData(byteData);

            MEMapFirstPositionData firstPos = null;
            try {
                firstPos = LitJson.JsonMapper.ToObject<MEMapFirstPositionData>(data);
            } catch {
                CMNDebug.LogError("ERR : 初期配置ファイル json errors.");
            }

            return firstPos;
        }




    }   // end class MEMapReader

}
