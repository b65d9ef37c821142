/*
 * Exercises HttpRequestManager and HttpMsgPackRequest against local ports that the port
 * environment variable points requests at. It also tests SaveDataAccessor against the per-test
 * data folder that GameTest sets up. The request tests step frames until the callback fires,
 * because Request does not call it before returning. Dispose clears the port variable and the
 * cached user data, so neither carries into the next test.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DrariLia;
using Xunit;

/// The game's own request layer (HttpRequestManager, HttpMsgPackRequest) and save data (SaveDataAccessor).
public class NetworkTests : GameTest
{
	public override void Dispose()
	{
		Environment.SetEnvironmentVariable(HttpMsgPackRequest.PORT_ENVIRONMENT, null);
		SaveDataAccessor<SDUserData>.Data = null;
		base.Dispose();
	}

	static int FreePort()
	{
		// Port 0 lets the OS pick an unused port; stopping the listener leaves nothing listening
		// there, so a connection to it is refused.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	[Fact]
	public void RequestToAPortWhereNothingListensReachesTheCallbackAsAFailure()
	{
		int port = FreePort();
		Environment.SetEnvironmentVariable(HttpMsgPackRequest.PORT_ENVIRONMENT, port.ToString());
		Assert.Equal("http://127.0.0.1:" + port + "/login/Auth/", HttpMsgPackRequest.GetRequestUrl(HttpRequestDefine.LOGIN_AUTH.Action));

		RequestData_LoginAuth request = new RequestData_LoginAuth();
		request.pass_phrase = "phrase";
		HttpMsgPackRequest response = null;
		HttpRequestManager.Request(HttpRequestDefine.LOGIN_AUTH, request, r => response = r);
		Assert.Null(response);

		// Up to 1000 sleeps of 10 ms, about ten seconds, each followed by a frame so the manager
		// can hand over the finished response.
		for (int i = 0; i < 1000 && response == null; i++)
		{
			Thread.Sleep(10);
			Frames(1);
		}

		Assert.NotNull(response);
		Assert.False(response.isSuccess);
		Assert.Equal(HttpResponse.CODE_CONNECTION_ERROR, response.ResponseCode);
		Assert.False(response.GetResponseData<ResponseData_LoginAuth>().isSuccess);
	}

	[Fact]
	public void RequestToAServerThatNeverAnswersFailsAfterTheSettingsTimeout()
	{
		// The listener is started but never accepts or answers, so the request can only end by the
		// timeout.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		float timeout = NetworkSetting.Instance.timeout;
		// 0.3 seconds keeps the wait short; the finally restores the old value because the setting
		// is shared beyond this test.
		NetworkSetting.Instance.timeout = 0.3f;
		try
		{
			Environment.SetEnvironmentVariable(HttpMsgPackRequest.PORT_ENVIRONMENT, ((IPEndPoint)listener.LocalEndpoint).Port.ToString());
			HttpMsgPackRequest response = null;
			HttpRequestManager.Request(HttpRequestDefine.BATTLE_COMMAND_POLLING.Action, null, r => response = r, false, false);

			// After 100 ms and three frames the 0.3 s timeout has not yet passed, so no response
			// may have arrived.
			Thread.Sleep(100);
			Frames(3);
			Assert.Null(response);
			for (int i = 0; i < 1000 && response == null; i++)
			{
				Thread.Sleep(10);
				Frames(1);
			}

			Assert.NotNull(response);
			Assert.False(response.isSuccess);
			Assert.Equal(HttpResponse.CODE_CONNECTION_ERROR, response.ResponseCode);
		}
		finally
		{
			NetworkSetting.Instance.timeout = timeout;
			listener.Stop();
		}
	}

	[Fact]
	public void UserDataIsSavedEncryptedAndLoadedBackFromTheFile()
	{
		Assert.True(SaveDataSetting.Encryption("SDUserData"));
		// Deleting first makes Load start from defaults, where the pass phrase is empty.
		Assert.True(SaveDataAccessor<SDUserData>.Delete());
		Assert.True(SaveDataAccessor<SDUserData>.Load());
		SDUserData data = SaveDataAccessor<SDUserData>.Data;
		Assert.Equal(string.Empty, data.user.passPhrase);

		data.user.userID = 4000000123;
		data.user.passPhrase = "phrase-encrypted";
		data.user.bgmVolume = 0.25f;
		data.user.SetTutorialReadFlag(1000);
		SaveDataAccessor.Save(typeof(SDUserData));
		SaveDataAccessor<SDUserData>.Data = null;

		string file = Path.Combine(DataDir, SaveDataSetting.Directory, SaveDataSetting.GetFilename("SDUserData"));
		string text = Encoding.UTF8.GetString(File.ReadAllBytes(file));
		// Neither the pass phrase nor a field name appears in the raw bytes, as both would in
		// plain serialized text.
		Assert.DoesNotContain("phrase-encrypted", text);
		Assert.DoesNotContain("userID", text);

		Assert.True(SaveDataAccessor<SDUserData>.Load());
		SDUserData loaded = SaveDataAccessor<SDUserData>.Data;
		// A new object rather than the cached one shows the values came from the file; tutorial
		// 1000 reads as done, while 1010 still needs reading.
		Assert.NotSame(data, loaded);
		Assert.Equal(4000000123u, loaded.user.userID);
		Assert.Equal("phrase-encrypted", loaded.user.passPhrase);
		Assert.Equal(0.25f, loaded.user.bgmVolume);
		Assert.False(loaded.user.IsNeedTutorial(1000));
		Assert.True(loaded.user.IsNeedTutorial(1010));
	}
}
