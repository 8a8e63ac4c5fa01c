/*
 * Asks for a password before an uninstall is allowed and reports the outcome through DialogResult.
 * DialogResult starts as No and becomes Yes only when the server says no password is needed or
 * accepts the typed one. On Load the inputs are hidden while settings are fetched, and button
 * clicks and Enter run the check on a worker task. All UI changes from those tasks go through
 * ContextController, and on success an unprotect message is sent over the named pipe before the
 * form closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ApplicationUninstallModule.Properties;
using TelriLix.Agent.Library.Communication;
using TelriLix.Agent.Library.Communication.Enums;
using TelriLix.Agent.Library.Communication.Helpers;
using TelriLix.Agent.Library.Communication.ModelDTO;
using TelriLix.Agent.Library.SystemFunction;

namespace ApplicationUninstallModule
{
	public class PasswordPrompt : Form
	{
		// The maximum number of attempts for the user to enter the correct password
		private const int maxTry = 2;
		// Track the number of tries that have been attempted
		private int tried;
		// The name of the pipe used to communicate with the service
		private const string servicePipe = "AgentServicePipe";
		
		private readonly MessageForm messageForm;
		
		private Label LblTitle;
		private TextBox TxtPassword;
		private Label LblPassword;
		private Button BtnOk;
		private PictureBox PctLoading;
		
		private IContainer components = null;
		
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				// ORs bit value 8 into the extended style the base form requests, before the
				// window handle is created.
				createParams.ExStyle |= 8;
				return createParams;
			}
		}
		
		public PasswordPrompt()
		{
			InitializeComponent();
			messageForm = new MessageForm("");
			tried = 0;
			DialogResult = DialogResult.No;
		}
		
		private void ShowMessage(string message)
		{
			// ShowDialog runs on the UI thread through Invoke, so the calling task waits until the
			// message is dismissed before its next step.
			ContextController(this, delegate { messageForm.SetMessage(message); messageForm.ShowDialog(); });
		}

		private void BtnOk_Click(object sender, EventArgs e)
		{
			ChangeVisibility(false);
			// Read on the UI thread, before the worker task starts, so the task never touches the
			// control.
			var password = TxtPassword.Text;
			Task.Run(async () =>
			{
				if (string.IsNullOrEmpty(password))
				{
					ShowMessage("Password field cannot be empty!");
					ContextController(this, delegate { ChangeVisibility(); });
					return;
				}

				if (tried >= maxTry)
				{
					ContextController(this, delegate { Close(); });
					return;
				}

				tried++;
				var dto = new AgentSettings
				{
					UninstallPassword = password
				};
				Logger.Write("BtnOKClick 1");
				// Item1 of the returned tuple is false when the server rejects the password.
				var result = await Singleton<RequestHelper>.Instance.ValidateUninstallPassword(dto);
				
				if (!result.Item1)
				{
					ShowMessage("Wrong password entered!");
					ContextController(this, () =>
					{
						 ChangeVisibility(true); 
					});
					return;
				}
				DialogResult = DialogResult.Yes;
				DisableServiceProtection();
				ContextController(this, delegate { Close(); });
			});
		}
		
      private void ContextController(Control c, MethodInvoker action)
      {
        try
        {
          // Before the handle exists the action is silently dropped; any exception from Invoke is
          // swallowed too.
          if (c == null || !c.IsHandleCreated)
            return;
          c.Invoke(action);
        }
        catch
        {
        }
      }

		/// <summary>
		/// Handles the KeyUp event of the TxtPassword control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
		private void TxtPassword_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Return)
				return;
			// Enter takes the same path as clicking OK, including the attempt count.
			BtnOk_Click(this, new EventArgs());
		}

		/// <summary>
		/// Disables the protection of the service by sending a message to the service.
		/// </summary>
		private void DisableServiceProtection()
		{
			var serializedUnprotect = Singleton<JsonHelper>.Instance.SerializeObject(new CommunicationObject()
			{
				MessageType = MessageTypesEnum.UnProtect
			}, false);

			Singleton<CommunicationHelper>.Instance.Send(serializedUnprotect, servicePipe);
		}

		private void ChangeVisibility(bool isVisible = true)
		{
			TxtPassword.Enabled = isVisible;
			BtnOk.Enabled = isVisible;
			LblPassword.Visible = isVisible;
			TxtPassword.Visible = isVisible;
			BtnOk.Visible = isVisible;
			PctLoading.Visible = !isVisible;
			if (isVisible)
			{
				this.ActiveControl = TxtPassword;
				TxtPassword.Focus();
			}
		}

		private void PasswordPrompt_Load(object sender, EventArgs e)
		{
			ChangeVisibility(false);
			// Inputs stay hidden until the settings decide the path: no password required closes
			// with Yes, required shows the inputs, invalid settings show an error and close with
			// No.
			Singleton<RequestHelper>.Instance.GetSettingByGuid(Statics.AgentSettingGuid, new CancellationTokenSource())
				.ContinueWith(async result =>
				{
					var settings = result.Result;
					if (settings.IsValid)
					{
						if (!settings.RequirePassword)
						{
							DisableServiceProtection();
							DialogResult = DialogResult.Yes;
							ContextController(this, delegate { Close(); });
							return;
						}
						ContextController(this, delegate { ChangeVisibility(); });
						return;
					}

					ShowMessage("You cannot delete the application because there is no access to the server!");
					ContextController(this, delegate { Close(); });
				});
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Fixed 400 by 220 top-most window centred on screen; the loading picture starts hidden
		/// and Load is wired here.
		/// </summary>
		private void InitializeComponent()
		{
			LblTitle = new Label();
			TxtPassword = new TextBox();
			LblPassword = new Label();
			BtnOk = new Button();
			PctLoading = new PictureBox();
			((ISupportInitialize) PctLoading).BeginInit();
			SuspendLayout();
			// LblTitle
			LblTitle.BackColor = Color.SteelBlue;
			LblTitle.Dock = DockStyle.Top;
			LblTitle.Font = new Font("Verdana", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			LblTitle.ForeColor = Color.White;
			LblTitle.Location = new Point(0, 0);
			LblTitle.Margin = new Padding(4, 0, 4, 0);
			LblTitle.Name = "LblTitle";
			LblTitle.Size = new Size(384, 39);
			LblTitle.TabIndex = 9;
			LblTitle.Text = "Enter Password To Uninstall Application";
			LblTitle.TextAlign = ContentAlignment.MiddleCenter;
			// TxtPassword
			TxtPassword.Anchor = AnchorStyles.None;
			TxtPassword.Location = new Point(103, 68);
			TxtPassword.Margin = new Padding(4);
			TxtPassword.Name = "TxtPassword";
			TxtPassword.Size = new Size(256, 23);
			TxtPassword.TabIndex = 6;
			TxtPassword.UseSystemPasswordChar = true;
			TxtPassword.KeyUp += TxtPassword_KeyUp;
			// LblPassword
			LblPassword.Anchor = AnchorStyles.None;
			LblPassword.AutoSize = true;
			LblPassword.Location = new Point(26, 71);
			LblPassword.Margin = new Padding(4, 0, 4, 0);
			LblPassword.Name = "LblPassword";
			LblPassword.Size = new Size(69, 16);
			LblPassword.TabIndex = 7;
			LblPassword.Text = "Password";
			// BtnOk
			BtnOk.Anchor = AnchorStyles.None;
			BtnOk.Location = new Point(259, 99);
			BtnOk.Margin = new Padding(4);
			BtnOk.Name = "BtnOk";
			BtnOk.Size = new Size(100, 28);
			BtnOk.TabIndex = 8;
			BtnOk.Text = "OK";
			BtnOk.UseVisualStyleBackColor = true;
			BtnOk.Click += BtnOk_Click;
			// PctLoading
			PctLoading.Image = Resources.loading3;
			PctLoading.Location = new Point(142, 58);
			PctLoading.Name = "PctLoading";
			PctLoading.Size = new Size(100, 100);
			PctLoading.SizeMode = PictureBoxSizeMode.StretchImage;
			PctLoading.TabIndex = 10;
			PctLoading.TabStop = false;
			PctLoading.Visible = false;
			// PasswordPrompt
			AutoScaleMode = AutoScaleMode.None;
			ClientSize = new Size(384, 181);
			Controls.Add(PctLoading);
			Controls.Add(LblTitle);
			Controls.Add(BtnOk);
			Controls.Add(LblPassword);
			Controls.Add(TxtPassword);
			Font = new Font("Verdana", 9.75f);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Margin = new Padding(4);
			MaximizeBox = false;
			MaximumSize = new Size(400, 220);
			MinimizeBox = false;
			MinimumSize = new Size(400, 220);
			Name = "PasswordPrompt";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Password Prompt";
			TopMost = true;
			Load += PasswordPrompt_Load;
			((ISupportInitialize) PctLoading).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
