// Jobs 1-4: the installer (scene 0, PreLoad) and the boot scene, against the local download server.
using Xunit;

public class InstallerTests
{
	[Fact]
	public void AllAssetsPresentLoadsTheMainMenu()
	{
		Game.Begin(Game.NewData(withAssets: true));
		Game.Do("wait 0.5");
		Assert.Contains("=== scene 1 mainmenu", Game.Screen());
	}
}
