/*
 * Shows a borderless popup progress meter over an owner form, drawing a 20-cell bar, a faded
 * mirror image of it, a percent label and an optional status line. Callers call Start to show it
 * and disable the owner, then set Percent and Status, and call Stop to re-enable the owner and
 * hide the meter. Each property repaints at once, but only when its value changes. Escape is set
 * by the Escape key for the caller to poll, and nothing here clears it after construction.
 * Painting builds the whole picture on an offscreen bitmap and copies it to the screen in one
 * draw.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using System.Runtime.InteropServices;


namespace Library {
//------------------------------------------------------------------------------

public class FormMeter : Form {
	/// <summary>
	/// Scales both the window size and the font sizes, so a value of 1.5 turns the 280x68 designer
	/// size into 420x102.
	/// </summary>
	private float GrowRate;

	public string the_status;
	private int the_percent;

	public bool Escape;
	
	private System.ComponentModel.IContainer 
		components = null;

//--

	public FormMeter(float grow_rate)
		: base() {

		InitializeComponent();

		GrowRate = grow_rate;
		// Scaling must come after InitializeComponent, which sets the base size being multiplied.
		int nw = (int)(Size.Width*grow_rate);
		int nh = (int)(Size.Height*grow_rate);
		Size = new Size(nw, nh);
		Cursor = Cursors.WaitCursor;

		the_status = String.Empty;
		the_percent = 0;

		Escape = false;
		Tag = "Popup";

		return;
		}

	public string Status {
		get { return the_status;  }   
		set { 
			// Invalidate followed by Update forces a paint right away, so the meter redraws even
			// while the caller keeps the UI thread busy in a long loop.
			if (the_status != value) {
				the_status = value;
                Invalidate();
				Update();
				}
			return;
			}
		}

	public int Percent {
		get { return the_percent; }
		set {
            // Clamps the input to 0..100, so 150 is stored as 100 and -5 as 0.
            int new_percent = Math.Max(0, Math.Min(100, value));
			if (the_percent != new_percent) {
				the_percent = new_percent;
				Invalidate();
				Update();
				}
			return;
			}
		}

	public void Start(Form f) {
		Start(f, 0, 0);
		}

	public void Start(Form f, int x_pos, int y_pos) {
				
		Owner = f;

		Location = PopupUtility.Location(f, this, x_pos, y_pos);
        Show();
		Activate();
		// Disabling the owner routes input to the meter until Stop enables it again.
		if (f != null) { f.Enabled = false; }
		
		return;
		}

	public void Stop() {

		// Relies on the Owner that Start assigned.
		Form f = Owner;
		if (f != null) {
			f.Enabled = true;
			f.Activate();
			}
		Hide();

		return;
		}

	/// <summary>
	/// Skips erasing the background because the Paint handler covers the whole client area with its
	/// bitmap, which avoids flicker.
	/// </summary>
	protected override void OnPaintBackground(PaintEventArgs pevent) { }
	
	//------------

	private void FormMeter_KeyDown(object sender, KeyEventArgs e) {
		if (e.KeyCode == Keys.Escape) {
			Escape = true;
			e.Handled = true;
			}
		}

	//------------

	private void FormMeter_Paint(object sender, PaintEventArgs e) { 

		Size the_size = ClientSize;
		int cx = the_size.Width;
		int cy = the_size.Height;
		Bitmap bitmap = new Bitmap(cx, cy);
		Graphics g = Graphics.FromImage(bitmap);

		Brush backgroundBrush = new SolidBrush(Color.FromArgb(96, 96, 96));
		g.FillRectangle(
			backgroundBrush,
			0, 0, cx, cy);
		backgroundBrush.Dispose();
		
		g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
		g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
		g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
		
		Effects.Make3dEdge(
			g,
			new Rectangle(
				0, 0,
				cx, cy));

		int meter_cx = (int)(cx*0.90f);
		int meter_cy = (int)(cy*0.25f);
		Bitmap meter_bitmap = new Bitmap(meter_cx, meter_cy);
		Graphics meter_graphics = Graphics.FromImage(meter_bitmap);

		int cell_count = 20;
		// Leaves about a 2-pixel gap between cells: with cx 280, meter_cx is 252, each cell is 10
		// wide, and cell i starts at i*252/20 (0, 12, 25, ...).
		int cell_cx = meter_cx/cell_count - 2 ;
		int cell_cy = meter_cy;
		Bitmap cellBitmap = MakeCell(
			cell_cx, cell_cy, 
			Color.FromArgb(
				0x60, 0xC0, 0xFF));
		Bitmap backBitmap = MakeCell(
			cell_cx, cell_cy,
			Color.FromArgb(
				0x00, 0x40, 0x80));

		for (int i=0; i<cell_count; i++) {
			int x = i*meter_cx/cell_count;
			int y = 0;

			bool on;
			// Cell i lights only once the percent reaches (i+1)*5, so 37 lights cells 0 to 6 and 4
			// lights none.
			if (((i+1)*100/cell_count) > the_percent) { on = false; }
			else on = true;

			if (on) {
				meter_graphics.DrawImage(
					cellBitmap, 
					x, y);
				continue;
				}
			meter_graphics.DrawImage(
				backBitmap, 
				x, y);
			continue;
			}
		backBitmap.Dispose();
		cellBitmap.Dispose();

		meter_graphics.Dispose();

		int meter_x = (cx - meter_cx)/2;
		int meter_y = 8;
		g.DrawImage(meter_bitmap, meter_x, meter_y);

		// Draws a vertically flipped, faded copy directly under the meter. Advancing meter_y makes
		// the percent text sit below this copy.
		Bitmap reflection_bitmap = new Bitmap(meter_bitmap);
		reflection_bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
		Imaging.AlphaFade(reflection_bitmap, ImagingFade.Out, 64, 0);
		meter_y += meter_cy;
		g.DrawImage(reflection_bitmap, meter_x, meter_y);
		reflection_bitmap.Dispose();

		meter_bitmap.Dispose();
		
		Font font = new Font(
			"Microsoft Sans Serif",
			15.75F*GrowRate,
			FontStyle.Bold,
			GraphicsUnit.Point);
		string percent_text = 
			TextForm.SetPercent(the_percent, 0);
        Size string_size = g.MeasureString(percent_text, font).ToSize();
		int string_cx = string_size.Width;
		int string_cy = string_size.Height;
		int string_x = (cx - string_cx)/2;
		int string_y = meter_y + 2;
		int shadow_depth = 2;

		Brush shadow_brush = new SolidBrush(Color.FromArgb(96, Color.Black));
		// The shadow is drawn first, 2 pixels down and right, so the white text drawn next covers
		// most of it.
		g.DrawString(
			percent_text, font,
			shadow_brush,
			string_x + shadow_depth,
			string_y + shadow_depth);
		shadow_brush.Dispose();
		
		Brush text_brush = new SolidBrush(Color.White);
		g.DrawString(
			percent_text, font,
			text_brush,
			string_x,
			string_y);
		text_brush.Dispose();
		
	//--

		font.Dispose();

		// The status line is drawn only when it is not empty. Its bottom sits 4 pixels above the
		// bottom of the client area.
		if (the_status.Length > 0) {

			font = new Font(
				"Microsoft Sans Serif",
				8.25F*GrowRate,
				FontStyle.Regular,
				GraphicsUnit.Point);
			Brush white_brush = new SolidBrush(Color.FromArgb(255, 255, 255));
			string_size = g.MeasureString(the_status, font).ToSize();
			string_cx = string_size.Width;
			string_cy = string_size.Height;
			string_x = (cx - string_cx)/2;
			string_y = cy - 4 - string_cy;
			g.DrawString(the_status, font, white_brush, string_x, string_y);

			white_brush.Dispose();
			font.Dispose();
			}
	//--
		
		Effects.Make3dFace(
			g,
			new Rectangle(
				0, 0,
				cx, cy));

		// The offscreen Graphics is released before its bitmap is copied to the screen.
		g.Dispose();
		e.Graphics.DrawImage(
			bitmap, 
			0, 0);
		bitmap.Dispose();
		
		return; }
	
	//------------

	private Bitmap MakeCell(int cx, int cy, Color c) {
		// The caller owns the returned bitmap and must dispose it, as the Paint handler does after
		// drawing all cells.
		Bitmap bitmap = new Bitmap(cx, cy);
		Graphics g = Graphics.FromImage(bitmap);

		Brush b = new SolidBrush(c);
		g.FillRectangle(
			b,
			0, 0, cx, cy);
		
		g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
		g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
		g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
		
		Effects.Make3dEdge(
			g,
			new Rectangle(
				0, 0,
				cx, cy));

		g.Dispose();

		return bitmap; }
	
	//--
	
	#region Dispose
	protected override void Dispose( bool disposing ) {
		// Components are released only on explicit disposal, not from the finalizer path.
		if( disposing ) {
			if (components != null) {
				components.Dispose();
				}
			}
		base.Dispose(disposing);
		}
	#endregion
	
	//------------

	#region Windows Form Designer generated code

	private void InitializeComponent() {

		this.SuspendLayout();
		
		AutoScaleMode = AutoScaleMode.None;
		ClientSize = new Size(280, 68);
		ControlBox = false;
		FormBorderStyle = FormBorderStyle.None;
		KeyPreview = true;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "FormMeter";
		Opacity = 0;
		ShowIcon = false;
		ShowInTaskbar = false;
		StartPosition = FormStartPosition.Manual;
		Paint += new PaintEventHandler(FormMeter_Paint);
		KeyDown += new KeyEventHandler(FormMeter_KeyDown);
		
		this.ResumeLayout(false);

		}

	#endregion

}

//------------------------------------------------------------------------------

} // namespace Library
