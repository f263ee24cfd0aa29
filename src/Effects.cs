using System;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace Library {
//------------------------------------------------------------------------------

public static class Effects {

	// A raised one-pixel bevel: light top and left edges, dark bottom and right ones.
	public static void Make3dEdge(Graphics g, Rectangle r) {
		Brush light_brush = new SolidBrush(Color.FromArgb(160, Color.White));
		g.FillRectangle(light_brush, r.X, r.Y, r.Width, 1);
		g.FillRectangle(light_brush, r.X, r.Y, 1, r.Height);
		light_brush.Dispose();

		Brush dark_brush = new SolidBrush(Color.FromArgb(160, Color.Black));
		g.FillRectangle(dark_brush, r.X, r.Bottom - 1, r.Width, 1);
		g.FillRectangle(dark_brush, r.Right - 1, r.Y, 1, r.Height);
		dark_brush.Dispose();

		return;
		}

	//------------

	// A translucent white gloss over the upper half of r, fading out downward, laid over what is
	// already drawn.
	public static void Make3dFace(Graphics g, Rectangle r) {
		Rectangle upper = new Rectangle(r.X, r.Y, r.Width, r.Height/2);
		// One pixel taller than the area it fills, so the gradient does not wrap at its foot.
		Brush gloss_brush = new LinearGradientBrush(
			new Rectangle(upper.X, upper.Y - 1, upper.Width, upper.Height + 2),
			Color.FromArgb(96, Color.White),
			Color.FromArgb(0, Color.White),
			LinearGradientMode.Vertical);
		g.FillRectangle(gloss_brush, upper);
		gloss_brush.Dispose();

		return;
		}

}

//------------------------------------------------------------------------------

} // namespace Library
