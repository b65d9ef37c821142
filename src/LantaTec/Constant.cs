/*
 * Holds shared stat caps, platoon and team size limits, relative resource path prefixes and a key
 * string as compile-time constants. It also builds the asset cache directory from the storage
 * root.
 */
using System;

namespace LantaTec
{
	public class Constant
	{
		public const int MAX_HP = 9999;

		public const int MAX_ATTACK = 9999;

		public const int MAX_DEFENSE = 9999;

		public const int MAX_EVADE = 9999;

		public const int MAX_HIT = 9999;

		public const int MAX_MOVE = 999;

		public const int MAX_LOADSPEED = 9999;

		public const int MAX_PLATOON = 5;

		public const int MAX_TEAM = 5;

		public const int SKILL_EXP_SAME_CHARA_RATIO = 10000;

		public const string URL_HELP = "resource/help/";

		public const string URL_INFO = "info/Index/";

		public const string URL_TRANSFER = "resource/transfer/";

		public const string URL_SUPPORT = "support/Support/";

		public const string URL_SCTL = "resource/sctl/";

		public const string URL_LAW = "resource/law/";

		public const string URL_RARERATE = "resource/rarerate/";

		public const string URL_FOX = "resource/fox/";

		public const string publicKey = "YOUR_BASE64_PUBLIC_KEY";

		/// <summary>
		/// Built on each read from FileAccessor.StoragePath, so it follows whatever that property
		/// returns at the time. The trailing slash lets callers append file names directly.
		/// </summary>
		public static string AssetBundlePath
		{
			get
			{
				return FileAccessor.StoragePath + "/Cache/";
			}
		}
	}
}
