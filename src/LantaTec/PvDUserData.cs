using System;

namespace LantaTec
{
	/// <summary>
	/// PvD(乱入対戦)の参加者. ダミーの対戦相手もこの形で届く.
	/// </summary>
	[Serializable]
	public class PvDUserData : UserProfileData
	{
	}
}
