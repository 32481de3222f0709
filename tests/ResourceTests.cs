using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResourceTests {
	[Fact]
	public void BundledLanguageFollowsTheSystemAndTheServersFileReplacesIt() {
		using (Harness game = new Harness(null)) {
			// The language is chosen at launch, so the system language is set before Relaunch.
			Application.systemLanguage = SystemLanguage.Norwegian;
			game.Relaunch();
			game.Run("wait 0.5");
			Assert.Equal("no", Localization.language);
			Assert.Equal("KJØR!", Localization.Get("GO"));
			Assert.Equal("true", PlayerPrefs.GetString("show-vg"));
			File.WriteAllText(Path.Combine(game.localizationFolder, "localization_no.txt"), "\"GO\" = \"START!\";\n\"show-vg\" = \"false\";\n\"show-schibsted-login\" = \"false\";\n");
			game.Relaunch();
			game.Run("wait 0.5");
			Assert.Equal("START!", Localization.Get("GO"));
			Assert.Equal("PB", Localization.Get("PB"));
			Assert.Equal("false", PlayerPrefs.GetString("show-vg"));
			Assert.Equal("false", PlayerPrefs.GetString("show-schibsted-login"));
			// German has no language of its own and falls back to Swedish, whose text the served
			// Norwegian file doesn't touch.
			Application.systemLanguage = SystemLanguage.German;
			game.Relaunch();
			game.Run("wait 0.5");
			Assert.Equal("sv", Localization.language);
			Assert.Equal("KÖR!", Localization.Get("GO"));
		}
	}

	[Fact]
	public void LanguageFileParseRules() {
		using (Harness game = new Harness(null)) {
			// Lines are joined with CRLF. A comment line, blank lines, spaces around = and text
			// after the ; are all accepted. A line without ; or = is skipped with a warning, a
			// repeated key keeps its first value and logs an error, and an indented line or one
			// with two = is not loaded. Get gives the key itself back when the key is missing.
			File.WriteAllText(Path.Combine(game.localizationFolder, "localization_sv.txt"), string.Join("\r\n",
				"// a comment", "\"a\" = \"1\";", "\"b\"=\"2\";", "\"c\" =\"3\";", "\"d\"= \"4\";", "", "", "\"e\" = \"no semicolon\"",
				"\"f\" \"no equals\";", "\"a\" = \"again\";", "\"g\" = \"two\\nlines\"; trailing", " \"h\" = \"indented\";", "\"i\" = \"x\" = \"y\";"));
			game.Relaunch();
			string output = game.Run("wait 0.5");
			Assert.Equal(new[] { "1", "2", "3", "4", "two\nlines" }, new[] { "a", "b", "c", "d", "g" }.Select(Localization.Get));
			Assert.Equal(new[] { "e", "f", "h", "i" }, new[] { "e", "f", "h", "i" }.Select(Localization.Get));
			Assert.Contains("Warning: Line did not contain \";\".\n\"e\" = \"no semicolon\"", output);
			Assert.Contains("Warning: Line did not contain \"=\".\n\"f\" \"no equals\";", output);
			Assert.Contains("Error: a was already in the dict in language: sv", output);
		}
	}

	[Fact]
	public void AdBannerSpectatorsAndCountryObjectsFollowTheLanguage() {
		using (Harness game = new Harness(null)) {
			foreach (SystemLanguage language in new[] { SystemLanguage.Swedish, SystemLanguage.Norwegian }) {
				Application.systemLanguage = language;
				game.Relaunch();
				game.Run("wait 0.5");
				AdBanner banner = Harness.Get<AdBanner>("AdBanner");
				// Each language keeps two banner materials, one of them shared, and the banner
				// shows one of those kept.
				string[] kept = language == SystemLanguage.Swedish ? new[] { "banner_raketspel", "banner_skiwax" } : new[] { "banner_vgsporten", "banner_skiwax" };
				Assert.Equal(kept, banner.materials.Select(m => m.name));
				Assert.Contains(banner.renderer.sharedMaterial.name, kept);
				Assert.Equal(language == SystemLanguage.Norwegian, Engine.Find("FlagNorway").activeSelf);
				Assert.Equal(language != SystemLanguage.Norwegian, Engine.Find("FlagSweden").activeSelf);
				for (int i = 1; i <= 6; i++) {
					Assert.Matches("^spectator[ABC]$", Harness.Get<Renderer>("Spectator" + i).sharedMaterial.GetTexture("_MainTex").name);
				}
			}
		}
	}

	[Fact]
	public void MusicEffectsCrowdAndSkierSounds() {
		using (Harness game = new Harness()) {
			SoundManager sound = SoundManager.instance;
			game.Run("wait 1.1");
			Assert.True(sound.introSource.isPlaying);
			Assert.True(Harness.Get<AudioSource>("CrowdLoop1").isPlaying);
			game.Run("wait 2");
			Assert.False(sound.introSource.isPlaying);
			Assert.True(sound.musicSource.isPlaying);
			// Setting the SoundTest fields acts as a button press: the fanfare and end music
			// start, the music stops, and fanfareButton is cleared again.
			game.Run("set SoundTest.endMusicButton true", "set SoundTest.fanfareButton true", "wait 0.1");
			Assert.False(Harness.Get<SoundTest>("SoundTest").fanfareButton);
			Assert.True(sound.fanfareSource.isPlaying);
			Assert.True(sound.musicEndSource.isPlaying);
			Assert.False(sound.musicSource.isPlaying);

			game.RegisterGuest();
			AudioClip firstStep = Harness.Get<AudioSource>("StepSound").clip;
			game.Run("hold", "wait 0.2");
			Assert.True(Harness.Get<AudioSource>("PoleSound").isPlaying);
			Assert.StartsWith("pole", Harness.Get<AudioSource>("PoleSound").clip.name);
			game.Run("wait 0.3");
			Assert.NotSame(firstStep, Harness.Get<AudioSource>("StepSound").clip);
			SkierSound skierSound = GameScript.instance.skierPlayer.GetComponent<SkierSound>();
			skierSound.Foot();
			Assert.Contains(skierSound.stepSource.clip, skierSound.footClips);
			game.Run("wait 6");
			Assert.True(Harness.Get<AudioSource>("SpeedSound").isPlaying);
			Assert.True(Harness.Get<AudioSource>("WindSound").isPlaying);
			Assert.True(Harness.Get<AudioSource>("CrowdCheer1").isPlaying);
			Assert.False(Harness.Get<AudioSource>("CrowdCheer2").isPlaying);
		}
	}

	[Fact]
	public void EventsAndScriptExceptionsReachAnalytics() {
		using (Harness game = new Harness()) {
			game.RegisterGuest();
			// Relaunch cleared the records, so the session start comes first.
			Assert.Equal("session YOUR_FLURRY_ANDROID_API_KEY", FlurryAndroid.records[0]);
			Assert.Contains("event Tutorial start", FlurryAndroid.records);
			// Setting the player name's label to null makes a script throw, and the exception is
			// both printed and recorded for analytics as an error.
			string output = game.Run("set PlayerName.label null", "wait 0.1");
			Assert.Contains("Exception: NullReferenceException", output);
			Assert.Contains(FlurryAndroid.records, r => r.StartsWith("error Exception: NullReferenceException"));
		}
	}
}
