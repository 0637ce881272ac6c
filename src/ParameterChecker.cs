/*
 * Checks one condition about the running game when its object wakes and, if the condition holds,
 * performs one configured action. Awake turns the inspector-chosen ParameterOption into a single
 * boolean, reading global Game state, the Dolby controller, the selected language or Android
 * immersive mode. Only a true result reaches TakeAction. TakeAction then destroys the object,
 * toggles or re-materials its renderer, fires a click command, or asks a level manager to load a
 * scene. The check runs once, at Awake, so later changes in that state are never re-evaluated by
 * this component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ParameterChecker : MonoBehaviour {

	/// <summary>
	/// Conditions the object can test; most appear as a condition and its negation, so the same
	/// action can be tied to either outcome.
	/// </summary>
	enum ParameterOption {

		ON_EPISODE_TWO_LOCKED,
		ON_EPISODE_TWO_UNLOCKED,
		ON_DOLBY_AVAILABLE,
		ON_DOLBY_UNAVAILABLE,
		ON_PC,
		NOT_ON_PC,
		EPISODIC_GAME,
		FULL_GAME,
		CHAPTER_SELECT_MOBILE,
		CHAPTER_SELECT_PC,
		CHAPTER_SELECT_MERGED,
		NOT_CHAPTER_SELECT_MOBILE,
		NOT_CHAPTER_SELECT_PC,
		NOT_CHAPTER_SELECT_MERGED,
		ON_CONSOLE,
		NOT_ON_CONSOLE,
		RENRINEX_SPLASH,
		NOT_RENRINEX_SPLASH,
		RENRINEX_MERIDIAN_SPLASH,
		NOT_RENRINEX_MERIDIAN_SPLASH,
		RENRINEX_MERIDIAN_PELLARA_SPLASH,
		NOT_RENRINEX_MERIDIAN_PELLARA_SPLASH,
		IS_SOLRONIA,
		IS_NOT_SOLRONIA,
		IS_DORROTIX,
		IS_NOT_DORROTIX,
		IS_APPLE_TV,
		IS_NOT_APPLE_TV,
		IS_CURRENT_LANGUAGE,
		IS_NOT_CURRENT_LANGUAGE,
		IS_ANDROID_AND_IMMERSIVE,
		IS_ANDROID_AND_NOT_IMMERSIVE

	};

	/// <summary>
	/// What to do once the condition passes; the scene-loading entries need a level manager to be
	/// found in TakeAction or they do nothing.
	/// </summary>
	enum ActionOptions {

		DESTROY_GAMEOBJECT,
		GO_TO_EPISODE_SCENE,
		GO_TO_EP_TWO_TITLE,
		GO_TO_EP_TWO_MONTAGE,
		ENABLE_RENDERER,
		DISABLE_RENDERER,
		GO_TO_SCENE,
		GO_TO_SCENE_LEVEL_MANAGER,
		CLICK_OBJECT,
		ASSIGN_MATERIAL

	};

	//-----------------------------------------------------
	[SerializeField] private ParameterOption parameterToCheck = ParameterOption.ON_EPISODE_TWO_LOCKED;
	[SerializeField] private ActionOptions actionToTake = ActionOptions.DESTROY_GAMEOBJECT;
	/// <summary>
	/// Only the language cases read languageToCheck, only the two GO_TO_SCENE actions read
	/// goToScene, only CLICK_OBJECT reads objToClick and only ASSIGN_MATERIAL reads matToSet; every
	/// other combination ignores them.
	/// </summary>
	[SerializeField] private GameLanguage languageToCheck = GameLanguage.ENGLISH;
	[SerializeField] private string goToScene;
	[SerializeField] private ClickableObject objToClick = null;
	[SerializeField] private Material matToSet = null;

	//=====================================================
	// PUBLIC METHODS AND FUNCTIONS
	//=====================================================

	//=====================================================
	// PRIVATE METHODS AND FUNCTIONS
	//=====================================================
	//-----------------------------------------------------
	private void Awake() {
		
		// Unity still calls Awake on a component unchecked in the inspector, so a disabled checker
		// removes itself here instead of evaluating and acting.
		if (enabled == false) {
			
			Destroy(this);
			
			return;

		}

		// Starts false so that any case leaving it untouched, and the default branch, results in
		// no action.
		bool hasPassed = false;
		bool isAndroidImmersive = false;

		switch (parameterToCheck) {
			
			case ParameterOption.ON_EPISODE_TWO_UNLOCKED:
				
				hasPassed = Game.episodes[Episode.EPISODE_TWO].unlocked;

				break;
			
			case ParameterOption.ON_EPISODE_TWO_LOCKED:
				
				hasPassed = !Game.episodes[Episode.EPISODE_TWO].unlocked;

				break;
			
			case ParameterOption.ON_DOLBY_AVAILABLE:
				
				// With no Dolby controller present the available check stays false, while the
				// unavailable check below counts a missing controller as unavailable.
				if (DolbyController.Instance != null) {
					
					hasPassed = DolbyController.Instance.IsInitialized;

				}

				break;
			
			case ParameterOption.ON_DOLBY_UNAVAILABLE:
				
				if (DolbyController.Instance != null) {
					
					hasPassed = !DolbyController.Instance.IsInitialized;

				} else {
					
					hasPassed = true;

				}

				break;
			
			case ParameterOption.ON_PC:
				
				hasPassed = (Game.VERSION == VersionType.PC);

				break;
			
			case ParameterOption.NOT_ON_PC:
				
				hasPassed = (Game.VERSION != VersionType.PC);

				break;
			
			case ParameterOption.EPISODIC_GAME:
				
				hasPassed = (Game.GAME_TYPE == GameType.EPISODIC);

				break;
			
			case ParameterOption.FULL_GAME:
				
				hasPassed = (Game.GAME_TYPE == GameType.FULL_GAME);

				break;
			
			case ParameterOption.CHAPTER_SELECT_MOBILE:
				
				hasPassed = (Game.CHAPTER_SELECTION_TYPE == ChapterSelectionType.MOBILE);

				break;
			
			case ParameterOption.CHAPTER_SELECT_PC:
				
				hasPassed = (Game.CHAPTER_SELECTION_TYPE == ChapterSelectionType.PC);

				break;
			
			case ParameterOption.CHAPTER_SELECT_MERGED:
				
				hasPassed = (Game.CHAPTER_SELECTION_TYPE == ChapterSelectionType.MERGED);

				break;
			
			case ParameterOption.NOT_CHAPTER_SELECT_MOBILE:
				
				hasPassed = (Game.CHAPTER_SELECTION_TYPE != ChapterSelectionType.MOBILE);

				break;
			
			case ParameterOption.NOT_CHAPTER_SELECT_PC:
				
				hasPassed = (Game.CHAPTER_SELECTION_TYPE != ChapterSelectionType.PC);

				break;
			
			case ParameterOption.NOT_CHAPTER_SELECT_MERGED:
				
				hasPassed = (Game.CHAPTER_SELECTION_TYPE != ChapterSelectionType.MERGED);

				break;
			
			case ParameterOption.ON_CONSOLE:
				
				// Console means exactly the XBOX, PLAYSTATION or OUYA versions; NOT_ON_CONSOLE
				// below is the exact negation of this expression.
				hasPassed = ((Game.VERSION == VersionType.XBOX) || (Game.VERSION == VersionType.PLAYSTATION) || (Game.VERSION == VersionType.OUYA));

				break;
			
			case ParameterOption.NOT_ON_CONSOLE:
				
				hasPassed = (!((Game.VERSION == VersionType.XBOX) || (Game.VERSION == VersionType.PLAYSTATION) || (Game.VERSION == VersionType.OUYA)));

				break;
			
			case ParameterOption.RENRINEX_SPLASH:
				
				hasPassed = (Game.SPLASH_TYPE == SplashScreens.RENRINEX);

				break;
			
			case ParameterOption.NOT_RENRINEX_SPLASH:
				
				hasPassed = (Game.SPLASH_TYPE != SplashScreens.RENRINEX);

				break;
			
			case ParameterOption.RENRINEX_MERIDIAN_SPLASH:
				
				hasPassed = (Game.SPLASH_TYPE == SplashScreens.RENRINEX_MERIDIAN);

				break;
			
			case ParameterOption.NOT_RENRINEX_MERIDIAN_SPLASH:
				
				hasPassed = (Game.SPLASH_TYPE != SplashScreens.RENRINEX_MERIDIAN);

				break;
			
			case ParameterOption.RENRINEX_MERIDIAN_PELLARA_SPLASH:
				
				hasPassed = (Game.SPLASH_TYPE == SplashScreens.PELLARA_RENRINEX_MERIDIAN);

				break;
			
			case ParameterOption.NOT_RENRINEX_MERIDIAN_PELLARA_SPLASH:
				
				hasPassed = (Game.SPLASH_TYPE != SplashScreens.PELLARA_RENRINEX_MERIDIAN);

				break;
			
			case ParameterOption.IS_SOLRONIA:
				
				hasPassed = (Game.VERSION == VersionType.SOLRONIA);

				break;
			
			case ParameterOption.IS_NOT_SOLRONIA:
				
				hasPassed = (Game.VERSION != VersionType.SOLRONIA);

				break;
			
			case ParameterOption.IS_APPLE_TV:
				
				hasPassed = (Game.VERSION == VersionType.APPLE_TV);

				break;
			
			case ParameterOption.IS_NOT_APPLE_TV:
				
				hasPassed = (Game.VERSION != VersionType.APPLE_TV);

				break;

			case ParameterOption.IS_CURRENT_LANGUAGE:
				
				// Compares against the inspector's languageToCheck, e.g. with ENGLISH set it
				// passes only while the selected language is ENGLISH.
				hasPassed = (Game.GetSelectedLanguage() == languageToCheck);

				break;

			case ParameterOption.IS_NOT_CURRENT_LANGUAGE:
				
				hasPassed = (Game.GetSelectedLanguage() != languageToCheck);

				break;
			
			case ParameterOption.IS_DORROTIX:
			
			case ParameterOption.IS_NOT_DORROTIX:

				break;

			case ParameterOption.IS_ANDROID_AND_IMMERSIVE:

				// The result comes from ImmersiveMode.ContainsCurrentActivity; the NOT case below
				// inverts the same call.
				isAndroidImmersive = ImmersiveMode.ContainsCurrentActivity();
				hasPassed = isAndroidImmersive;
				break;

			case ParameterOption.IS_ANDROID_AND_NOT_IMMERSIVE:
				
				isAndroidImmersive = ImmersiveMode.ContainsCurrentActivity();
				hasPassed = !isAndroidImmersive;
				break;

			default:

				// Reached only for an enum value with no case here, such as one added to
				// ParameterOption without a branch; it logs with the object as context and
				// hasPassed stays false.
				Debug.LogError("(" + GetType() + ") - Error: Unknown event: \"" + parameterToCheck.ToString() + "\" on object \"" + name + "\"", gameObject);

				break;

		}

		// If the parameters were passed, take action.
		if (hasPassed == true) {
			
			TakeAction();

		}

	}

	private void TakeAction() {

		// Looked up on the main camera only; when there is no main camera or it lacks a
		// MenuLevelManager, the menu scene actions below quietly do nothing.
		MenuLevelManager menuLevelManager = null;
		
		if (Camera.main != null) {

			menuLevelManager = Camera.main.GetComponent<MenuLevelManager>();

		}

		switch (actionToTake) {
			
			case ActionOptions.DESTROY_GAMEOBJECT:		// Destroy this gameObject.
				
				// Removes the whole object at the end of the frame, this checker included.
				Destroy(gameObject);

				break;

			case ActionOptions.GO_TO_EPISODE_SCENE:		// Go to episode scene.
				
				if (menuLevelManager) {
					
					menuLevelManager.LoadNewLevel("episodes", true);

				}

				break;

			case ActionOptions.GO_TO_EP_TWO_TITLE:		// Go to episode 2 Title scene.
				
				if (menuLevelManager) {
					
					// The scene name comes from the episode two entry in Game.episodes, as does
					// the montage scene in the next case.
					menuLevelManager.LoadNewLevel(Game.episodes[Episode.EPISODE_TWO].titleScene, true);

				}

				break;

			case ActionOptions.GO_TO_EP_TWO_MONTAGE:	// Go to episode 2 montage scene.
				
				if (menuLevelManager) {
					
					menuLevelManager.LoadNewLevel(Game.episodes[Episode.EPISODE_TWO].montageScene, true);
				
				}

				break;

			case ActionOptions.GO_TO_SCENE:				// Go to a given scene (for use with MenuLevelManager).
				
				if (menuLevelManager) {
					
					menuLevelManager.LoadNewLevel(goToScene, true);

				}

				break;

			case ActionOptions.GO_TO_SCENE_LEVEL_MANAGER:	// Go to a given scene (for use with LevelManager).
				
				// Unlike GO_TO_SCENE, this searches the whole scene for any LevelManager instead
				// of the main camera, and loads the same goToScene name.
				LevelManager levelManager = GameObject.FindObjectOfType<LevelManager>();
				
				if (levelManager) {
					
					levelManager.LoadNewLevel(goToScene, true);

				}
				
				break;

			case ActionOptions.ENABLE_RENDERER:			// Enables Renderer.
				
				// Each renderer action checks for a Renderer on this object first, so a missing
				// renderer is silently skipped.
				if (GetComponent<Renderer>() != null) {
					
					GetComponent<Renderer>().enabled = true;

				}

				break;

			case ActionOptions.DISABLE_RENDERER:		// Disables Renderer.
				
				if (GetComponent<Renderer>() != null) {
					
					GetComponent<Renderer>().enabled = false;

				}

				break;

			case ActionOptions.CLICK_OBJECT:			// Clicks a given Clickable.
				
				if (objToClick != null) {
					
					// Builds a command string from the target's name, e.g. a target named door
					// yields click=door, and hands it to the static
					// ClickableObject.ExecuteCommands; a null target does nothing.
					ClickableObject.ExecuteCommands("click=" + objToClick.name);
				
				}

				break;

			case ActionOptions.ASSIGN_MATERIAL:			// Assign Material.
				
				Renderer renderer = GetComponent<Renderer>();
				
				if (renderer) {
					
					renderer.material = matToSet;

				}

				break;

			default:

				Debug.LogError("Error: Unknown event: \"" + parameterToCheck.ToString() + "\" (" + GetType() + ")");

				break;

		}

	}

}
