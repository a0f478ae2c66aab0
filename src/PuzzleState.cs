/*
 * Represents one puzzle's save as XML. Attributes hold the package, puzzle name, difficulty, seed,
 * flags and time spent, and an array holds the per-piece states. Load reads the file if it exists
 * and otherwise creates and writes a fresh state. AddPiece appends a new piece state or restores a
 * saved one onto its piece.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("PuzzleState")]
[XmlInclude(typeof(PuzzlePieceState))]
public class PuzzleState
{
    protected Puzzle _puzzle;

    [XmlAttribute("package")]
    public string packageName;

    [XmlAttribute("puzzle")]
    public string name;

    [XmlAttribute("difficulty")]
    public int mode;

    [XmlAttribute("seed")]
    public int seed;

    [XmlAttribute("completed")]
    public bool completed;

    [XmlAttribute("rotation")]
    public bool rotation;

    [XmlAttribute("filter")]
    public bool filterEnabled;

    [XmlAttribute("spentInGameTime")]
    public int spentInGameTime;

    [XmlElement("hint")]
    public bool hintVisible;

    [XmlArray("Pieces")]
    [XmlArrayItem("Piece")]
    public PuzzlePieceState[] pieces = new PuzzlePieceState[0];

	public PuzzleState()
    {
    }

    /// <summary>
    /// An id past the end grows the array by one slot, so ids must arrive in order 0, 1, 2 and so
    /// on. An existing entry is attached to the live piece and applied at once with Estate.
    /// </summary>
    public void AddPiece(int id, PuzzlePiece piece)
    {
        if (id >= pieces.Length)
        {
            var newArray = new PuzzlePieceState[pieces.Length + 1];

            for (var i = 0; i < pieces.Length; i++) 
            {
                newArray[i] = pieces[i];
            }

            pieces = newArray;

            pieces[id] = new PuzzlePieceState(piece);
        }
        else 
		{
			pieces[id].AttachPiece(piece);
			pieces[id].Estate();
        }
    }
		
	public void Update()
    {
		foreach(PuzzlePieceState piece in pieces)
        {
			piece.Update();
        }
    }
    
    public void Clean()
    {
    }

	public void Save(string path)
    {
		XmlSerializer serializer = new XmlSerializer(typeof(PuzzleState));

		// FileMode.Create overwrites any existing file.
		Stream stream = new FileStream(path, FileMode.Create);
        serializer.Serialize(stream, this);
        stream.Close();
	}
	
	public static PuzzleState Load(string path)
    {
		if (File.Exists(path))
        {
			XmlSerializer serializer = new XmlSerializer(typeof(PuzzleState));

			using Stream stream = new FileStream(path, FileMode.Open);
            var savedGameFile = serializer.Deserialize(stream) as PuzzleState;
			stream.Close();

            return savedGameFile;
        }

		// A missing file produces a new state with the current rotation setting and zero time,
		// written straight away so that the next load finds it.
		var newSavedGameFile = new PuzzleState();
		newSavedGameFile.rotation = GameState.GetRotation();
        newSavedGameFile.spentInGameTime = 0;
		newSavedGameFile.Save(path);

        return newSavedGameFile;
    }

	public static PuzzleState LoadFromText(string text)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(PuzzleState));
		return serializer.Deserialize(new StringReader(text)) as PuzzleState;
	}

	/// <summary>
	/// A non-zero seed is kept; only a zero seed is replaced with a random one.
	/// </summary>
	public void ResetSeed()
    {
		seed = seed == 0 ? Mathf.CeilToInt(UnityEngine.Random.Range(int.MinValue, int.MaxValue)) : seed;
	}
}
