// The game's start shows Login.
using StandIn;
using Xunit;

/// <summary>
/// On a fresh start, Login shows the Style1 sign-in buttons. After a guest login, a restart on the
/// same data path shows Style2 Start instead.
/// </summary>
public class StartTests : GameTest
{
	[Fact]
	public void FreshInstallShowsTheSignInButtonsAndAStoredLoginTheStartButton()
	{
		string first = Shown;
		Assert.Contains("[Login]", first);
		Assert.Contains("Style1/Btn_QQ Style1/Btn_WX Style1/Btn_Guest", first);
		Assert.DoesNotContain("Btn_Start", first);

		Assert.True(Driver.Tap("Login/Style1/Btn_Guest"));
		// Waits until the guest login has taken the machine's id, so that it is stored before the
		// restart.
		Engine.RunUntil(() => GameManager.LocalAccountID == GameManager.MachineAccountID, 5);
		Boot(dataPath: UnityEngine.Application.persistentDataPath);
		string again = Shown;
		Assert.Contains("Style2/Btn_Start", again);
		Assert.DoesNotContain("Btn_Guest", again);
		NoErrors();
	}
}
