using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;


namespace Library {
//------------------------------------------------------------------------------

public class FormShadow : Form {
	private const int ShadowDepth = 4;
	private const double ShadowOpacity = 0.5;
	private const int FadeSteps = 8;

	public FormShadow()
		: base() {

		InitializeComponent();

		return;
		}

	public void Start(Form f) {

		Owner = f;
		Show();

		return;
		}

	// Takes f's size and stands a few pixels right of and below it, as its drop shadow.
	public void ShadowTo(Form f) {

		Size = f.Size;
		Location = new Point(f.Left + ShadowDepth, f.Top + ShadowDepth);

		return;
		}

	public void FadeIn(Form f) {
		for (int step=1; step<=FadeSteps; step++) {
			FadeStep(f, (double)step/FadeSteps);
			}
		return;
		}

	public void FadeOut(Form f) {
		for (int step=FadeSteps-1; step>=0; step--) {
			FadeStep(f, (double)step/FadeSteps);
			}
		return;
		}

	public void Stop() {

		Hide();

		return;
		}

	//------------

	// f goes to level, the shadow to its share of ShadowOpacity; both repaint so the step is seen.
	private void FadeStep(Form f, double level) {
		f.Opacity = level;
		Opacity = level*ShadowOpacity;
		Update();
		f.Update();
		Thread.Sleep(15);

		return;
		}
	
	//--
	
	#region Windows Form Designer generated code

	private void InitializeComponent() {

		this.SuspendLayout();
		
		AutoScaleMode = AutoScaleMode.None;
		BackColor = Color.Black;
		ControlBox = false;
		FormBorderStyle = FormBorderStyle.None;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "FormShadow";
		Opacity = 0;
		ShowIcon = false;
		ShowInTaskbar = false;
		StartPosition = FormStartPosition.Manual;
		
		this.ResumeLayout(false);

		}

	#endregion

}

//------------------------------------------------------------------------------

} // namespace Library
