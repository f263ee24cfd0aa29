using System;
using System.Drawing;
using System.Windows.Forms;


namespace Library {
//------------------------------------------------------------------------------

public static class PopupUtility {

	// The popup is centred over the owner, or over the primary screen's working area when there
	// is no owner, then moved x_pos right and y_pos down.
	public static Point Location(Form owner, Form popup, int x_pos, int y_pos) {
		Rectangle area;
		if (owner != null) { area = owner.Bounds; }
		else area = Screen.PrimaryScreen.WorkingArea;

		int x = area.X + (area.Width - popup.Width)/2 + x_pos;
		int y = area.Y + (area.Height - popup.Height)/2 + y_pos;

		return new Point(x, y); }

}

//------------------------------------------------------------------------------

} // namespace Library
