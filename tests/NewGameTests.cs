/*
 * Boots the game, starts a 4x3 round with rotation and checks it in two phases. Before the tap
 * every piece lies in its own cell under the board's field container, wearing a sprite cut from
 * its segment of the picture; after the tap all twelve sit in the tray, shuffled and turned. The
 * per-piece checks compare the widget's corners with the overlap factor and scan each segment
 * texture's pixels against its atlas rectangle, so any change to how the picture is fitted, cut or
 * laid out fails here.
 */
using System.Linq;
using PuzzleGame.Game.Piece;
using PuzzleGame.Game.UI;
using UnityEngine;
using Xunit;
using static BoardHelpers;

public class NewGameTests
{
    /// <summary>
    /// A new 4x3 game with rotation: the picture is fitted to the grid and cut into one sprite per
    /// piece, the pieces lie solved until the tap, then fly into the tray shuffled and turned.
    /// </summary>
    [Fact]
    public void ANewGameCutsThePictureAndTheTapFliesThePiecesShuffledAndTurnedIntoTheTray()
    {
        // Booting without a folder gives a fresh persistent data folder, so no earlier save can
        // turn this into a resumed round.
        GameHarness.Boot();
        Start(0, 0, true);
        Texture2D picture = TextureWizard.originalTexture;
        Assert.Equal((PuzzleGrid.getGridPixelWidth(), PuzzleGrid.getGridPixelHeight()), (picture.width, picture.height));
        Assert.Same(picture, Board.hint.GetTexture());
        Assert.True(Board.tapPanel.activeInHierarchy);

        TextureMappingHelper cut = TextureWizard.helper;
        foreach (PuzzlePiece piece in Board.getPieces())
        {
            // Piece id i belongs at column i mod 4 and row i div 4, so piece 6 is checked at x 2,
            // y 1.
            int id = piece.getID(), x = PuzzleGrid.indexToX(id), y = PuzzleGrid.indexToY(id);
            AssertAt(x, y, piece);
            Assert.Same(Board.containerField, piece.getGo().transform.parent);
            UISprite sprite = piece.getGo().GetComponentsInChildren<UISprite>().First();
            Assert.Equal("piece" + id, sprite.spriteName);
            Assert.Same(Board.GetAtlas(TextureWizard.GetSegmentIndex(id)), sprite.atlas);
            // On screen the sprite reaches over the neighbours by the overlap, on inner sides only.
            Vector3[] cell = piece.getGo().GetComponent<UIWidget>().worldCorners, shown = sprite.worldCorners;
            // With NGUI corners ordered from bottom-left, index 0 is the bottom-left and 2 the
            // top-right. For a cell 100 units wide and an overlap of 0.25, m is 25, so an inner
            // piece's sprite spreads 25 past each side that has a neighbour.
            float m = (cell[2].x - cell[0].x) * Board.getOverlap();
            Assert.Equal(cell[0].x - (x > 0 ? m : 0), shown[0].x, 4);
            Assert.Equal(cell[0].y - (y > 0 ? m : 0), shown[0].y, 4);
            Assert.Equal(cell[2].x + (x < PuzzleGrid.X - 1 ? m : 0), shown[2].x, 4);
            Assert.Equal(cell[2].y + (y < PuzzleGrid.Y - 1 ? m : 0), shown[2].y, 4);

            // The sprite's rectangle (y from the texture's top) holds every opaque pixel of the
            // piece's cell and nothing beyond the cell.
            UISpriteData rect = sprite.atlas.GetSprite(sprite.spriteName);
            Texture2D texture = TextureWizard.getSegmentTexture(id);
            Color32[] pixels = texture.GetPixels32();
            Vector2 core = cut.getPieceStart(x, y);
            // The piece's square in its segment starts extraSize before the core start on both
            // axes. With pieceSize 64 and extraSize 16, the square is 96 pixels wide, from 16 left
            // of and 16 below the core.
            int left = (int)core.x - cut.extraSize, bottom = (int)core.y - cut.extraSize, size = cut.pieceSize + 2 * cut.extraSize;
            // rect.y counts from the texture's top, while bottom counts from its foot. On a
            // 512-high texture with bottom 100 and size 96, top is 316.
            int top = texture.height - bottom - size;
            Assert.True(rect.x >= left && rect.x + rect.width <= left + size && rect.y >= top && rect.y + rect.height <= top + size, "sprite of piece " + id + " reaches out of its cell");
            int outside = 0;
            for (int py = bottom; py < bottom + size; py++)
            {
                for (int px = left; px < left + size; px++)
                {
                    // GetPixels32 stores rows from the bottom, so py indexes the array and fromTop
                    // flips it to match the sprite rectangle.
                    int fromTop = texture.height - 1 - py;
                    // Alpha above 127 counts as opaque, so faint antialiased edge pixels may fall
                    // outside the sprite.
                    if (pixels[py * texture.width + px].a > 127 && (px < rect.x || px >= rect.x + rect.width || fromTop < rect.y || fromTop >= rect.y + rect.height))
                    {
                        outside++;
                    }
                }
            }
            Assert.True(outside == 0, outside + " pixels of piece " + id + " lie outside its sprite");
        }

        GameHarness.Tap(GameHarness.View<GameView>().tapToContinue);
        GameHarness.Until(() => Board.isStartGame, 10f, "the pieces to fly into the tray");
        // The tray's order is read from the scroller's children, so an unshuffled tray would list
        // ids 0 to 11 in order.
        PuzzlePiece[] tray = Board.containerScrollerTransform.GetComponentsInChildren<Draggable>().Select(d => d.puzzlePiece).ToArray();
        Assert.Equal(12, tray.Length);
        Assert.NotEqual(Enumerable.Range(0, 12), tray.Select(p => p.getID()));
        Assert.True(tray.Select(p => p.pieceRotation.CurrentRotation).Distinct().Count() > 1, "the pieces are not turned at random");
        // The z angle is the clockwise turn taken from 360. A piece turned 90 degrees shows 270,
        // and one not turned shows 0 rather than 360 because of the modulo.
        Assert.All(tray, p => Assert.Equal((360 - p.pieceRotation.CurrentRotationInDegrees) % 360, ZAngle(p)));
    }
}
