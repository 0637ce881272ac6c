/*
 * Checks episode and chapter unlocking, the language choice, the typed PlayerPrefs wrappers, the
 * switch that turns saving off, what a game reset keeps, and the encryption and Base64Url helpers.
 * Each test starts from the empty prefs and default build flags that the Scene base sets, so a
 * value written by one test never reaches the next. A few tests change static Game flags
 * themselves before they act.
 */
using UnityEngine;
using Xunit;
using P = PersistentData;

/// <summary>Issue 3: progress through the episodes, the save and its encryption.</summary>
public class GameStateTests : Scene
{
	[Fact]
	public void EpisodeTwoUnlocksOnlyThroughUnlockEpisode()
	{
		// Switches from the base's episodic default to the full game with the debug flag on; even
		// then, unlocking episode one must leave episode two locked.
		Game.GAME_TYPE = GameType.FULL_GAME;
		Game.DEBUG_BUILD = true;
		Game.UnlockEpisode(Episode.EPISODE_ONE);
		Assert.True(Game.episodes[Episode.EPISODE_ONE].unlocked);
		Assert.False(Game.episodes[Episode.EPISODE_TWO].unlocked);
		Game.UnlockEpisode(Episode.EPISODE_TWO);
		Assert.True(Game.episodes[Episode.EPISODE_TWO].unlocked);
	}

	[Fact]
	public void UnlockChapterRaisesTheEpisodeThatHoldsIt()
	{
		// Chapter numbers above EPISODE_ONE_LAST_CHAPTER count toward episode two, so unlocking
		// the last chapter of episode one leaves episode two at 0.
		Game.UnlockChapter(Game.EPISODE_ONE_LAST_CHAPTER);
		Assert.Equal(0, Game.GetUnlockedChapters(Episode.EPISODE_TWO));
		Game.UnlockChapter(Game.EPISODE_ONE_LAST_CHAPTER + 1);
		Assert.Equal(Game.EPISODE_ONE_LAST_CHAPTER, Game.GetUnlockedChapters(Episode.EPISODE_ONE));
		Assert.Equal(Game.EPISODE_ONE_LAST_CHAPTER + 1, Game.GetUnlockedChapters(Episode.EPISODE_TWO));
	}

	[Fact]
	public void UnlockChapterNeverLowers()
	{
		// Chapters 5 and 3 fall in episode one and 9 and 8 in episode two, so each episode keeps
		// its highest value: 5 and 9.
		Game.UnlockChapter(5);
		Game.UnlockChapter(9);
		Game.UnlockChapter(3);
		Game.UnlockChapter(8);
		Assert.Equal(5, Game.GetUnlockedChapters(Episode.EPISODE_ONE));
		Assert.Equal(9, Game.GetUnlockedChapters(Episode.EPISODE_TWO));
	}

	[Fact]
	public void SelectedLanguageIsSavedAndReadBack()
	{
		// The prefs are empty here, so this reads the fallback language.
		Assert.Equal(GameLanguage.ENGLISH, Game.GetSelectedLanguage());
		Game.SetSelectedLanguage(GameLanguage.FARSI);
		Assert.Equal(GameLanguage.FARSI, Game.GetSelectedLanguage());
	}

	[Fact]
	public void ValuesRoundTripThroughPlayerPrefs()
	{
		// A key that was never written reads back as DEFAULT.
		Assert.Equal(P.State.DEFAULT, P.GetState("s"));
		P.SetState("s", P.State.DISABLED);
		P.SetInt("i", -3);
		P.SetFloat("f", 0.25f);
		P.SetString("t", "x");
		Assert.Equal(P.State.DISABLED, P.GetState("s"));
		Assert.Equal(-3, P.GetInt("i"));
		Assert.Equal(0.25f, P.GetFloat("f"));
		Assert.Equal("x", P.GetString("t"));
	}

	[Fact]
	public void ColourIsStoredAsBytesAndReadBack()
	{
		// An empty string is not a stored colour, and reading it falls back to white.
		P.SetString("c", "");
		Assert.False(P.HasColor("c"));
		Assert.Equal(Color.white, P.GetColor("c"));
		P.SetColor("c", new Color(1, 0.5f, 0, 0.2f));
		Assert.True(P.HasColor("c"));
		// Each channel is scaled to 0–255 and joined with commas: 0.5 × 255 = 127.5 is stored as
		// 128, and 0.2 × 255 gives 51.
		Assert.Equal("255,128,0,51", PlayerPrefs.GetString("c"));
		Assert.Equal(new Color(1, 128 / 255f, 0, 51 / 255f), P.GetColor("c"));
	}

	[Fact]
	public void DisabledSavingWritesNothingButStillReads()
	{
		P.SetInt(P.CURRENT_CHAPTER, 2);
		Game.DISABLE_SAVING = true;
		// With saving off, this write is dropped and the 2 written above stays.
		P.SetInt(P.CURRENT_CHAPTER, 3);
		P.SetState("s", P.State.ENABLED);
		P.SetFloat("f", 1);
		P.SetString("t", "x");
		P.SetColor("c", Color.black);
		Game.UnlockEpisode(Episode.EPISODE_TWO);
		P.Save();
		// Neither Save nor ResetGame removes the chapter while saving is off.
		P.ResetGame();
		Assert.Equal(2, P.GetInt(P.CURRENT_CHAPTER));
		foreach (string key in new[] { "s", "f", "t", "c", P.EPISODE_TWO_UNLOCKED })
			Assert.False(P.HasKey(key), key);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ResetGameKeepsTheSettingsAndProgressOnly(bool episodeTwo)
	{
		// Language, unlocked chapters, current level, voice setting, last promotion id and the
		// episode-two flag must survive the reset, while chapter, game time, texture map and
		// inventory are removed.
		Game.SetSelectedLanguage(GameLanguage.FARSI);
		Game.UnlockChapter(4);
		Game.UnlockChapter(9);
		P.SetString(P.CURRENT_LEVEL, "lobby");
		P.SetInt(P.VOICE_SOUNDS_DISABLED, 1);
		P.SetString(P.PROMOTION_LAST_ID, "p7");
		// Runs both with and without episode two unlocked, to show the reset keeps the flag
		// exactly as it was.
		if (episodeTwo) Game.UnlockEpisode(Episode.EPISODE_TWO);
		P.SetInt(P.CURRENT_CHAPTER, 3);
		P.SetFloat(P.GAME_TIME, 2);
		P.SetColor(P.TEXTURE_MAP, Color.black);
		P.SetString(P.INVENTORY_ITEMS, "key");
		P.ResetGame();
		Assert.Equal(GameLanguage.FARSI, Game.GetSelectedLanguage());
		Assert.Equal(4, Game.GetUnlockedChapters(Episode.EPISODE_ONE));
		Assert.Equal(9, Game.GetUnlockedChapters(Episode.EPISODE_TWO));
		Assert.Equal("lobby", P.GetString(P.CURRENT_LEVEL));
		Assert.Equal(1, P.GetInt(P.VOICE_SOUNDS_DISABLED));
		Assert.Equal("p7", P.GetString(P.PROMOTION_LAST_ID));
		Assert.Equal(episodeTwo, Game.IsEpisodeUnlocked(Episode.EPISODE_TWO));
		foreach (string key in new[] { P.CURRENT_CHAPTER, P.GAME_TIME, P.TEXTURE_MAP, P.INVENTORY_ITEMS })
			Assert.False(P.HasKey(key), key);
	}

	[Fact]
	public void ResetLevelProgressResetsTheGameAtItsStart()
	{
		P.SetInt(P.CURRENT_CHAPTER, 3);
		P.SetString(P.CURRENT_LEVEL, "lobby");
		// The chapter key is still there right after the component is added and is gone after one
		// frame, while the level name survives.
		new GameObject("reset").AddComponent<ResetLevelProgress>();
		Assert.True(P.HasKey(P.CURRENT_CHAPTER));
		Frames(1);
		Assert.False(P.HasKey(P.CURRENT_CHAPTER));
		Assert.Equal("lobby", P.GetString(P.CURRENT_LEVEL));
	}

	[Theory]
	[InlineData(EncryptionMode.AES)]
	[InlineData(EncryptionMode.Rijndael)]
	public void DecryptGivesBackWhatEncryptHid(EncryptionMode mode)
	{
		Game.ENCRYPTION_MODE = mode;
		// One, two and three blocks: the cipher text's Base64 ends in "==", "=" and nothing; each has a line break.
		foreach (int length in new[] { 5, 20, 40 })
		{
			// Each message has exactly `length` characters, starts with a line break and ends in a
			// character outside ASCII.
			string message = "m\n" + new string('m', length - 3) + "é";
			Assert.Equal(message, Encryption.Decrypt(Encryption.Encrypt(message)));
		}
	}

	[Fact]
	public void Base64UrlRoundTrips()
	{
		// In standard Base64, 0xfb 0xff 0xbf encodes as "+/+/" and the lone 0 byte as "AA==", so
		// all three characters the URL form must avoid would appear.
		byte[] bytes = { 0xfb, 0xff, 0xbf, 0 };
		string text = Encryption.Base64UrlEncode(bytes);
		Assert.DoesNotMatch("[+/=]", text);
		Assert.Equal(bytes, Encryption.Base64UrlDecode(text));
	}
}
