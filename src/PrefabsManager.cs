/*
 * Loads UI prefabs from Resources by feature. GetPrefabPath maps each enum value to a path
 * relative to a Resources folder, without an extension, and LoadPrefab loads it as a GameObject.
 * The result is null when loading throws or when the asset is missing or is not a GameObject.
 * Callers such as the yes/no dialog controller pass the returned prefab straight to instantiation.
 * The paths are plain strings, so renaming or moving a prefab asset means updating the matching
 * case by hand, and nothing checks this at compile time.
 */
using UnityEngine;

public static class PrefabsManager
{
    #region Enums

    /// <summary>
    /// Each of these 19 values has a case in GetPrefabPath; a new value needs one too, or it falls
    /// to the default and gets an empty path.
    /// </summary>
    public enum PREFABS_FEATURES
    {
        GAME_VIEW,
        SETTINGS_DIALOG,
        VIDEO_DIALOG,
        QUIT_DIALOG,
        PROGRESS_VIEW,
        WIN_DIALOG,
        TUTORIAL_VIEW,
        LOADING_VIEW,
		STORE_VIEW,
        MAIN_MENU_VIEW,
        PAGE_ITEM,
        STORE_SET_SECTION,
		STORE_PACKAGE_ITEM,
        START_GAME_VIEW,
        RESTART_DIALOG,
        INFO_DIALOG,
        YES_NO_DIALOG,
        RATEUS_DIALOG,
		GO_NEXT_VIEW,
    }

    #endregion

    #region Methods

    /// <summary>
    /// Loads the prefab.
    /// </summary>
    /// <param name="feature"><see cref="PREFABS_FEATURES"/> Prefebs feature.</param>
    public static GameObject LoadPrefab(PREFABS_FEATURES feature)
    {
        GameObject prefab;
        try
        {
            string prefabPath = GetPrefabPath(feature);
            // The as cast yields null both when nothing is found and when the asset is not a
            // GameObject.
            prefab = Resources.Load(prefabPath) as GameObject;
        }
        catch (System.Exception)
        {
            // Any exception from the path lookup or the load is swallowed and reported as null, so
            // callers have to check for null.
            return null;
        }
        return prefab;
    }

    /// <summary>
    /// Gets the prefab path.
    /// </summary>
    /// <returns>The prefab path.</returns>
    /// <param name="feature"><see cref="PREFABS_FEATURES"/> Prefebs feature.</param>
    private static string GetPrefabPath(PREFABS_FEATURES feature)
    {
        // Stays empty for any value without a case, including integers cast to the enum.
        string path = string.Empty;

        switch (feature)
        {
            case PREFABS_FEATURES.GAME_VIEW:
                path = "Prefabs/UI/Game/GameView";
                break;

            case PREFABS_FEATURES.PROGRESS_VIEW:
                path = "Prefabs/UI/Game/ProgressView";
                break;

            case PREFABS_FEATURES.SETTINGS_DIALOG:
                path = "Prefabs/UI/MainMenu/SettingsDialog";
                break;

            case PREFABS_FEATURES.VIDEO_DIALOG:
                path = "Prefabs/UI/MainMenu/VideoDialog";
                break;

            case PREFABS_FEATURES.QUIT_DIALOG:
                path = "Prefabs/UI/QuitViewDialog";
                break;

            case PREFABS_FEATURES.WIN_DIALOG:
                path = "Prefabs/UI/Game/WinDialog";
                break;

            case PREFABS_FEATURES.TUTORIAL_VIEW:
                path = "Prefabs/UI/Game/TutorialView";
                break;

            case PREFABS_FEATURES.MAIN_MENU_VIEW:
                path = "Prefabs/UI/MainMenu/MainMenuView";
                break;

            case PREFABS_FEATURES.LOADING_VIEW:
                // This path does not follow the enum name, so search for the enum value rather
                // than the asset name.
                path = "Prefabs/UI/Loading";
                break;

            case PREFABS_FEATURES.PAGE_ITEM:
                path = "Prefabs/UI/MainMenu/PageItem";
                break;

	        case PREFABS_FEATURES.STORE_PACKAGE_ITEM:
		        path = "Prefabs/UI/Store/StorePackageItem";
		        break;

	        case PREFABS_FEATURES.STORE_SET_SECTION:
				path = "Prefabs/UI/Store/StoreSetSection";
				break;

			case PREFABS_FEATURES.STORE_VIEW:
				path = "Prefabs/UI/Store/StoreView";
				break;

            case PREFABS_FEATURES.START_GAME_VIEW:
                path = "Prefabs/UI/MainMenu/StartGameView";
                break;

            case PREFABS_FEATURES.RESTART_DIALOG:
                path = "Prefabs/UI/RestartDialog";
                break;

            case PREFABS_FEATURES.INFO_DIALOG:
                path = "Prefabs/UI/InfoDialog";
                break;

            case PREFABS_FEATURES.YES_NO_DIALOG:
                path = "Prefabs/UI/YesNoDialog";
                break;

            case PREFABS_FEATURES.RATEUS_DIALOG:
                path = "Prefabs/UI/RateUsDialog";
                break;

			case PREFABS_FEATURES.GO_NEXT_VIEW:
				path = "Prefabs/UI/Game/GoNextView";
                break;

            default:
                break;
        }

        return path;
    }

    #endregion Methods
}
