using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Build settings and the player's progress through the episodes. The settings are plain static
/// fields so a host can set them before the first scene; progress is only ever read from and
/// written to PersistentData, so Game.DISABLE_SAVING applies to it as well.
/// </summary>
public static class Game {

	/// <summary>
	/// The store item and the scenes of one episode. Whether it is unlocked is read from the save
	/// on every access, so nothing but Game.UnlockEpisode can unlock it.
	/// </summary>
	public class EpisodeData {

		public readonly Episode episode;
		/// <summary>
		/// The sku sold right now; starts as originalSku and is replaced by the store's suggestion.
		/// </summary>
		public string sku;
		public readonly string originalSku;
		public readonly string titleScene;
		public readonly string montageScene;

		public bool unlocked { get { return IsEpisodeUnlocked(episode); } }

		public EpisodeData(Episode episode, string originalSku, string titleScene, string montageScene) {

			this.episode = episode;
			this.sku = originalSku;
			this.originalSku = originalSku;
			this.titleScene = titleScene;
			this.montageScene = montageScene;

		}

	}

	#region Build Settings
	public static bool DEBUG_BUILD = false;
	public static VersionType VERSION = VersionType.PC;
	public static EncryptionMode ENCRYPTION_MODE = EncryptionMode.AES;
	public static bool DISABLE_SAVING = false;
	public static GameType GAME_TYPE = GameType.EPISODIC;
	public static ChapterSelectionType CHAPTER_SELECTION_TYPE = ChapterSelectionType.MOBILE;
	public static SplashScreens SPLASH_TYPE = SplashScreens.RENRINEX;
	public static ScreenLayout LAYOUT = ScreenLayout.LANDSCAPE;
	#endregion // Build Settings

	#region Consts
	/// <summary>
	/// Base64 of the 256-bit key that Encryption uses (32 random bytes made for this project).
	/// </summary>
	public static readonly string TOMATO = "HHvQbocwfDPzsSScTh/FdEELgjLw+XLYNCI0c/RJMFI=";
	public static readonly string PREORDER_SKU = "tsa_e2_preorder";

	/// <summary>
	/// Chapters are numbered across both episodes: 1 to EPISODE_ONE_LAST_CHAPTER are episode
	/// one's, every higher number is episode two's.
	/// </summary>
	public const int EPISODE_ONE_LAST_CHAPTER = 6;
	#endregion // Consts

	public static readonly Dictionary<Episode, EpisodeData> episodes = new Dictionary<Episode, EpisodeData>() {
		{ Episode.EPISODE_ONE, new EpisodeData(Episode.EPISODE_ONE, "tsa_e1", "ep1_title", "ep1_montage") },
		{ Episode.EPISODE_TWO, new EpisodeData(Episode.EPISODE_TWO, "tsa_e2", "ep2_title", "ep2_montage") }
	};

	#region Public Methods
	/// <summary>
	/// Episode one is always unlocked; episode two only once UnlockEpisode has saved it.
	/// </summary>
	public static bool IsEpisodeUnlocked(Episode episode) {

		if (episode == Episode.EPISODE_ONE) {

			return true;

		}

		return PersistentData.GetState(PersistentData.EPISODE_TWO_UNLOCKED) == PersistentData.State.ENABLED;

	}

	public static void UnlockEpisode(Episode episode) {

		if (Game.DEBUG_BUILD) {

			Debug.Log("(Game) - UnlockEpisode(" + episode + ")");

		}

		// Episode one needs no saving: it is always unlocked.
		if (episode == Episode.EPISODE_TWO) {

			PersistentData.SetState(PersistentData.EPISODE_TWO_UNLOCKED, PersistentData.State.ENABLED);

		}

	}

	/// <summary>
	/// The highest unlocked chapter of the episode, in the numbering across both episodes; 0 when
	/// none was saved.
	/// </summary>
	public static int GetUnlockedChapters(Episode episode) {

		return PersistentData.GetInt(UnlockedChaptersKey(episode));

	}

	/// <summary>
	/// Raises the highest unlocked chapter of the episode that holds the chapter; a lower or equal
	/// chapter changes nothing.
	/// </summary>
	public static void UnlockChapter(int chapter) {

		Episode episode = (chapter <= EPISODE_ONE_LAST_CHAPTER) ? Episode.EPISODE_ONE : Episode.EPISODE_TWO;

		if (chapter > GetUnlockedChapters(episode)) {

			if (Game.DEBUG_BUILD) {

				Debug.Log("(Game) - UnlockChapter(" + chapter + ") of " + episode);

			}

			PersistentData.SetInt(UnlockedChaptersKey(episode), chapter);

		}

	}

	/// <summary>
	/// Stored as the enum's int; nothing saved reads back as 0, which is ENGLISH.
	/// </summary>
	public static GameLanguage GetSelectedLanguage() {

		return (GameLanguage)PersistentData.GetInt(PersistentData.LANGUAGE);

	}

	public static void SetSelectedLanguage(GameLanguage language) {

		PersistentData.SetInt(PersistentData.LANGUAGE, (int)language);

	}
	#endregion // Public Methods

	#region Private Methods
	private static string UnlockedChaptersKey(Episode episode) {

		return (episode == Episode.EPISODE_ONE) ? PersistentData.EP_ONE_UNLOCKED_CHAPTERS : PersistentData.EP_TWO_UNLOCKED_CHAPTERS;

	}
	#endregion // Private Methods

}

public enum VersionType {

	PC,
	XBOX,
	PLAYSTATION,
	OUYA,
	SOLRONIA,
	APPLE_TV,
	ANDROID

}

public enum EncryptionMode {

	AES,
	Rijndael

}

public enum Episode {

	EPISODE_ONE,
	EPISODE_TWO

}

public enum GameLanguage {

	ENGLISH,
	FARSI

}

public enum GameType {

	EPISODIC,
	FULL_GAME

}

public enum ChapterSelectionType {

	MOBILE,
	PC,
	MERGED

}

public enum SplashScreens {

	RENRINEX,
	RENRINEX_MERIDIAN,
	PELLARA_RENRINEX_MERIDIAN

}

public enum ScreenLayout {

	LANDSCAPE,
	PORTRAIT

}
