/*
 * Shows a window whose button runs a simulated task on the UI thread: 100 steps of 40 ms, each
 * reported to a PopupMeter, leaving the loop early once the meter's Escape flag is set. The label
 * then shows whether the run finished or was cancelled, and at what percent.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using Library;


namespace Example {
//------------------------------------------------------------------------------

// A window whose button runs a simulated long task under a PopupMeter.
public class FormExample : Form {
	private Label ResultLabel;

	public FormExample()
		: base() {

		Text = "PopupMeter example";
		ClientSize = new Size(400, 240);

		Button run_button = new Button();
		run_button.Text = "Run task";
		run_button.Location = new Point(20, 20);
		run_button.Click += new EventHandler(RunButton_Click);
		Controls.Add(run_button);

		ResultLabel = new Label();
		ResultLabel.Location = new Point(20, 60);
		ResultLabel.AutoSize = true;
		Controls.Add(ResultLabel);

		return;
		}

	private void RunButton_Click(object sender, EventArgs e) {
		PopupMeter meter = new PopupMeter(this);
		meter.Status = "Working... press Escape to cancel";

		bool cancelled = false;
		for (int step=1; step<=100; step++) {
			Thread.Sleep(40);
			meter.CallbackProgress(step);
			if (meter.Escape) { cancelled = true; break; }
			}
		// Percent is read while the meter is still on, before MeterOff takes it down.
		int percent = meter.Percent;
		meter.MeterOff();

		ResultLabel.Text = (cancelled ? "Cancelled at " : "Finished at ") + percent + "%";
		return;
		}

	/// <summary>
	/// Windows Forms needs a single-threaded apartment on its UI thread.
	/// </summary>
	[STAThread]
	static void Main() {
		Application.Run(new FormExample());
		return;
		}

}

//------------------------------------------------------------------------------

} // namespace Example
