/*
 * Builds a quad of two triangles covering width by height in the XY plane from the origin, with
 * UVs over the whole texture, and can later point those UVs at a sub-rectangle.
 */
using UnityEngine;

public static class MeshToolbox {
	public static Mesh CreatePlaneMesh( float width, float height ) {
		return CreatePlaneMesh( width, height, 0, 0 );
	}

	public static Mesh CreatePlaneMesh( float width, float height, float offsetX, float offsetY ) {
		var renderMesh = new Mesh();

		Vector3[] renderVertices = new Vector3[]{
			new Vector3( width, height, 0 ),
			new Vector3( width, 0, 0 ),
			new Vector3( 0, height, 0 ),
			new Vector3( 0, 0, 0 ),
		};
		Vector2[] renderTexCoords = new Vector2[]{
			new Vector2( 1, 1 ),
			new Vector2( 1, 0 ),
			new Vector2( 0, 1 ),
			new Vector2( 0, 0 ),
		};
		// The vertices run top-right, bottom-right, top-left, bottom-left, so triangles 0-1-2 and
		// 2-1-3 share the diagonal from vertex 1 to vertex 2.
		int[] renderTriangles = new int[]{
			0, 1, 2,
			2, 1, 3,
		};

		renderMesh.vertices = renderVertices;
		renderMesh.uv = renderTexCoords;
		renderMesh.triangles = renderTriangles; 
		renderMesh.RecalculateNormals();

		return renderMesh;
	}

	public static void RemapPlane( Mesh mesh, float minX, float minY, float maxX, float maxY ) {
		// The corners follow CreatePlaneMesh's vertex order. For example, min 0,0 and max 0.5,0.5
		// shows the lower-left quarter of the texture.
		Vector2[] renderTexCoords = new Vector2[]{
			new Vector2( maxX, maxY ),
			new Vector2( maxX, minY ),
			new Vector2( minX, maxY ),
			new Vector2( minX, minY ),
		};
		mesh.uv = renderTexCoords;
	}
}
