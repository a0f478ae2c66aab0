/*
 * Cuts one image into jigsaw-piece textures in small steps, so the work can be spread across
 * frames while reporting progress. LoadTexture crops the image and rescales it to the grid's pixel
 * size. StartTexturePreparation seeds Random, builds a TextureMappingHelper and pulls out a pixel
 * buffer. Each IncrementalPreparation call then draws one piece border into that buffer as two
 * transparent anti-aliased curves. After the last border, the buffer is flood-filled and split
 * into mappedTextures. All of this progress lives in static fields, so only one preparation runs
 * at a time and the calls must come in this order.
 */
using UnityEngine;

public static class TextureWizard {
	public const float opacityTreshold = 0.5f;
	public const float wooWidth = 1.0f;
	public static IntVector2 mappedTexturesCount = new IntVector2( 1, 1 );
	public static float wooSegmentLength = 3.0f;

	public static Texture2D originalTexture;
	public static Texture2D[] mappedTextures;
	public static IntVector2[] mappingOffsets;

	private static Texture2D _blankTexture;
	
	public static TextureMappingHelper helper;
	/// <summary>
	/// The number of straight sections each border curve is sampled into, set to half the piece
	/// size.
	/// </summary>
	public static int wooSegments;
	
	// TexturePreparation
	private static int _xPieces;
	private static int _yPieces;
	private static int _seed;
	private static string _path;
	private static Color32[] _pixels;
	/// <summary>
	/// The offset, twice the helper's extra size, between a border's cut curve and its parallel
	/// cover curve.
	/// </summary>
	private static int shift;
	private static int x;
	private static int y;
	/// <summary>
	/// Which of the two borders of piece x,y is being drawn. It starts at -1 so that the first
	/// increment lands on 0.
	/// </summary>
	private static int border;
	private static int _w;
	private static int _h;
	/// <summary>
	/// Because both start at 1, progress reads 1 before any preparation has begun.
	/// </summary>
	private static int stepsDone = 1;
	private static int stepsTotal = 1;
	private static bool finished = false;

	public static float PreparationProgress {
		get {
			// For example, a 4x3 grid gives 24 steps, so after 6 cuts this returns 0.25.
			return (float)stepsDone / stepsTotal;
		}
	}

	public static int GetSegmentIndex( int pieceId ) {
		return helper.GetSegmentIndex( pieceId );
	}

	public static Texture2D getSegmentTexture( int pieceId ) {
		int index = GetSegmentIndex( pieceId );
		return mappedTextures[index];
	}

	// Creation process

	public static void Reset() {
		finished = false;
		stepsDone = 0;
		stepsTotal = 1;
	}

	/// <summary>
	/// Needs mappedTextures to be set, which happens in FinalizePreparation.
	/// </summary>
	public static void Dispose() {
		_pixels = null;
		Object.Destroy( originalTexture );
		originalTexture = null;
		for( int i = 0; i < mappedTextures.Length; i++ ) {
			Object.Destroy( mappedTextures[i] );
			mappedTextures[i] = null;
		}
		mappedTextures = null;
	}

	/// <summary>
	/// Returns true when the last preparation used the same grid size, seed and path. The overlap
	/// is not compared.
	/// </summary>
	public static bool PreparationRequired( float overlap, int seed, string victimTexturePath ) {
		return
			_xPieces == PuzzleGrid.X && _yPieces == PuzzleGrid.Y &&
			_seed == seed &&
			_path == victimTexturePath;
	}

	public static void LoadTexture( Texture2D victimTexture, string victimTexturePath ) {
		_path = victimTexturePath;
		originalTexture = victimTexture.Crop( PuzzleGrid.X, PuzzleGrid.Y );
		TextureScale.Bilinear( originalTexture, PuzzleGrid.getGridPixelWidth(), PuzzleGrid.getGridPixelHeight() );
	}

	public static void StartTexturePreparation( float overlap, int seed ) {
		// Random state
		Random.InitState( _seed = seed );
		// Helper
		helper = new TextureMappingHelper( PuzzleGrid.X, PuzzleGrid.Y, overlap );
		// Woo constants
		wooSegments = (int)( helper.pieceSize / 2 );
		// Initialization
		_xPieces = PuzzleGrid.X;
		_yPieces = PuzzleGrid.Y;
		shift = helper.extraSize * 2;
		// Progress
		x = 0;
		y = 0;
		border = -1;
		_w = helper.width;
		_h = helper.height;
		stepsDone = 0;
		stepsTotal = PuzzleGrid.X * PuzzleGrid.Y * 2;
		// Go
		_pixels = helper.ExtractPixels( originalTexture );
	}

	public static void FinalizePreparation() {
		finished = true;

		// The flood fill starts at piece 1,1's start, moved back by the helper's extra size.
		Vector2 firstPieceZero = helper.getPieceStart( 1, 1 ) - new Vector2( helper.extraSize, helper.extraSize );
		_pixels = TextureManipulation.PuzzleFloodFillTexture( _pixels, _w, _h,
			(int)firstPieceZero.x, (int)firstPieceZero.y,
			opacityTreshold );
		mappedTextures = helper.InjectPixels( _pixels );
		_pixels = null;
	}

	public static bool IncrementalPreparation() {
		if( !finished ) {
			// Borders advance 0,1, then y, then x. A 2x2 grid cuts (0,0,0), (0,0,1), (0,1,0) and
			// so on for 8 calls, and the ninth call finalizes and returns true. Once finished,
			// calls return false until Reset.
			if( ++border >= 2 ) {
				border = 0;
				++y;
			}
			if( y >= _yPieces ) {
				y = 0;
				++x;
			}
			if( x < _xPieces ) {
				IncrementalCut();
			} else {
				FinalizePreparation();
				return true;
			}
		}
		return false;
	}

	private static void IncrementalCut() {
		// A border the helper reports as not needed is skipped, but it still counts as a step.
		if( helper.doNeedBorder( x, y, border ) ) {
			Vector2 localPieceStart = helper.getBorderStart( x, y, border );
			// Random.seed is passed as flip, so the current seed decides whether the tab is
			// mirrored.
			Vector2[] bezierParams = GenerateBezierParams( helper.pieceSize + 1, helper.extraSize,
				(int)localPieceStart.x, (int)localPieceStart.y,
				border, Random.seed, x + y + border );
			// The cover curve is moved across the edge. Border 0 runs along x and is shifted in y;
			// border 1 is rotated -90° and is shifted in x.
			Vector2[] bezierCoverParams = MoveParams( bezierParams, border == 0 ? 0 : shift, border == 1 ? 0 : shift );
			Vector2[] path = new Vector2[wooSegments + 1];
			Vector2[] pathCover = new Vector2[wooSegments + 1];
			for( int i = 0; i <= wooSegments; ++i ) {
				// Samples wooSegments + 1 points, with delta running from 0 to 1 inclusive.
				float delta = (float)i / wooSegments;
				path[i] = Bezier.xCurve( delta, bezierParams );
				pathCover[i] = Bezier.xCurve( delta, bezierCoverParams );
			}
			WuPath( path, Color.clear );
			// Drawn with ltr false, so this curve's coverage is painted on the other side of the
			// line.
			WuPath( pathCover, Color.clear, false );
		}
		++stepsDone;
	}

	public static void WuPath( Vector2[] path, Color color, bool ltr = true ) {
		int start = 0;
		Vector2 prevPath = new Vector2( 0, 0 );
		float angle = 0;
		bool needUpdate;
		float minAngle = 3;
		for( int i = start; i < path.Length - 1; ++i ) {
			angle = Vector2.Angle( path[i + 1] - path[start], prevPath );
			// Samples are merged into longer lines. A line is drawn at the first or last sample,
			// when the direction turns more than 3 degrees from the last drawn line, or when the
			// length reaches wooSegmentLength.
			needUpdate = (i == path.Length - 2) || (start == 0) || ( angle > minAngle || (path[start] - path[i + 1]).magnitude >= wooSegmentLength );
			if( needUpdate ) {
				prevPath = path[i + 1] - path[start];
				// After the first line, skipStart is 1, so the column a line shares with the
				// previous one is not painted twice.
				WuLine( path[start], path[i + 1], color, i > 0 ? 1 : 0, i + 1 == path.Length ? 1 : 0, ltr );
				start = i + 1;
			}
		}
	}

	public static void WuLine( Vector2 start, Vector2 end, Color color, int skipStart, int addEnd, bool ltr ) {
		// Steps along the dominant axis. For example, (0,0) to (10,3) uses x as main and y as
		// secondary.
		if( Mathf.Abs( start.x - end.x ) >= Mathf.Abs( start.y - end.y ) ) {
			WuLine( start, end, color, 0, 1, skipStart, addEnd, ltr );
		} else {
			WuLine( start, end, color, 1, 0, skipStart, addEnd, ltr );
		}
	}

	public static void WuLine( Vector2 start, Vector2 end, Color color, int main, int sec, int skipStart, int addEnd, bool outerLeft ) {
		float k = ( end[sec] - start[sec] ) / ( end[main] - start[main] );
		float b = start[sec] - k * start[main];
		int iterationSign = outerLeft ? 1 : -1;
		int from, to;
		if( start[main] <= end[main] ) {
			from = Mathf.FloorToInt( start[main] + skipStart );
			to = Mathf.CeilToInt( end[main] + addEnd );
			iterationSign = main < sec ? iterationSign : -iterationSign;
		} else {
			from = Mathf.FloorToInt( end[main] - addEnd );
			to = Mathf.CeilToInt( start[main] - skipStart );
			iterationSign = main < sec ? -iterationSign : iterationSign;
		}
		for( int delta = from; delta <= to; ++delta ) {
			float alphaGone = 1;
			// Paints from the line toward the iterationSign side. At 4.3 with sign +1, pixel 4 is
			// blended 0.7 and pixel 5 fully. At exactly 4.0, only pixel 4 is painted, fully.
			float secValue = b + delta * k;

			int secValueFixed = iterationSign > 0 ? Mathf.FloorToInt( secValue ) : Mathf.CeilToInt( secValue );
			float alpha = Mathf.Abs( secValue - secValueFixed );
			bool first = true;
			while( alphaGone > 0 ) {
				float print = first ? 1 - alpha : 1;
				// Puts the coordinates back in x,y order, whichever axis is main.
				Vector2 pos = sec > main ? new Vector2( delta, secValueFixed ) : new Vector2( secValueFixed, delta );
				Point( pos, color, print );
				alphaGone -= print;
				secValueFixed += iterationSign;
				first = false;
			}
		}
	}

	public static void Point( Vector2 position, Color color, float alpha ) {
		// Pixels outside the buffer are dropped here; the int overload does no bounds check.
		if( position.x >= 0 && position.x < _w && position.y >= 0 && position.y < _h ) {
			Point( _position( position ), color, alpha );
		}
	}

	public static void Point( int position, Color color, float alpha ) {
		_pixels[position] = Color32.Lerp( _pixels[position], color, alpha );
	}

	private static int _position( Vector2 position ) {
		// A row-major index with y rounded up, clamped into the buffer. For example, with _w 100,
		// (3,2) gives 203.
		return (int)Mathf.Clamp( Mathf.CeilToInt( position.y ) * _w + position.x , 0, _w * _h - 1);
	}

	/// <summary>
	/// Thirteen control points in unit space run from (0,0) to (1,0) with a tab in between,
	/// randomly shifted by up to ±0.1 in x and -0.2 to -0.4 in y. They are scaled before rotating,
	/// so _w lies along the edge and _h across it.
	/// </summary>
	private static Vector2[] GenerateBezierParams( int _w, int _h, int _x, int _y, int rotation, int flip, int seed ) {
		// Instantiate |\__/|
		float deltaX = ( Random.value - 0.5f ) * 0.2f;
		float deltaY = -0.2f - Random.value * 0.2f;
		Vector2[] parameters = {
			new Vector2( 0, 0 ),
			new Vector2( 0.25f + deltaX, deltaY ),
			new Vector2( 1 + deltaX, deltaY ),
			new Vector2( deltaX, deltaY ),
			new Vector2( 0.2f + deltaX, 0.7f + deltaY ),
			new Vector2( 0.2f + deltaX, 0.7f + deltaY ),
			new Vector2( 0.5f + deltaX, 0.7f + deltaY ),
			new Vector2( 0.8f + deltaX, 0.7f + deltaY ),
			new Vector2( 0.8f + deltaX, 0.7f + deltaY ),
			new Vector2( 1 + deltaX, deltaY ),
			new Vector2( deltaX, deltaY ),
			new Vector2( 0.75f + deltaX, deltaY ),
			new Vector2( 1, 0 ),
		};
		// Flip Y
		if( (flip % 4) >= 2 ) {
			parameters = FlipParamsY( parameters );
		}
		// Scale
		parameters = ScaleParams( parameters, _w, _h );
		// Rotate
		parameters = RotateParams( parameters, -90 * rotation );
		// Move
		parameters = MoveParams( parameters, _x, _y );
		// Carry on!
		return parameters;
	}

	private static Vector2[] FlipParamsY( Vector2[] arrayParams ){
		Vector2[] result = new Vector2[arrayParams.Length];
		for( int i = 0; i < arrayParams.Length; i++ ) {
			result [i] = new Vector2( arrayParams [i].x, -arrayParams [i].y );
		}
		return result;
	}

	private static Vector2[] MoveParams( Vector2[] arrayParams, int _x, int _y ){
		Vector2[] result = new Vector2[arrayParams.Length];
		for( int i = 0; i < arrayParams.Length; i++ ) {
			result [i] = new Vector2( arrayParams [i].x + _x, arrayParams [i].y + _y);
		}
		return result;
	}

	private static Vector2[] RotateParams( Vector2[] arrayParams, float degree ){
		// Unlike FlipParamsY and MoveParams, this and ScaleParams change the passed array in
		// place.
		for( int i = 0; i < arrayParams.Length; i++ ) {
			arrayParams [i] = arrayParams[i].Rotate( degree );
		}
		return arrayParams;
	}

	private static Vector2[] ScaleParams( Vector2[] arrayParams, int _w, int _h){
		for(int i = 0; i < arrayParams.Length; i++ ){
			arrayParams [i].x = arrayParams [i].x * _w;
			arrayParams [i].y = arrayParams [i].y * _h;
		}
		return arrayParams;
	}

	public static Texture2D GetBlankTexture() {
		if( _blankTexture == null ) {
			// Created on the first request and reused after that.
			_blankTexture = new Texture2D( 0, 0, TextureFormat.RGBA32, false );
		}
		return _blankTexture;
	}
}
