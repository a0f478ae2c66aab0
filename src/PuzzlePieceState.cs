/*
 * Holds the XML-saved state of one piece: its id, container code, grid position and rotation.
 * Update copies these values from the live piece, and Estate applies them back.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlType("PuzzlePieceState")]
public class PuzzlePieceState
{
    protected PuzzlePiece _piece;

	[XmlAttribute("id")]
    public int id;

	[XmlAttribute("container")]
    public int container;

	[XmlElement("Position")]
	public Vector2 position;

	[XmlElement("Rotation")]
	public int rotation;

	public PuzzlePieceState()
    {
    }

    public PuzzlePieceState(PuzzlePiece piece)
    {
        AttachPiece(piece);
    }

    public void AttachPiece(PuzzlePiece piece)
    {
        _piece = piece; 
    }

	/// <summary>
	/// Starts from full transparency. A new game skips the saved container and position. Field
	/// pieces fade in with the shadow off until the fade tween finishes, while other pieces become
	/// opaque at once.
	/// </summary>
	public void Estate()
    {
        _piece.ChangeAplha(0);

        if (!GameState.isStartedNewGame)
        {
        _piece.putToContainer(container, true);
            _piece.setCoordinates(position);
        }

		_piece.pieceRotation.RotateBySaveGame((PuzzleGame.Game.Piece.RotationDirection)rotation);

	    if (container == 0)
	    {
            _piece.OffShadow();
	        _piece.PlayTweenAlpha();
	    }
	    else
	    {
            _piece.ChangeAplha(1);
        }
    }

	public void Update()
    {
        id = _piece.getID();
        position = _piece.getCoordinates();
        // Pieces in the overlay count as field pieces here, because putToOverlay sets onField.
        container = _piece.onField ? 0 : (_piece.isFiltered ? 2 : 1);
		rotation = _piece.pieceRotation.CurrentRotationInDegrees;
    }
}
