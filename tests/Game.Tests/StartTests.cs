/*
 * Starts the program on save folders that hold files from an older version. The splash is expected
 * to stay on scene 0 for a while, delete the outdated progression save, write version.drs, and
 * then open the main menu with its music. A corrupt version file is expected to be handled the
 * same way.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void SplashShowsASecondThenTheMenuOpensWithItsMusicAndOutdatedSavesAreDeleted()
	{
		Play.NewSaves();
		File.WriteAllText(Path.Combine(Play.Saves, "progression.drs"), "from an older version");
		Play.Start();
		// 45 frames in, the program is still on scene 0; 20 more frames reach scene 1.
		Play.Input("frames 45");
		Assert.Equal(0, Application.loadedLevel);
		Assert.False(File.Exists(Path.Combine(Play.Saves, "progression.drs")));
		Assert.True(File.Exists(Path.Combine(Play.Saves, "version.drs")));

		Play.Input("frames 20");
		Assert.Equal(1, Application.loadedLevel);
		AudioSource music = Play.Find<AmbientMusicPlayer>().GetComponent<AudioSource>();
		Assert.Same(Play.Find<MainMenu>().music, music.clip);
		Assert.True(music.isPlaying);
		Assert.True(GameObject.Find("StartGameButton"));

		// A corrupt version file counts as outdated too.
		File.WriteAllText(Path.Combine(Play.Saves, "version.drs"), "not a version");
		File.WriteAllText(Path.Combine(Play.Saves, "progression.drs"), "from an older version");
		Play.Start();
		Play.Input("frames 1");
		Assert.False(File.Exists(Path.Combine(Play.Saves, "progression.drs")));
		// The rewritten version file must deserialize to the string "1.0".
		using (var version = File.OpenRead(Path.Combine(Play.Saves, "version.drs")))
			Assert.Equal("1.0", new BinaryFormatter().Deserialize(version));
	}
}
