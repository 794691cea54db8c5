using UnityEngine;

/// <summary>
/// Draws straight lines into a texture; the caller applies the texture.
/// </summary>
public static class BresenhamLine
{
	/// <summary>
	/// Each point of the line from line.a to line.b (rounded to pixels) is drawn as a
	/// thickness x thickness square centred on it; pixels outside the texture are skipped.
	/// </summary>
	public static void drawLineOnTexture(Texture2D tex, Line line, Color color, int thickness)
	{
		int x0 = Mathf.RoundToInt(line.a.x);
		int y0 = Mathf.RoundToInt(line.a.y);
		int x1 = Mathf.RoundToInt(line.b.x);
		int y1 = Mathf.RoundToInt(line.b.y);
		
		int dx = Mathf.Abs(x1 - x0);
		int dy = -Mathf.Abs(y1 - y0);
		int sx = x0 < x1 ? 1 : -1;
		int sy = y0 < y1 ? 1 : -1;
		int err = dx + dy;
		
		while (true) {
			drawSquare(tex, x0, y0, color, thickness);
			if (x0 == x1 && y0 == y1)
				break;
			int e2 = 2 * err;
			if (e2 >= dy) {
				err += dy;
				x0 += sx;
			}
			if (e2 <= dx) {
				err += dx;
				y0 += sy;
			}
		}
	}
	
	private static void drawSquare(Texture2D tex, int x, int y, Color color, int thickness)
	{
		int left = x - thickness / 2;
		int bottom = y - thickness / 2;
		for (int py = bottom; py < bottom + thickness; py++) {
			if (py < 0 || py >= tex.height)
				continue;
			for (int px = left; px < left + thickness; px++) {
				if (px >= 0 && px < tex.width)
					tex.SetPixel(px, py, color);
			}
		}
	}
}
