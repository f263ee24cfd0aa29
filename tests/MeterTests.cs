/*
 * Checks PopupMeter, FormMeter and FormShadow with xUnit facts that use real forms. Painting is
 * tested without showing the meter: Render calls the protected OnPaint by reflection onto a
 * bitmap, LitCells and StatusColumns read pixel colours from it, and PressKey feeds keys the same
 * way. Each fact ends with MeterOff or Dispose on what it opened.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Library;
using Xunit;


namespace Tests {
//------------------------------------------------------------------------------

// One class, so the forms of one test never meet another's.
public class MeterTests {

	private static Form ShownForm() {
		Form form = new Form();
		form.StartPosition = FormStartPosition.Manual;
		// These bounds fix the expected placements: a 280 by 68 meter centred on them sits at 100
		// + (500 - 280)/2 = 210 and 80 + (300 - 68)/2 = 196.
		form.Bounds = new Rectangle(100, 80, 500, 300);
		form.Show();
		return form; }

	// Raises the meter's Paint on a bitmap of its client area, which Paint fills.
	private static Bitmap Render(Form meter) {
		Bitmap bitmap = new Bitmap(meter.ClientSize.Width, meter.ClientSize.Height);
		Graphics g = Graphics.FromImage(bitmap);
		// OnPaint is protected, so reflection calls it directly and the meter never has to be on
		// screen for its face to be drawn.
		typeof(Control).GetMethod("OnPaint", BindingFlags.Instance | BindingFlags.NonPublic)
			.Invoke(meter, new object[] { new PaintEventArgs(g, meter.ClientRectangle) });
		g.Dispose();
		return bitmap; }

	// Cells are told apart by the green at their centre, near the bar's foot.
	private static int LitCells(Bitmap face) {
		// The bar is taken to span 90 percent of the width, centred, in 20 cells, each sampled at
		// its middle. For a face 280 wide, meter_cx is 252 and meter_x 14, so cell 0 is read at x
		// 20; for one 68 high, y is 8 + 17 - 3 = 22.
		int meter_cx = (int)(face.Width*0.90f);
		int meter_x = (face.Width - meter_cx)/2;
		int y = 8 + (int)(face.Height*0.25f) - 3;
		return Enumerable.Range(0, 20).Count(
			i => face.GetPixel(meter_x + i*meter_cx/20 + meter_cx/40, y).G > 150);
		}

	// White pixels in the status line's rows.
	private static int[] StatusColumns(Bitmap face) {
		// A column counts if any of the six rows from Height - 10 to Height - 5 has blue above
		// 200, so an empty status gives an empty array.
		return Enumerable.Range(0, face.Width).Where(
			x => Enumerable.Range(face.Height - 10, 6).Any(y => face.GetPixel(x, y).B > 200)).ToArray();
		}

	private static void PressKey(Form meter, Keys key) {
		typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
			.Invoke(meter, new object[] { new KeyEventArgs(key) });
		return;
		}

	// Leaves a meter on with no reference kept to its PopupMeter.
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void DropMeterOn(Form parent) {
		// NoInlining keeps the new PopupMeter local to this frame, so once it returns nothing
		// refers to it and GC.Collect can finalize it while the meter is on.
		new PopupMeter(parent).MeterOn();
		return;
		}

	//------------

	[Fact]
	public void MeterOnShowsMeterAndShadowOverTheDisabledParentAndMeterOffTakesThemDown() {
		Form parent = ShownForm();
		PopupMeter popup = new PopupMeter(parent);
		popup.MeterOn();
		Form meter = popup.Form;
		Form shadow = parent.OwnedForms.OfType<FormShadow>().Single();

		Assert.True(popup.State);
		Assert.False(parent.Enabled);
		Assert.Equal(new Point(210, 196), meter.Location);
		Assert.Equal(1.0, meter.Opacity, 2);
		Assert.InRange(shadow.Opacity, 0.3, 0.7);
		Assert.Equal(meter.Size, shadow.Size);
		Assert.InRange(shadow.Left - meter.Left, 2, 8);
		Assert.Equal(shadow.Left - meter.Left, shadow.Top - meter.Top);

		popup.MeterOff();
		popup.MeterOff();
		Assert.False(popup.State);
		Assert.Null(popup.Form);
		Assert.True(meter.IsDisposed && shadow.IsDisposed);
		Assert.True(parent.Enabled);

		// A PopupMeter collected while on takes its meter down on the parent's thread.
		DropMeterOn(parent);
		GC.Collect();
		// WaitForPendingFinalizers lets the finalizer finish, and DoEvents then pumps the parent's
		// message queue so the work handed to its thread is done before the asserts.
		GC.WaitForPendingFinalizers();
		Application.DoEvents();
		Assert.Empty(parent.OwnedForms);
		Assert.True(parent.Enabled);
		parent.Dispose();
		}

	[Fact]
	public void CallbackProgressLightsACellForEachFullFivePercent() {
		Form parent = ShownForm();
		PopupMeter popup = new PopupMeter(parent);

		// A percent given to an off meter opens it, so popup.Form is already set on the next line.
		Assert.False(popup.CallbackProgress(37));
		FormMeter meter = (FormMeter)popup.Form;
		Assert.Equal(37, meter.Percent);
		// 37 percent holds seven full steps of five, so cells 0 to 6 are lit and the eighth is
		// not.
		Assert.Equal(7, LitCells(Render(meter)));
		Assert.Equal("37%", TextForm.SetPercent(37, 0));

		popup.MeterOff();
		parent.Dispose();
		}

	[Fact]
	public void StatusIsDrawnCentredAtTheFootUnlessEmpty() {
		Form parent = ShownForm();
		PopupMeter popup = new PopupMeter(parent);
		popup.Status = String.Empty;
		popup.Percent = 50;
		Form meter = popup.Form;
		Assert.Empty(StatusColumns(Render(meter)));

		popup.Status = "Copying files";
		Assert.Equal("Copying files", ((FormMeter)meter).Status);
		int[] columns = StatusColumns(Render(meter));
		Assert.NotEmpty(columns);
		// A sum near zero puts the midpoint of the white columns within 1.5 pixels of the client
		// area's centre.
		Assert.InRange(columns.First() + columns.Last() - meter.ClientSize.Width, -3, 3);

		popup.MeterOff();
		parent.Dispose();
		}

	[Fact]
	public void DeltaAndMuteDecideWhenAPercentOpensTheMeter() {
		Form parent = ShownForm();
		PopupMeter popup = new PopupMeter(parent);
		popup.Delta = -5;
		Assert.Equal(5, popup.Delta);

		popup.Percent = 10;
		popup.Percent = 15;
		popup.Percent = 15;
		Assert.False(popup.State);
		popup.Percent = 17;
		Assert.True(popup.State);

		popup.Mute = true;
		Assert.False(popup.State);
		popup.Percent = 18;
		Assert.False(popup.State);
		popup.Mute = false;
		popup.Percent = 19;
		Assert.True(popup.State);

		popup.MeterOff();
		popup.Delta = 0;
		popup.Percent = 90;
		Assert.True(popup.State);

		popup.MeterOff();
		parent.Dispose();
		}

	[Fact]
	public void EscapeOnTheMeterSetsEscapeUntilTheCallerClearsIt() {
		Form parent = ShownForm();
		PopupMeter popup = new PopupMeter(parent);
		popup.MeterOn();

		PressKey(popup.Form, Keys.A);
		Assert.False(popup.Escape);
		PressKey(popup.Form, Keys.Escape);
		Assert.True(popup.Escape);
		// Escape stays set after the key press until the caller writes false.
		popup.Escape = false;
		Assert.False(popup.Escape);

		popup.MeterOff();
		parent.Dispose();
		}

	[Fact]
	public void GrowRateScalesTheMeterAndItsShadow() {
		Form parent = ShownForm();
		PopupMeter popup = new PopupMeter(parent, 1.5f);
		popup.MeterOn();

		// A grow rate of 1.5 scales the 280 by 68 meter to 420 by 102.
		Assert.Equal(new Size(420, 102), popup.Form.Size);
		Assert.Equal(new Size(420, 102), parent.OwnedForms.OfType<FormShadow>().Single().Size);

		popup.MeterOff();
		parent.Dispose();
		}

	[Fact]
	public void StartCentresTheMeterOverItsOwnerOrTheScreenAndMovesItByTheOffset() {
		Form owner = ShownForm();
		FormMeter meter = new FormMeter(1.0f);

		meter.Start(owner);
		Assert.Equal(new Point(210, 196), meter.Location);
		Assert.False(owner.Enabled);
		meter.Stop();
		Assert.True(owner.Enabled);
		Assert.False(meter.Visible);

		meter.Start(owner, 30, -20);
		// The offset is added after centring: 210 + 30 = 240 and 196 - 20 = 176.
		Assert.Equal(new Point(240, 176), meter.Location);
		meter.Stop();

		Rectangle area = Screen.PrimaryScreen.WorkingArea;
		meter.Start(null);
		Assert.Equal(new Point(area.X + (area.Width - 280)/2, area.Y + (area.Height - 68)/2), meter.Location);
		meter.Stop();

		meter.Dispose();
		owner.Dispose();
		}

	//------------

	[Fact]
	public void PercentIsClampedToTheBar() {
		FormMeter meter = new FormMeter(1.0f);

		meter.Percent = 150;
		Assert.Equal(100, meter.Percent);
		// Clamped to 100 all 20 cells light; clamped to 0 none do.
		Assert.Equal(20, LitCells(Render(meter)));
		meter.Percent = -5;
		Assert.Equal(0, meter.Percent);
		Assert.Equal(0, LitCells(Render(meter)));

		meter.Dispose();
		}

	[Fact]
	public void ReflectionFadesDownwardAndLeavesTheGapsClear() {
		FormMeter meter = new FormMeter(1.0f);
		meter.Percent = 100;
		Bitmap face = Render(meter);
		// Below the bar, which spans rows 8 to 24: a lit cell at x 19, a gap at x 25, no bar at x 5.
		Color background = face.GetPixel(5, 45);

		// Just below the bar, a lit cell's reflection adds 20 to 80 to the blue; by row 40 it has
		// faded back to the background.
		Assert.InRange(face.GetPixel(19, 26).B - background.B, 20, 80);
		Assert.InRange(face.GetPixel(19, 40).B - background.B, -3, 3);
		// A gap between cells reflects nothing, so it matches the bare background exactly.
		Assert.Equal(face.GetPixel(5, 26).ToArgb(), face.GetPixel(25, 26).ToArgb());

		meter.Dispose();
		}

}

//------------------------------------------------------------------------------

} // namespace Tests
