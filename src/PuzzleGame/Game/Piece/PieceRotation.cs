/*
 * Turns pieces in clockwise quarter turns when rotation mode is on. A click advances the rotation,
 * gathers the piece's group under it, updates the shadow and tweens the piece. When the tween
 * finishes, the group is handed back through ReleaseRotatingGroup. Save-game and random setups set
 * the rotation directly and turn the transform without a tween or group handling.
 * RotationDirection values are used as degree counts and negated for the Z rotation.
 */
using UnityEngine;
using PuzzleGame.Game.Piece;
namespace PuzzleGame.Game.Piece
{
    public static class PieceRotationExtension
    {
        /// <summary>
        /// Cycles NORMAL, RIGHT90, RIGHT180, RIGHT270 and back to NORMAL. Any other value also maps
        /// to NORMAL.
        /// </summary>
        public static RotationDirection Next(this RotationDirection myEnum)
        {
            switch (myEnum)
            {
                case RotationDirection.NORMAL:
                    return RotationDirection.RIGHT90;

                case RotationDirection.RIGHT90:
                    return RotationDirection.RIGHT180;

                case RotationDirection.RIGHT180:
                    return RotationDirection.RIGHT270;

                case RotationDirection.RIGHT270:
                    return RotationDirection.NORMAL;

                default:
                    return RotationDirection.NORMAL;
            }
        }

        /// <summary>
        /// Gives the signs for the shadow offset on the left, right, bottom and top anchors.
        /// UpdateShadow scales them, so NORMAL with size 3 gives (3, 3, -3, -3).
        /// </summary>
        public static Vector4 GetDirectionVector(this RotationDirection myEnum)
        {
            switch (myEnum)
            {
                case RotationDirection.NORMAL:
                    return new Vector4(1, 1, -1, -1);

                case RotationDirection.RIGHT90:
                    return new Vector4(1, 1, 1, 1);

                case RotationDirection.RIGHT180:
                    return new Vector4(-1, -1, 1, 1);

                case RotationDirection.RIGHT270:
                    return new Vector4(-1, -1, -1, -1);

                default:
                    return new Vector4(1, 1, -1, -1);
            }
        }

        /// <summary>
        /// Ignores its receiver. The upper bound of Random.Range for ints is exclusive, so the
        /// result is 0, 90, 180 or 270 degrees.
        /// </summary>
        public static RotationDirection GetRandomRotationDirection(this RotationDirection myEnum)
        {
            return (RotationDirection)(90 * UnityEngine.Random.Range(0, 4));
        }
    }

    public class PieceRotation : MonoBehaviour {

        float rotationTime = 0.1f;
        public bool IsRotating { get; set; }
        RotationDirection _currentRotation;
        public bool IsRightRotation { get { return CurrentRotation == RotationDirection.NORMAL; } }
        public RotationDirection CurrentRotation { get { return _currentRotation; } }
        public int CurrentRotationInDegrees { get { return (int)_currentRotation; } }
        TweenRotation tween;
        PuzzlePiece _puzzlePiece;
        PuzzlePieceSprite _sprite;
        PiecesGroup _group { get { return _puzzlePiece.getGroup(); } }

        public void Dispose()
        {
            _puzzlePiece = null;
            _sprite = null;
            if (tween != null)
            {
                tween.onFinished.Clear();
                tween = null;
            }
        }

        public void Init(PuzzlePiece puzzlePiece, PuzzlePieceSprite sprite, PiecesGroup group)
        {
            _puzzlePiece = puzzlePiece;
            _sprite = sprite;
        }

        /// <summary>
        /// IsRotating blocks repeated clicks for 0.1 seconds via Invoke, the same length as
        /// rotationTime.
        /// </summary>
        void OnClick()
        {
            if (GameState.GetRotation() && !IsRotating)
            {
                IsRotating = true;
                Invoke("ReleaseRotation", 0.1f);
                RotatePiece(_currentRotation);
            }
        }

        void ReleaseRotation()
        {
            IsRotating = false;
        }

        public void RotatePiece(RotationDirection rotationDirection)
        {
            // Rotation needs the piece on the field with drag enabled. RotateGroup disables drag
            // on every member until release, so a turn in progress blocks another.
            if (!_puzzlePiece.draggable.isDisabled && _puzzlePiece.onField)
            {
                _currentRotation = _currentRotation.Next();
                _group.RotateGroup(_puzzlePiece);
                _sprite.RotatePiece();
                PlayRotationTween();
            }
        }

        public void RotateRandom()
        {
            if (GameState.GetRotation())
            {
                RotateBySaveGame(_currentRotation.GetRandomRotationDirection());
            }
        }

        public void RotateBySaveGame(RotationDirection rotationDirection)
        {
            if (GameState.GetRotation())
            {
                _currentRotation = rotationDirection;
                // NORMAL needs no turn. Rotate adds to the current orientation, so this reaches
                // the saved angle only from an unrotated transform.
                if (!IsRightRotation)
                {
                    _puzzlePiece.getTransform().Rotate(Vector3.forward * (-CurrentRotationInDegrees));
                    _sprite.RotatePiece();
                }
            }
        }

        /// <summary>
        /// Only records the rotation and refreshes the shadow, because the transform already turned
        /// with its group parent.
        /// </summary>
        public void RotateByGroup(RotationDirection rotationDirection)
        {
            if (GameState.GetRotation())
            {
                _currentRotation = rotationDirection;
                _sprite.RotatePiece();
            }
        }

        public void RotateToNormal()
        {
            if (GameState.GetRotation())
            {
                _currentRotation = RotationDirection.NORMAL;
                // Sets the orientation outright, unlike the relative Rotate used for saved games.
                _puzzlePiece.getTransform().rotation = Quaternion.identity;
                _sprite.RotatePiece();
            }
        }

        void PlayRotationTween()
        {
            // Tweens to an absolute angle, so RIGHT270 targets Euler(0, 0, -270). Quaternion lerp
            // takes the shorter path there.
            tween = TweenRotation.Begin(_puzzlePiece.getGo(), rotationTime, Quaternion.Euler(Vector3.forward * (-CurrentRotationInDegrees)));
            tween.quaternionLerp = true;
            tween.SetOnFinished(new EventDelegate(OnTweenFinished));
        }

        void OnTweenFinished()
        {
            _group.ReleaseRotatingGroup();
        }

        void OnDestroy()
        {
            if (tween != null)
            {
                tween.onFinished.Clear();
                tween = null;
            }
        }
    }
}
