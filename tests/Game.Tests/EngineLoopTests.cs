using UnityEngine;
using Xunit;

/// The engine stand-in runs the game's own behaviours: life cycle and coroutines across frames.
public class EngineLoopTests : GameTest
{
	[Fact]
	public void NoticeManagerRegisterDeviceTimesOutAfterFiveSecondsOfFrames()
	{
		new GameObject("NoticeManager").AddComponent<NoticeManager>();
		bool called = false;
		string registered = "unset";
		Assert.NotNull(NoticeManager.RegisterDevice("sender", id => { called = true; registered = id; }));

		Frames(149);
		Assert.False(called);
		Frames(3);
		Assert.True(called);
		Assert.Null(registered);
		Assert.False(NoticeManager.IsRegister);
	}
}
