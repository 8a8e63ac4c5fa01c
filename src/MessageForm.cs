/*
 * Fixed, topmost dialog showing one message. OK, also pressed by Enter, sets DialogResult.OK,
 * which closes the dialog when it is shown modally.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ApplicationUninstallModule
{
	public class MessageForm : Form
	{
		private Label LblMessage;
		private Button BtnOk;

		public MessageForm(string message)
		{
			InitializeComponent();
			SetMessage(message);
		}

		public void SetMessage(string message)
		{
			LblMessage.Text = message;
		}

		private void InitializeComponent()
		{
			LblMessage = new Label();
			BtnOk = new Button();
			SuspendLayout();
			// LblMessage
			LblMessage.Location = new Point(12, 12);
			LblMessage.Name = "LblMessage";
			LblMessage.Size = new Size(360, 60);
			LblMessage.TextAlign = ContentAlignment.MiddleCenter;
			// BtnOk
			BtnOk.DialogResult = DialogResult.OK;
			BtnOk.Location = new Point(142, 80);
			BtnOk.Size = new Size(100, 28);
			BtnOk.Text = "OK";
			// MessageForm
			AcceptButton = BtnOk;
			ClientSize = new Size(384, 120);
			Controls.Add(LblMessage);
			Controls.Add(BtnOk);
			Font = new Font("Verdana", 9.75f);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Message";
			TopMost = true;
			ResumeLayout(false);
		}
	}
}
