using System;

/// <summary>
/// A response counts as failed until the server sets response_code, since it starts at -1.
/// </summary>
[Serializable]
public class ResponseData_Base
{
	/// <summary>
	/// 응답 코드.
	/// </summary>
	public int response_code = -1;

	/// <summary>
	/// Response success.
	/// </summary>
	public bool isSuccess
	{
		get
		{
			// Only code 1 means success; -1 and any other value read as failure.
			return response_code == 1;
		}
	}
}
