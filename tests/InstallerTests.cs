// Jobs 1-4: the installer (scene 0, PreLoad) and the boot scene, against the local download server.
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Prefs = PreviewLabs.PlayerPrefs;

public class InstallerTests
{
	/// <summary>
	/// The ten asset files an install must hold. The first-install test counts requests for the
	/// nine after Player.obb, and the prefs checks loop over this list, so adding an asset changes
	/// those expectations.
	/// </summary>
	static readonly string[] Assets = { "Player.obb", "Camera.obb", "GUI.obb", "Managers.obb",
		"level3.obb", "level4.obb", "level5.obb", "level6.obb", "level7.obb", "level8.obb" };

	/// <summary>
	/// Reads an asset's reference bytes from Game.Assets, the folder every comparison treats as
	/// what the download server serves.
	/// </summary>
	static byte[] Served(string name) { return File.ReadAllBytes(Path.Combine(Game.Assets, name)); }

	static void AssertInstalled(string data)
	{
		// A file missing from the data folder makes File.ReadAllBytes throw, so a missing asset
		// fails the test just as a mismatched one does.
		foreach (string a in Assets) Assert.Equal(Served(a), File.ReadAllBytes(Path.Combine(data, a)));
	}

	// An install of game version 1: every asset present, VERSION and every asset at 1 (through the game's prefs).
	static string OlderInstall()
	{
		string data = Game.NewData(withAssets: true);
		// Begin comes first so that the prefs written next land in this data folder; Flush
		// persists them before the caller starts the game again on the same folder.
		Game.Begin(data);
		Prefs.SetInt("VERSION", 1);
		foreach (string a in Assets) Prefs.SetInt(a, 1);
		Prefs.Flush();
		return data;
	}

	// The installer scene of the build for that texture compression (the download sub-domain).
	static string BeginBuild(string data, PreLoad.typeCompression compression)
	{
		// The game runs on a fresh folder of its own, while Host.Init points an installer at the
		// caller's folder with the given compression; the string returned is the output of a
		// command-less Game.Do.
		Game.Begin(Game.NewData(withAssets: true));
		Host.Init(data, false, compression);
		Host.Start();
		return Game.Do();
	}

	[Theory]
	[InlineData(SystemLanguage.English, "The game needs to download 2 MB of data.", "[Install]", "Download completed", "[Start]")]
	[InlineData(SystemLanguage.Catalan, "El juego necesita descargar 2 MB de datos.", "[Install \"Instalar\"]", "Descarga completada",
		"[Start \"Empezar\"]")]
	public void FirstInstallDownloadsEveryAssetWithProgressThenStartLoadsTheMainMenu(SystemLanguage language, string size, string install,
		string done, string start)
	{
		string data = Game.NewData(withAssets: false);
		Game.Begin(data, language: language);
		Game.Do("wait 0.5");
		Assert.Contains(size, Game.Screen());
		Assert.Contains(install, Game.Screen());

		// The button name is the label text before any quote or closing bracket. "[Install]"
		// yields "Install", and "[Install \"Instalar\"]" yields "Install " with a trailing space.
		string log = Game.Do("press " + install.Split('"', ']')[0].TrimStart('['));
		Assert.Contains("GET /Player.obb HTTP/1.1", log);
		// 217000 is Player.obb's full size, and 2935000 is all ten assets together.
		Assert.Contains(" / 217000", Game.Screen());		// partial progress
		Assert.Contains(" / 2935000", Game.Screen());		// total progress
		Assert.Matches(@"(Downloading|Descargando)\.\.\. \d+%", Game.Screen());

		log = Game.Do("wait 2");
		// Skip(1) drops Player.obb, whose request was already checked, so each of the other nine
		// must show up in the later log.
		Assert.Equal(9, Assets.Skip(1).Count(a => log.Contains("GET /" + a + " HTTP/1.1")));
		Assert.Contains("SOUND: download completed", log);
		Assert.Contains(done, Game.Screen());
		Assert.Contains(start, Game.Screen());
		Assert.DoesNotContain("[Pause", Game.Screen());
		AssertInstalled(data);
		// After a full install every asset's pref holds 2, the same value the update tests use as
		// the current VERSION.
		Assert.All(Assets, a => Assert.Equal(2, Prefs.GetInt(a)));

		Game.Do("press Start", "wait 0.5");
		Assert.Contains("=== scene 1 mainmenu", Game.Screen());
	}

	[Fact]
	public void PauseClosesTheFileAndInstallResumesFromTheBytesWritten()
	{
		string data = Game.NewData(withAssets: false);
		Game.Begin(data);
		Game.Do("wait 0.5", "press Install", "press Pause");
		Assert.Contains("Download paused", Game.Screen());
		Assert.Contains("[Install]", Game.Screen());
		Assert.DoesNotContain("[Pause]", Game.Screen());
		string file = Path.Combine(data, "Player.obb");
		byte[] part;
		// Opening with FileShare.None only succeeds once the game no longer holds the file, which
		// is how the test checks that Pause closed it.
		using (FileStream f = new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))	// closed by Pause
		{
			part = new byte[f.Length];
			f.Read(part, 0, part.Length);
		}
		// The paused file must hold at least one byte but less than Player.obb's 217000, and it
		// must equal the served file's prefix of the same length.
		Assert.InRange(part.Length, 1, 216999);
		Assert.Equal(Served("Player.obb").Take(part.Length), part);
		Assert.Contains(part.Length + " / 217000", Game.Screen());

		string log = Game.Do("wait 1", "press Install");
		// On resume the request's Range is open-ended and starts at the byte count already on
		// disk, and the server answers with a partial response.
		Assert.Contains("Range: bytes=" + part.Length + "-", log);
		Assert.Contains("206 Partial Content", log);
		Game.Do("wait 2");
		Assert.Contains("Download completed", Game.Screen());
		AssertInstalled(data);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void APartialFileFromAnEarlierRunIsResumedWithARangeRequest(bool recorded)
	{
		string data = Game.NewData(withAssets: false);
		File.Copy(Path.Combine(Game.Assets, "Player.obb"), Path.Combine(data, "Player.obb"));
		// Camera.obb is cut at 100000 bytes. With recorded set, the prefs mark it and Player.obb
		// at 2; without it there are no prefs at all, and in both cases the finished Player.obb is
		// not fetched again.
		File.WriteAllBytes(Path.Combine(data, "Camera.obb"), Served("Camera.obb").Take(100000).ToArray());
		if (recorded) File.WriteAllText(Path.Combine(data, "PlayerPrefs.txt"), "VERSION\tint\t2\nPlayer.obb\tint\t2\nCamera.obb\tint\t2\n");
		Game.Begin(data);
		// The two files on disk hold 217000 + 100000 = 317000 bytes, and 317000 / 2935000 ≈ 0.108,
		// which shows as 0.11.
		Assert.Contains("Total Progress: 0.11", Game.Screen());		// 317000 of 2935000 already there
		// Partial progress is Camera.obb's 100000 bytes over that file's full size.
		Assert.Contains("Partial Progress: 0.43", Game.Screen());

		string log = Game.Do("press Install", "wait 2");
		Assert.DoesNotContain("GET /Player.obb", log);
		Assert.Contains("GET /Camera.obb", log);
		Assert.Contains("Range: bytes=100000-", log);
		Assert.Contains("Download completed", Game.Screen());
		AssertInstalled(data);
	}

	[Fact]
	public void AnUnreachableServerShowsTheErrorAndInstallAgain()
	{
		string data = Game.NewData(withAssets: false);
		Game.Begin(data);
		// The server's address refuses connections (nothing listens on 127.0.0.2:80): the socket connect fails.
		PreLoad installer = GameObject.Find("Installer").GetComponent<PreLoad>();
		// The private host field is replaced after Begin, once the scene's installer exists, so
		// the press that follows connects to an address with no listener.
		typeof(PreLoad).GetField("host", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(installer, "127.0.0.2");
		Game.Do("press Install");
		Assert.Contains("Error System.Net.Sockets.SocketException", Game.Screen());
		Assert.Contains("[Install]", Game.Screen());
		Assert.False(File.Exists(Path.Combine(data, "Player.obb")));
		// After the failed connect the installer component is left disabled, and no asset file is
		// created.
		Assert.False(installer.enabled);
	}

	[Fact]
	public void AnOlderVersionDownloadsOnlyTheChangedAsset()
	{
		string data = OlderInstall();
		string log = Game.Begin(data) + Game.Do("wait 0.5");
		// The update check requests VERSION.txt before deciding what to show.
		Assert.Contains("Connecting to: http://generic.downloads.example/VERSION.txt", log);
		// Only level3.obb is listed at 2 while stored at 1, so the size offered is that one file's
		// size.
		Assert.Contains("A game update is available (0.27 MB)", Game.Screen());
		Assert.False(File.Exists(Path.Combine(data, "level3.obb")));

		log = Game.Do("press Install", "wait 2");
		Assert.Equal(new[] { "level3.obb" }, Assets.Where(a => log.Contains("GET /" + a + " HTTP/1.1")));
		Assert.Contains("Download completed", Game.Screen());
		AssertInstalled(data);
		// level3.obb takes the list's 2 while level4.obb stays at 1, so each asset keeps its own
		// version; VERSION moves to 2.
		Assert.Equal(2, Prefs.GetInt("level3.obb"));
		Assert.Equal(1, Prefs.GetInt("level4.obb"));
		Assert.Equal(2, Prefs.GetInt("VERSION"));

		Game.Do("press Start", "wait 0.5");
		Assert.Contains("=== scene 1 mainmenu", Game.Screen());
	}

	// Player.obb stored at 0 and listed at 1: the update stores the list's version, so it is done once.
	[Fact]
	public void AnUpdatedAssetKeepsTheListsVersionAndTheNextStartLoadsTheMainMenu()
	{
		string data = OlderInstall();
		// Player.obb at 0 is below its listed 1, so it alone is fetched. level3.obb at 2 already
		// matches the list.
		Prefs.SetInt("Player.obb", 0);
		Prefs.SetInt("level3.obb", 2);
		Prefs.Flush();
		string log = Game.Begin(data) + Game.Do("wait 0.5", "press Install", "wait 2");
		Assert.Contains("GET /Player.obb HTTP/1.1", log);
		Assert.Contains("Download completed", Game.Screen());

		// A second start makes no requests, which shows the stored value matched the list and so
		// the update is not repeated.
		log = Game.Begin(data) + Game.Do("wait 0.5");
		Assert.DoesNotContain("GET /", log);
		Assert.Contains("=== scene 1 mainmenu", Game.Screen());
	}

	// A file gone from an install of version 1: with its key and the rest current, or without a key
	// while level3.obb is to update; the update downloads it too.
	[Theory]
	[InlineData("level4.obb", true, 2)]
	[InlineData("Player.obb", false, 1)]
	public void AMissingAssetIsDownloadedByTheUpdate(string missing, bool keyed, int level3)
	{
		string data = Game.NewData(withAssets: true);
		File.Delete(Path.Combine(data, missing));
		// The prefs file is written as lines of name, type and value separated by tabs. In the
		// keyed case level3.obb is at 2 and every key is current, so only the absent file can
		// cause a download. In the unkeyed case level3.obb at 1 also calls for an update.
		File.WriteAllText(Path.Combine(data, "PlayerPrefs.txt"), "VERSION\tint\t1\n" + string.Concat(Assets
			.Where(a => keyed || a != missing).Select(a => a + "\tint\t" + (a == "level3.obb" ? level3 : 1) + "\n")));
		Game.Begin(data);
		Game.Do("wait 0.5");
		Assert.Contains("[Install]", Game.Screen());
		Assert.Contains("GET /" + missing + " HTTP/1.1", Game.Do("press Install", "wait 2"));
		AssertInstalled(data);
	}

	[Fact]
	public void NothingToUpdateWritesTheVersionAndLoadsTheMainMenu()
	{
		string data = OlderInstall();
		// level3.obb at 2 matches the list, so nothing is outdated.
		Prefs.SetInt("level3.obb", 2);
		Prefs.Flush();
		string log = Game.Begin(data) + Game.Do("wait 0.5");
		Assert.DoesNotContain("GET /", log);
		Assert.Contains("=== scene 1 mainmenu", Game.Screen());
		// VERSION is still raised to 2 even though nothing was downloaded.
		Assert.Equal(2, Prefs.GetInt("VERSION"));
		AssertInstalled(data);
	}

	// tegra. serves a list of 9 assets, powervr. one naming ../level3.obb (stubs/downloads/refused).
	[Theory]
	[InlineData(PreLoad.typeCompression.tegra)]
	[InlineData(PreLoad.typeCompression.powervr)]
	public void AnUpdateListWithTheWrongCountOrAFileOutsideTheDataFolderIsRefused(PreLoad.typeCompression compression)
	{
		string data = OlderInstall();
		BeginBuild(data, compression);
		Game.Do("wait 0.5");
		// A refused list offers no Install, and the files, VERSION and asset prefs all stay at
		// version 1.
		Assert.Contains("The update list is not valid. Try again later.", Game.Screen());
		Assert.DoesNotContain("[Install]", Game.Screen());
		AssertInstalled(data);
		Assert.Equal(1, Prefs.GetInt("VERSION"));
		Assert.All(Assets, a => Assert.Equal(1, Prefs.GetInt(a)));
	}

	[Fact]
	public void AllAssetsPresentLoadsTheMainMenu()
	{
		string data = Game.NewData(withAssets: true);
		Game.Begin(data);
		Game.Do("wait 0.5");
		Assert.Contains("=== scene 1 mainmenu", Game.Screen());
		// With every file present and no prefs, the first start records VERSION and each asset at
		// 2.
		Assert.Equal(2, Prefs.GetInt("VERSION"));
		Assert.All(Assets, a => Assert.Equal(2, Prefs.GetInt(a)));
	}

	[Fact]
	public void ExitQuits()
	{
		Game.Begin(Game.NewData(withAssets: false));
		// Exit works before any install has happened.
		Assert.Contains("QUIT", Game.Do("press Exit"));
	}

	[Fact]
	public void TheBootSceneGoesStraightToTheMainMenu()
	{
		string data = Game.NewData(withAssets: false);
		Game.Begin(data, boot: true);
		Game.Do("wait 0.5");
		Assert.Contains("=== scene 1 mainmenu", Game.Screen());
		// The boot scene reaches the menu without writing a prefs file into the data folder.
		Assert.False(File.Exists(Path.Combine(data, "PlayerPrefs.txt")));
	}
}
