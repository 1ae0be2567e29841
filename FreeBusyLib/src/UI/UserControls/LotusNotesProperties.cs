/*
 * Settings panel for a mail-file calendar provider, bound to the provider passed to its
 * constructor. LoadData copies the provider's server, mail file and replica flag into the
 * controls. ValidateData checks the entries by asking the provider to test them, and SaveData
 * writes the trimmed values back. Init shows or hides the server field whenever the panel loads or
 * the server option changes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FreeBusyLib.Data;
using FreeBusyLib.UI.Forms;
using FreeBusyLib.Service;

namespace FreeBusyLib.UI.UserControls
{
	/// <summary>
	/// Summary description for LotusNotesProperties.
	/// </summary>
	public class LotusNotesProperties : FreeBusyLib.UI.UserControls.CustomPropertiesUserControlBase
	{
		#region Data Members
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label labelMailServer;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox TxtDatabase;
		private System.Windows.Forms.TextBox TxtServer;
		private System.Windows.Forms.RadioButton RadioServer;
		private System.Windows.Forms.RadioButton RadioLocal;
		private CalendarProviderLotusNotes _dataProvider;
		#endregion

		#region Constructor
		public LotusNotesProperties(CalendarProvider account)
		{
			// The cast throws unless the account is a CalendarProviderLotusNotes.
			_dataProvider = (CalendarProviderLotusNotes)account;
			InitializeComponent();
		}
		#endregion

		#region Overrides
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelMailServer = new System.Windows.Forms.Label();
			this.TxtDatabase = new System.Windows.Forms.TextBox();
			this.TxtServer = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.RadioServer = new System.Windows.Forms.RadioButton();
			this.RadioLocal = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// labelMailServer
			// 
			this.labelMailServer.Location = new System.Drawing.Point(8, 33);
			this.labelMailServer.Name = "labelMailServer";
			this.labelMailServer.Size = new System.Drawing.Size(84, 16);
			this.labelMailServer.TabIndex = 0;
			this.labelMailServer.Text = "Mail Server:";
			// 
			// TxtDatabase
			// 
			this.TxtDatabase.Location = new System.Drawing.Point(99, 58);
			this.TxtDatabase.Name = "TxtDatabase";
			this.TxtDatabase.Size = new System.Drawing.Size(268, 20);
			this.TxtDatabase.TabIndex = 3;
			// 
			// TxtServer
			// 
			this.TxtServer.Location = new System.Drawing.Point(99, 30);
			this.TxtServer.Name = "TxtServer";
			this.TxtServer.Size = new System.Drawing.Size(268, 20);
			this.TxtServer.TabIndex = 2;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 61);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(84, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "Mail File:";
			// 
			// RadioServer
			// 
			this.RadioServer.Checked = true;
			this.RadioServer.Location = new System.Drawing.Point(11, 0);
			this.RadioServer.Name = "RadioServer";
			this.RadioServer.Size = new System.Drawing.Size(119, 24);
			this.RadioServer.TabIndex = 1;
			this.RadioServer.TabStop = true;
			this.RadioServer.Text = "Mail File on Server";
			this.RadioServer.CheckedChanged += new System.EventHandler(this.RadioServer_CheckedChanged);
			// 
			// RadioLocal
			// 
			this.RadioLocal.Location = new System.Drawing.Point(136, 0);
			this.RadioLocal.Name = "RadioLocal";
			this.RadioLocal.Size = new System.Drawing.Size(164, 24);
			this.RadioLocal.TabIndex = 10;
			this.RadioLocal.Text = "Local Mail File (Replica)";
			// 
			// LotusNotesProperties
			// 
			this.Controls.Add(this.RadioServer);
			this.Controls.Add(this.RadioLocal);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.TxtServer);
			this.Controls.Add(this.TxtDatabase);
			this.Controls.Add(this.labelMailServer);
			this.Name = "LotusNotesProperties";
			this.Size = new System.Drawing.Size(392, 80);
			this.Load += new System.EventHandler(this.LotusNotesProperties_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Event Handlers
		private void LotusNotesProperties_Load(object sender, System.EventArgs e)
		{
			this.Init();
		}
		#endregion

		#region Methods

		private void Init() 
		{
			// The server field is shown only while the server option is checked. Checking the
			// local option unchecks it and raises RadioServer's CheckedChanged, which runs this
			// again.
			bool onServer = RadioServer.Checked;
			labelMailServer.Visible = onServer;
			TxtServer.Visible = onServer;
		}

		public override void SaveData()
		{
			_dataProvider.Database = TxtDatabase.Text.Trim();
			_dataProvider.Server = TxtServer.Text.Trim();
			// The replica flag is the inverse of the server option, matching how LoadData sets the
			// two buttons.
			_dataProvider.LocalReplica = !RadioServer.Checked;
		}

		public override void LoadData()
		{
			RadioServer.Checked = !_dataProvider.LocalReplica;
			RadioLocal.Checked = _dataProvider.LocalReplica;
			TxtDatabase.Text = _dataProvider.Database;
			TxtServer.Text = _dataProvider.Server;
		}

		public override bool ValidateData(ErrorProvider errorProvider)
		{
			string retVal = null;
			try
			{
				// Needs the panel to sit on a form; the finally block restores the cursor whatever
				// happens.
				this.ParentForm.Cursor = Cursors.WaitCursor;
				if (TxtDatabase.Text.Trim().Length == 0) 
				{
					retVal = "Mail File is required";
				} 
				else 
				{
					// Test is given the untrimmed text. A non-null result is an error message,
					// which is shown in a dialog and attached to the mail-file box. A null result
					// means the test passed, and SetError then clears any earlier error.
					retVal = _dataProvider.Test(TxtServer.Text, TxtDatabase.Text);
					if (retVal != null) 
					{
						MessageForm mf = new MessageForm(retVal);
						mf.ShowDialog();
					}
				}
				errorProvider.SetError(TxtDatabase, retVal);
			} 
			catch (Exception e) 
			{
				new ExceptionLogger(e);
				retVal = e.Message;
			} 
			finally 
			{
				this.ParentForm.Cursor = Cursors.Default;
			}
			return retVal == null;
		}

		public override bool CanGiveHelp()
		{
			return true;
		}

		public override void Help()
		{
			try 
			{
				// Any failure to start the browser is caught and reported with a message instead.
				System.Diagnostics.Process.Start("http://www.zalbeza.com/HelpConfigLotusNotes.aspx");
			} 
			catch 
			{
				MessageForm mf = new MessageForm(Constants.CANNOT_OPEN_BROWSER);
				mf.ShowDialog();
			}
		}

		#endregion

		private void RadioServer_CheckedChanged(object sender, System.EventArgs e)
		{
			this.Init();
		}

	}
}
