using System;
using System.Threading;
using Xunit;

/// A fresh engine and data folder, with the server stand-in started in this process on a free
/// loopback port that the game's client is pointed at.
public abstract class ServerGameTest : GameTest
{
	protected readonly GameServer Server = new GameServer();

	protected ServerGameTest()
	{
		Server.Start(0);
		Environment.SetEnvironmentVariable(HttpMsgPackRequest.PORT_ENVIRONMENT, Server.Port.ToString());
		HttpRequestManager.UserId = 0;
		HttpRequestManager.AuthToken = string.Empty;
	}

	public override void Dispose()
	{
		Server.Stop();
		Environment.SetEnvironmentVariable(HttpMsgPackRequest.PORT_ENVIRONMENT, null);
		HttpRequestManager.UserId = 0;
		HttpRequestManager.AuthToken = string.Empty;
		base.Dispose();
	}

	/// Runs frames, leaving the network time to answer, until the condition holds.
	protected static void RunUntil(Func<bool> condition, string what, int maxFrames = 2000)
	{
		for (int i = 0; i < maxFrames && !condition(); i++)
		{
			Thread.Sleep(2);
			Frames(1);
		}
		Assert.True(condition(), "never: " + what + " (scene " + UnityEngine.Application.loadedLevelName + ")");
	}
}
