/*
 * Describes a save file by the parts of its name: package_image_difficulty, then optional
 * _completed and _rotation. A descriptor is either parsed from an existing path or built from the
 * current GameState.
 */
using System;
using System.IO;

public class SavedGameFile
{
	public string packageCode;
	public int image;
	public int difficulty;
	public bool rotation;
	public bool completed;
	public DateTime lastUpdated;

	public SavedGameFile() : this(GameState.PictureSetAlias, GameState.GetIndex(), GameState.Mode, GameState.GetRotation())
    {
    }

	public SavedGameFile(bool _completed) : this()
    {
		completed = _completed;
    }

	public SavedGameFile(bool _completed, bool _rotation) : this(_completed)
    {
		rotation = _rotation;
    }

	public SavedGameFile(string path, DateTime date) : this(path)
    {
        lastUpdated = date;
    }

	public SavedGameFile(string path)
    {
		var name = Path.GetFileNameWithoutExtension(path);
		// Splits on the underscore character: "abc_4_2_completed" gives package abc, image 4,
		// difficulty 2 and completed true.
		string[] parse = name.Split("_"[0]);
		packageCode = parse[0];
		image = int.Parse(parse[1]);
		difficulty = int.Parse(parse[2]);
		completed = name.IndexOf("completed") != -1;
		rotation = name.IndexOf("rotation") != -1;
    }

	public SavedGameFile(string _packageName, int _image, int _difficulty, bool rotation)
    {
		Update(_packageName, _image, _difficulty, rotation);
	}

    public void Update()
    {
        Update(GameState.PictureSetAlias, GameState.GetIndex(), GameState.Mode, GameState.GetRotation());
        setGameStateAsNew();
    }

    /// <summary>
    /// completed is cleared only when no file exists under the current name.
    /// </summary>
    private void setGameStateAsNew()
    {
        if (!System.IO.File.Exists(SaveGameManager.GetFullPath(GetFilename())))
        {
            completed = false;   
        }
    }

    public void Update(string _packageName, int _image, int _difficulty, bool _rotation)
    {
		packageCode = _packageName;
		image = _image;
		difficulty = _difficulty;
		rotation = _rotation;
	}

	/// <summary>
	/// Example: package abc, image 4, difficulty 2 and rotation only give "abc_4_2_rotation".
	/// </summary>
	public string GetFilename()
    {
		return packageCode + "_" + image + "_" + difficulty + (completed ? "_completed" : string.Empty) + (rotation ? "_rotation" : string.Empty);
	}
}
