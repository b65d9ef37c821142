/*
 * Lays out a map header with the same fields and sizes as AIHeadBinary; its TYPE enum numbers MAP
 * through PANZER_ATTACK_AREA as 0 to 3.
 */
namespace MEMap
{
	public struct MEMapHeadBinary
	{
		/// <summary>
		/// MEMAP_ID has five characters, so it fits the six-character ByValTStr ID field with the
		/// terminating null.
		/// </summary>
		public const string MEMAP_ID = "MEMap";

		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = sizeof(byte) * 6)]
		public string ID;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = sizeof(byte) * 6)]
		public string Ver;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = sizeof(byte) * 4)]
		public byte[] Type;

		public string json;

		public enum TYPE
		{
			MAP,
			PLACEABLE_AREA,
			FIRST_POSITION,
			PANZER_ATTACK_AREA,
		}
	}

}	// namespace MEMap
