/*
 * Texture helper that scales a texture to a given width by sampling source pixels; the result has
 * no alpha channel (RGB24).
 */
using UnityEngine;

public static class TextureExtensions
{
	// Nearest-neighbour copy at the given width, keeping the aspect ratio.
	public static Texture2D ScaleToSize(this Texture2D texture, int width)
	{
		int height = texture.height * width / texture.width;
		Color[] source = texture.GetPixels();
		Color[] pixels = new Color[width * height];

		for (int y = 0; y < height; y++)
			for (int x = 0; x < width; x++)
				pixels[y * width + x] = source[y * texture.height / height * texture.width + x * texture.width / width];

		Texture2D result = new Texture2D(width, height, TextureFormat.RGB24, false);
		result.SetPixels(pixels);
		result.Apply();
		return result;
	}
}
