/*
 * Lays out a header for interop marshaling: six-character ID and Ver text fields, a four-byte Type
 * array, and a json string that has no fixed size.
 */
namespace AI
{
	public struct AIHeadBinary
	{
		public const string AI_ID = "AI";

		/// <summary>
		/// ByValTStr with SizeConst 6 stores the text inline with a terminating null, so at most
		/// five characters survive marshaling.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = sizeof(byte) * 6)]
		public string ID;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = sizeof(byte) * 6)]
		public string Ver;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = sizeof(byte) * 4)]
		public byte[] Type;

		public string json;

		public enum TYPE
		{
			NON,
		}
	}

}	// namespace AI
