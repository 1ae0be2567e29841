/*
 * Builds a plain-text support report when the window loads, and lets the user mail it. Load calls
 * Init, which runs TestClient. TestClient asks each helper for one item of the report, drawn from
 * the registry, the file system, the web service and the exception log, and writes the result into
 * the text box. Each helper catches its own exceptions and returns the exception text instead of a
 * value, so one failing check does not stop the report. The Email button sends whatever the text
 * box holds at that moment.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using FreeBusyLib.Data;
using FreeBusyLib.Service;
using FreeBusyLib.Proxy;
using FreeBusyLib.Util.Mail;

namespace FreeBusyLib.UI.Forms
{
	public class DiagnosticForm : System.Windows.Forms.Form
	{
		private const string NEWLINE = "\n";

		private System.Windows.Forms.Button BtnClose;
		private System.Windows.Forms.RichTextBox richTextBox1;
		private System.Windows.Forms.Button BtnEmail;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Used only to read the current user's email address for the mail subject.
		/// </summary>
		private FreeBusyUserDataProvider _dataProvider;

		public DiagnosticForm(FreeBusyUserDataProvider dataProvider)
		{
			_dataProvider = dataProvider;

			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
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

		private void InitializeComponent()
		{
			this.BtnClose = new System.Windows.Forms.Button();
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.BtnEmail = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// BtnClose
			// 
			this.BtnClose.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.BtnClose.BackColor = System.Drawing.SystemColors.Control;
			this.BtnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BtnClose.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.BtnClose.Location = new System.Drawing.Point(481, 369);
			this.BtnClose.Name = "BtnClose";
			this.BtnClose.Size = new System.Drawing.Size(75, 23);
			this.BtnClose.TabIndex = 2;
			this.BtnClose.Text = "Close";
			this.BtnClose.UseVisualStyleBackColor = false;
			this.BtnClose.Click += new System.EventHandler(this.BtnClose_Click);
			// 
			// richTextBox1
			// 
			this.richTextBox1.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.richTextBox1.Location = new System.Drawing.Point(12, 12);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.Size = new System.Drawing.Size(544, 351);
			this.richTextBox1.TabIndex = 0;
			this.richTextBox1.Text = "";
			// 
			// BtnEmail
			// 
			this.BtnEmail.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.BtnEmail.BackColor = System.Drawing.SystemColors.Control;
			this.BtnEmail.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.BtnEmail.Location = new System.Drawing.Point(383, 369);
			this.BtnEmail.Name = "BtnEmail";
			this.BtnEmail.Size = new System.Drawing.Size(92, 23);
			this.BtnEmail.TabIndex = 1;
			this.BtnEmail.Text = "Email Support";
			this.BtnEmail.UseVisualStyleBackColor = false;
			this.BtnEmail.Click += new System.EventHandler(this.BtnEmail_Click);
			// 
			// DiagnosticForm
			// 
			this.AcceptButton = this.BtnEmail;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((int)(227)), ((int)(239)), ((int)(255)));
			this.CancelButton = this.BtnClose;
			this.ClientSize = new System.Drawing.Size(568, 404);
			this.Controls.Add(this.BtnEmail);
			this.Controls.Add(this.richTextBox1);
			this.Controls.Add(this.BtnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DiagnosticForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ZalbeZa - System Information";
			this.Load += new System.EventHandler(this.DiagnosticForm_Load);
			this.ResumeLayout(false);

		}

		private void DiagnosticForm_Load(object sender, System.EventArgs e)
		{
			Init();
		}

		/// <summary>
		/// Any exception that escapes TestClient replaces the whole report with its text; the wait
		/// cursor is reset in finally either way.
		/// </summary>
		public void Init()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				TestClient();
			}
			catch(Exception ex)
			{
				richTextBox1.Text = ex.ToString();
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		public void TestClient()
		{
			string installDir = GetInstallationDirectory();
			string addInDir = GetAddInInstallationDirectory();
			// Each directory is read once and reused: it is printed and its files are listed, and
			// the data directory is also the target of the write test.
			string dataDir = GetDataDirectory();

			StringBuilder builder = new StringBuilder();
			builder.Append("Installation Dir: ");
			builder.Append(installDir);
			builder.Append(NEWLINE);
			builder.Append("Installed Files: ");
			builder.Append(GetInstallFileList(installDir));
			builder.Append(NEWLINE);
			builder.Append("Data Dir: ");
			builder.Append(dataDir);
			builder.Append(NEWLINE);
			builder.Append("Data Files: ");
			builder.Append(GetInstallFileList(dataDir));
			builder.Append(NEWLINE);
			builder.Append("Add-In Dir: ");
			builder.Append(addInDir);
			builder.Append(NEWLINE);
			builder.Append("Test File Access: ");
			builder.Append(TestWriteFile(dataDir));
			builder.Append(NEWLINE);
			builder.Append("OS Version: ");
			builder.Append(this.GetOSVersion());
			builder.Append(NEWLINE);

			builder.Append("Outlook Versions: ");
			// Probes Office major versions 9 to 13; each Outlook key found under the current user
			// adds its number to the report.
			if(OutlookVersionExists(9))
				builder.Append("9 ");
			if(OutlookVersionExists(10))
				builder.Append("10 ");
			if(OutlookVersionExists(11))
				builder.Append("11 ");
			if(OutlookVersionExists(12))
				builder.Append("12 ");
			if(OutlookVersionExists(13))
				builder.Append("13 ");
			builder.Append(NEWLINE);

			builder.Append("Outlook AddIn Load Type: ");
			builder.Append(this.GetAddInLoadBehavior());
			builder.Append(NEWLINE);

			builder.Append("Server Message: ");
			builder.Append(this.GetServerMessage());
			builder.Append(NEWLINE);

			// Iterates an array copy of the logged exceptions, appending each one's time stamp and
			// full text.
			foreach(LoggedException loggedException in ExceptionLogger.Exceptions.ToArray())
			{
				builder.Append("Exception At: ");
				builder.Append(loggedException.TimeStamp.ToString());
				builder.Append(NEWLINE);
				builder.Append(loggedException.Exception.ToString());
				builder.Append(NEWLINE);
			}

			richTextBox1.Text = builder.ToString();
		}

		/// <summary>
		/// Checks that the directory is writable by writing a newly constructed User, serialized
		/// with BinaryFormatter, to test.txt. Returns "OK" on success or the exception text on
		/// failure; the file is left in place.
		/// </summary>
		private string TestWriteFile(string directory)
		{
			string retVal = string.Empty;

			try
			{
				string fileName = directory + "\\test.txt";

				File.Delete(fileName);

				MemoryStream ms = new MemoryStream();
				IFormatter formatter = new BinaryFormatter();
				FreeBusyLib.Data.User user = new FreeBusyLib.Data.User();
				formatter.Serialize(ms, user);
				byte[] bytes = ms.ToArray();

				File.Delete(fileName);

				using (Stream fileStream = new FileStream (fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
				{
					fileStream.Write(bytes, 0, bytes.Length);
					fileStream.Flush();
					fileStream.Close();
				}

				retVal = "OK";
			}
			catch(Exception ex)
			{
				retVal = ex.ToString();
			}

			return retVal;
		}


		/// <summary>
		/// Lists file names without their paths, separated by commas. An empty folder gives an
		/// empty string, and an empty or missing path gives the exception text.
		/// </summary>
		private string GetInstallFileList(string installDir)
		{
			try
			{
				StringBuilder builder = new StringBuilder();

				bool firstFileAdded = false;
				foreach(string file in Directory.GetFiles(installDir))
				{
					if(firstFileAdded)
						builder.Append(", ");

					int lastBackSlash = file.LastIndexOf("\\");
					string shortName = file;

					if(lastBackSlash > 0)
					{
						shortName = file.Substring(lastBackSlash+1, file.Length-lastBackSlash-1);
					}
					builder.Append(shortName);
					firstFileAdded = true;
				}

				return builder.ToString();
			}
			catch(Exception ex)
			{
				return ex.ToString();
			}
		}

		private string GetDataDirectory()
		{
			string installDir = string.Empty;
			try
			{
				// Combines the roaming application data folder with a fixed subfolder name; the
				// folder's existence is not checked.
				installDir = Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					"ZalbeZa3");
			}
			catch(Exception ex)
			{
				installDir = ex.ToString();
			}

			return installDir;
		}

		/// <summary>
		/// Reads InstallationLocation, which holds a file path, and drops its last segment, so
		/// C:\Dir\App.exe becomes C:\Dir. It gives an empty string if the key or value is absent,
		/// and the exception text if the path has no backslash.
		/// </summary>
		private string GetInstallationDirectory()
		{
			string installDir = string.Empty;
			try
			{
				RegistryKey parentKey = Registry.CurrentUser.OpenSubKey("Software\\ZalbeZa", false);

				if(parentKey != null)
				{
					object installDirObj = parentKey.GetValue("InstallationLocation");
					parentKey.Close();

					if(installDirObj != null)
					{
						installDir = installDirObj.ToString();
						installDir = installDir.Substring(0, installDir.LastIndexOf("\\"));
					}
				}
			}
			catch(Exception ex)
			{
				installDir = ex.ToString();
			}

			return installDir;
		}

		/// <summary>
		/// Follows the add-in's ProgID to its CLSID, then to the InprocServer32 default value,
		/// which is the registered DLL path, and returns that path's folder. A missing key yields
		/// null, so the report shows the resulting exception text.
		/// </summary>
		private string GetAddInInstallationDirectory()
		{
			string installDir = string.Empty;
			try
			{
				RegistryKey parentKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Office\\Outlook\\Addins\\NorriTo.AddinModule");
				if(parentKey != null)
					parentKey.Close();
				parentKey = Registry.ClassesRoot.OpenSubKey("NorriTo.AddinModule\\CLSID");
				string clsId = parentKey.GetValue("").ToString();
				parentKey.Close();
				parentKey = Registry.ClassesRoot.OpenSubKey("CLSID\\" + clsId + "\\InprocServer32");
				string fullPath = parentKey.GetValue("").ToString();
				parentKey.Close();
				installDir = fullPath.Substring(0, fullPath.LastIndexOf("\\"));
			}
			catch(Exception ex)
			{
				installDir = ex.ToString();
			}

			return installDir;
		}

		/// <summary>
		/// Returns the add-in's LoadBehavior registry value as text, or "Unknown" when the key or
		/// value is missing.
		/// </summary>
		private string GetAddInLoadBehavior()
		{
			try
			{
				RegistryKey parentKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Office\\Outlook\\Addins\\NorriTo.AddinModule");
				object val = parentKey.GetValue("LoadBehavior");
				parentKey.Close();

				return val.ToString();
			}
			catch(Exception)
			{
				return "Unknown";
			}
		}

		/// <summary>
		/// Calls the diagnostics operation with the application's service timeout. OK returns the
		/// server's message, and the listed error codes return their names. Any other status, or a
		/// null response, gives an empty string.
		/// </summary>
		private string GetServerMessage()
		{
			string retVal = string.Empty;

			try
			{
				FreeBusyService service = new FreeBusyService();
				service.Timeout = AppConstants.ServiceTimeout();
				DiagnosticsResponse response = service.GetDiagnostics();

				if(response != null)
				{
					switch(response.Status)
					{
						case ServiceStatusCode.OK:
							retVal = response.Message;
							break;
						case ServiceStatusCode.Err:
						case ServiceStatusCode.InvalidUser:
						case ServiceStatusCode.NetworkError:
							retVal = response.Status.ToString();
							break;
						default:
							break;
					}
				}
			}
			catch(Exception ex)
			{
				retVal = ex.ToString();
			}

			return retVal;
		}

		private bool TestFile(string fileName)
		{
			bool retVal = false;
			try
			{
				if(File.Exists(fileName))
					retVal = true;
			}
			catch{}

			return retVal;
		}

		/// <summary>
		/// Only checks that the key opens; for version 12 the key is
		/// Software\Microsoft\Office\12.0\Outlook under the current user.
		/// </summary>
		private bool OutlookVersionExists(int version)
		{
			string key = string.Format("Software\\Microsoft\\Office\\{0}.0\\Outlook", version);
			RegistryKey parentKey = Registry.CurrentUser.OpenSubKey(key);
			if(parentKey == null)
			{
				return false;
			}
			parentKey.Close();

			return true;
		}

		/// <summary>
		/// Maps the platform and the version numbers to a name; any platform or version not matched
		/// here keeps the initial value.
		/// </summary>
		private string GetOSVersion()
		{
			string str = "Vista";
			OperatingSystem os = System.Environment.OSVersion;
			switch(os.Platform)
			{
				case System.PlatformID.Win32Windows:
					int minor = os.Version.Minor;
					switch(minor)
					{
						case 0:
							str = "Windows 95";
							break;
						case 10:
							int revision = os.Version.Revision;
							if(revision.ToString() == "2222A")
							{
								str = "Windows 98 Second Edition";
							}
							else
							{
								str = "Windows 98";
							}
							break;
						case 90:
							str = "Windows Me";
							break;
					}
					break;
				case System.PlatformID.Win32NT:
					switch(os.Version.Major)
					{
						case 3:
							str = "Windows NT 3.51";
							break;
						case 4:
							str = "Windows NT 4.0";
							break;
						case 5:
							if(os.Version.Minor == 0)
							{
								str = "Windows 2000";
							}
							else
							{
								str = "Windows XP";
							}
							break;
						case 6:
							switch(os.Version.Minor)
							{
								case 1:
									str = "Windows 7";
									break;
								case 2:
									str = "Windows 8";
									break;
								case 3:
									str = "Windows 8.1";
									break;
							}
							break;
						case 10:
							str = "Windows 10";
							break;
					}
					break;
			}
			return str;
		}

		private void BtnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Opens a mail dialog with the report as the body and the user's email address in the
		/// subject. Any exception is passed to ExceptionLogger and is not shown to the user.
		/// </summary>
		private void BtnEmail_Click(object sender, System.EventArgs e)
		{
			try
			{
				MapiMailMessage message = new MapiMailMessage();
				message.Recipients.Add("support@helpdesk.example");
				message.Subject = "ZalbeZa Support Diagnostics For " + _dataProvider.UserDataStore.User.Email;
				message.Body = richTextBox1.Text;
				message.ShowDialog();
			}
			catch(Exception ex)
			{
				new ExceptionLogger(ex);
			}
		}
	}
}
