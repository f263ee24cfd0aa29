using System;
using System.Drawing;


namespace Library {
//------------------------------------------------------------------------------

public static class Imaging {

	// Out scales each pixel's alpha row by row, from top_alpha/255 of it in the first row to
	// bottom_alpha/255 of it in the last. Fully transparent pixels stay transparent.
	public static void AlphaFade(Bitmap bitmap, ImagingFade fade, int top_alpha, int bottom_alpha) {
		int cx = bitmap.Width;
		int cy = bitmap.Height;
		int last_row = Math.Max(1, cy - 1);

		for (int y=0; y<cy; y++) {
			int row_alpha = top_alpha + (bottom_alpha - top_alpha)*y/last_row;
			for (int x=0; x<cx; x++) {
				Color c = bitmap.GetPixel(x, y);
				bitmap.SetPixel(x, y, Color.FromArgb(c.A*row_alpha/255, c));
				}
			}

		return;
		}

}

//------------------------------------------------------------------------------

} // namespace Library
