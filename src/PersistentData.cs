/*
 * Wraps Unity PlayerPrefs as the game's save store, with shared key names, typed setters and
 * getters, a tri-state flag and colors packed into a comma-separated string. Every write, the
 * explicit flush and the reset are skipped while Game.DISABLE_SAVING is true, whereas reads always
 * go to PlayerPrefs. ResetGame wipes all keys but first captures and then restores the language,
 * unlocked chapters, episode two unlock, current level, voice setting and last promotion ID.
 */
using UnityEngine;
using System;

public class PersistentData {

	/// <summary>
	/// Stored as the int value, so a key that was never written reads back as 0 and maps to
	/// DEFAULT.
	/// </summary>
	public enum State {

		ENABLED = 1,
		DISABLED = -1,
		DEFAULT = 0

	}

	/// <summary>
	/// Key names shared by the code that saves and restores progress; renaming one orphans any
	/// value already saved under the old key.
	/// </summary>
	public static readonly string EP_ONE_UNLOCKED_CHAPTERS					= "UnlockedChapters";
	public static readonly string EP_TWO_UNLOCKED_CHAPTERS					= "UnlockedChaptersEPTwo";
	public static readonly string CURRENT_CHAPTER							= "CurrentChapter";
	public static readonly string CURRENT_LEVEL								= "CurrentLevel";
	public static readonly string GAME_TIME									= "gameTime";
	public static readonly string EPISODE_TWO_UNLOCKED						= "tsa_e2_unlocked";
	public static readonly string LANGUAGE									= "language";
	public static readonly string CLICKED_OBJECT							= "clickedObject";
	public static readonly string PLAYER_POS								= "PlayerPos";
	public static readonly string PLAYER_HEIGHT								= "PlayerHeight";
	public static readonly string PLAYER_IS_FACING_RIGHT					= "PlayerIsFacingRight";
	public static readonly string HERO_SICK_STATUS							= "heroSick";
	public static readonly string HERO_IS_RUNNING							= "heroRunning";
	public static readonly string HERO_HAS_SAVED_DESTINATION				= "heroHasSavedDestination";
	public static readonly string HERO_LAST_DESTINATION						= "heroLastDestination";
	public static readonly string HERO_SICK_IS_TRANSITIONING				= "heroSickIsTransitioning";
	public static readonly string HERO_SICK_TRANSITIONING_DURATION			= "heroSickTransitioningDuration";
	public static readonly string HERO_SICK_TARGET							= "heroSickTarget";
	public static readonly string HERO_LAST_ANIMATION						= "heroLastAnimation";
	public static readonly string TEXTURE_MAP								= "TextureMap";
	public static readonly string CHARACTERS_LAST_SINGLE_ANIMATION			= "CharactersLastSingleAnimation";
	public static readonly string CHARACTERS_LAST_LOOP_ANIMATION			= "CharactersLastLoopAnimation";
	public static readonly string DIALOG_CONTROLLER_MESSAGE_OBJ				= "DialogControllerMessageObj";
	public static readonly string DIALOG_CONTROLLER_MESSAGE_INV_OBJ			= "DialogControllerMessageInvObj";
	public static readonly string DIALOG_CONTROLLER_MESSAGE_IDX				= "DialogControllerMessageIdx";
	public static readonly string DIALOG_CONTROLLER_VOICE_IDX				= "DialogControllerVoiceIdx";
	public static readonly string DIALOG_CONTROLLER_VOICE_FILENAME			= "DialogControllerVoiceFilename";
	public static readonly string DIALOG_CONTROLLER_VOICE_DELAY				= "DialogControllerVoiceDelay";
	public static readonly string DIALOG_CONTROLLER_MESSAGE_TYPE			= "DialogControllerMessageType";
	public static readonly string DIALOG_CONTROLLER_SAVED_COMMANDS			= "DialogControllerSavedCommands";
	public static readonly string DIALOG_COMMENTS_INDEX						= "DialogCommentsParserTextID";
	public static readonly string DIALOG_COMMENTS_LENGTH					= "DialogCommentsParserTextLength";
	public static readonly string INVENTORY_ITEMS							= "InventoryItems";
	public static readonly string VOICE_SOUNDS_DISABLED						= "VoiceSoundsDisabled";
	public static readonly string PROMOTION_LAST_ID							= "PromotionLastID";

	//=====================================================
	// PUBLIC METHODS AND FUNCTIONS
	//=====================================================

	public static void Save() {

		if (Game.DISABLE_SAVING == false) {

			// The setters only stage values in PlayerPrefs; this call writes them out, and is
			// skipped entirely when saving is disabled.
			PlayerPrefs.Save();
		
		}
		
	}

	public static void SetState(string objName, State state) {

		if (Game.DISABLE_SAVING == false) {

			PlayerPrefs.SetInt(objName, (int)state);
		
		}

	}

	public static void SetColor(string objName, Color c) {

		if (Game.DISABLE_SAVING == false) {
		
			// Each channel is scaled to 0-255 and rounded by Convert, e.g. (0.5, 0, 1, 1) gives
			// 127.5, rounded to even as 128, and is stored as 128,0,255,255; a channel above about
			// 128.5 exceeds short and makes Convert throw OverflowException.
			short r = Convert.ToInt16(c.r * 255);
			short g = Convert.ToInt16(c.g * 255);
			short b = Convert.ToInt16(c.b * 255);
			short a = Convert.ToInt16(c.a * 255);
			PlayerPrefs.SetString(objName, r + "," + g + "," + b + "," + a);

		}

	}

	public static void SetInt(string name, int value) {
		
		if (Game.DISABLE_SAVING == false) {
			
			PlayerPrefs.SetInt(name, value);
			
		}

	}

	public static void SetFloat(string name, float value) {
		
		if (Game.DISABLE_SAVING == false) {
			
			PlayerPrefs.SetFloat(name, value);
			
		}

	}

	public static void SetString(string name, string value) {
		
		if (Game.DISABLE_SAVING == false) {
			
			PlayerPrefs.SetString(name, value);
			
		}

	}

	public static State GetState(string objName) {
		// Casts whatever int is stored, so a value other than -1, 0 or 1 yields an unnamed State
		// value.
		return (State)PlayerPrefs.GetInt(objName);
	}

	public static bool HasColor(string objName) {
		
		// True only when a non-empty string is stored under the key; it does not check that the
		// string parses as a color.
		return PlayerPrefs.GetString(objName) != string.Empty;

	}

	public static Color GetColor(string objName) {

		// White is returned when nothing is stored; otherwise the string must hold at least four
		// comma-separated integers, or the indexing and Convert calls throw.
		Color c = Color.white;

		string stored = PlayerPrefs.GetString(objName);
		if (stored != string.Empty) {

			string[] rgba = stored.Split(new char[] { ',' });
			// Reverses SetColor: a stored 128 becomes 128 / 255 = 0.502, so the round trip keeps
			// only 8-bit precision per channel.
			c.r = Convert.ToInt16(rgba[0]) / 255.0f;
			c.g = Convert.ToInt16(rgba[1]) / 255.0f;
			c.b = Convert.ToInt16(rgba[2]) / 255.0f;
			c.a = Convert.ToInt16(rgba[3]) / 255.0f;

		}

		return c;

	}

	public static int GetInt(string name) {
		
		return PlayerPrefs.GetInt(name);

	}

	public static float GetFloat(string name) {
		
		return PlayerPrefs.GetFloat(name);

	}

	public static string GetString(string name) {
		
		return PlayerPrefs.GetString(name);

	}

	public static bool HasKey(string name) {
		
		return PlayerPrefs.HasKey(name);

	}

	public static void ResetGame() {

		if (Game.DISABLE_SAVING == false) {

			if (Game.DEBUG_BUILD) {

				Debug.Log("PersistentData - ResetGame()");

			}

			// Values to keep are captured before DeleteAll, since the getters used here read
			// PlayerPrefs and would no longer find them after the wipe.
			GameLanguage languageSelection = Game.GetSelectedLanguage();
			int unlockedChaptersEPOne = Game.GetUnlockedChapters(Episode.EPISODE_ONE);
			int unlockedChaptersEPTwo = Game.GetUnlockedChapters(Episode.EPISODE_TWO);
			bool episodeTwoUnlocked = Game.episodes[Episode.EPISODE_TWO].unlocked;
			string currentLevel = GetString(CURRENT_LEVEL);
			int temp_voiceSoundsDisabled = GetInt(VOICE_SOUNDS_DISABLED);
			var temp_promoID = GetString(PROMOTION_LAST_ID);
			PlayerPrefs.DeleteAll();

			// Written back through the normal setters and Game helpers after the wipe; episode two
			// is unlocked again only when it was unlocked before the reset.
			Game.SetSelectedLanguage(languageSelection);
			Game.UnlockChapter(unlockedChaptersEPOne);
			Game.UnlockChapter(unlockedChaptersEPTwo);
			SetString(CURRENT_LEVEL, currentLevel);
			SetInt(VOICE_SOUNDS_DISABLED, temp_voiceSoundsDisabled);
			SetString(PROMOTION_LAST_ID, temp_promoID);

			if (episodeTwoUnlocked) {

				Game.UnlockEpisode(Episode.EPISODE_TWO);

			}

		}
		
	}

}
