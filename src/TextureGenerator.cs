/*
 * Builds point-filtered, edge-clamped textures from a color array, or from a height grid mapped to
 * grayscale.
 */
using UnityEngine;

public static class TextureGenerator 
{

	public static Texture2D TextureFromColourMap(Color[] colorMap, int width, int height) {
		Texture2D texture = new Texture2D (width, height);
		texture.filterMode = FilterMode.Point;
		texture.wrapMode = TextureWrapMode.Clamp;
		texture.SetPixels (colorMap);
		texture.Apply ();
		return texture;
	}

	public static Texture2D TextureFromHeightMap(float[,] heightMap) {
		int width = heightMap.GetLength(0);
		int height = heightMap.GetLength (1);

		Color[] colourMap = new Color[width * height];
		for (int y = 0; y < height; y++) {
			for (int x = 0; x < width; x++) {
				// Row-major index over rows of width; a height of 0 gives black and 1 gives white,
				// and Color.Lerp clamps values outside 0..1.
				colourMap [y * width + x] = Color.Lerp (Color.black, Color.white, heightMap [x, y]);
			}
		}
		return TextureFromColourMap (colourMap, width, height);
	}
}
