/*
 * Manages save files under the Saves folder of Unity's persistent data path, each with the save_v2
 * extension. The current state and its file descriptor are static and shared. The descriptor's
 * fields come from GameState, and the file name is built from them. GetState refreshes the
 * descriptor and loads or creates the file, and Save writes it back.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public static class SaveGameManager
{
	private static List<SavedGameFile> saves = new List<SavedGameFile>();

	public static PuzzleState state;
	public static SavedGameFile savedgame;

	public static SavedGameFile SavedGame
    {
		get {
			return savedgame;
		} 
	}

	private static string currentPath;

	private const string extension = "save_v2";
	private const string namePattern = "*.save_v2";

	private static bool initialized = false;

	private static string GetStoragePath()
    {
		return Path.Combine(Application.persistentDataPath, "Saves");
	}

	public static string GetFullPath(string filename) 
    {
		return Path.Combine(GetStoragePath(), filename) + "." + extension;
	}

    /// <summary>
    /// Creates the folder only once per run.
    /// </summary>
    public static void Initialize()
    {
        if (!initialized)
        {
			Directory.CreateDirectory(GetStoragePath());
            initialized = true;
        }
    }

    /// <summary>
    /// Rebuilds the list from the files on disk.
    /// </summary>
    public static List<SavedGameFile> LoadSavedGamesList()
    {
        Initialize();

        saves = new List<SavedGameFile>();
        
        DirectoryInfo dir = new DirectoryInfo(GetStoragePath());

        FileInfo[] info = dir.GetFiles(namePattern);

        foreach (var f in info) 
        {
            saves.Add(new SavedGameFile(f.FullName, f.LastWriteTimeUtc	));		
        }

		// Newest first.
		saves.Sort((SavedGameFile s1, SavedGameFile s2) => s2.lastUpdated.CompareTo(s1.lastUpdated));

        return saves;
    }

	/// <summary>
	/// Builds or refreshes the descriptor from GameState before loading, so the path matches the
	/// current picture, difficulty and rotation.
	/// </summary>
	public static PuzzleState GetState()
    {
		if (savedgame == null)
        {
			savedgame = new SavedGameFile();
        } 
        else
        {
			savedgame.Update();
		}

		currentPath = SaveGameManager.GetFullPath(savedgame.GetFilename());

		if (state != null) 
        {
            state.Clean();
        }

		state = PuzzleState.Load(currentPath);

		return state;
	}

    /// <summary>
    /// Copies the completed and rotation flags into the descriptor, so the file name carries them.
    /// The four flag variants of the file are deleted before writing, so a completed save replaces
    /// an uncompleted one.
    /// </summary>
    public static void Save()
    {
        if (state != null)
		{
			savedgame.completed = state.completed;
			savedgame.rotation = state.rotation;
            Remove(GameState.GetRotation());
			currentPath = SaveGameManager.GetFullPath(savedgame.GetFilename());
            state.Save(currentPath);
        }
    }

	public static void UpdateAndSave()
	{
		// state must already be loaded through GetState.
		state.Update();
        Save();
	}

    public static PuzzleState Reset(bool rotation) 
    {
        Remove(rotation);

        return GetState();
    }

    private static void Remove(SavedGameFile save) 
    {
		File.Delete(GetFullPath(save.GetFilename()));
    }

    private static void Remove(bool rotation)
    {
        // Deletes the file for each completed and rotation combination of the current picture and
        // difficulty.
        Remove(new SavedGameFile(false, false));
        Remove(new SavedGameFile(true, false));
        Remove(new SavedGameFile(false, true));
        Remove(new SavedGameFile(true, true));
    }
}
