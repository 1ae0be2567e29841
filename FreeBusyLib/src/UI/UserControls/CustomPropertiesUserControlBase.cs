/*
 * Base panel for the per-source settings controls. The account form calls LoadData when it shows a
 * panel, CanGiveHelp to decide whether the Help button shows, ValidateData and then SaveData on
 * Save, and Help when the button is clicked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FreeBusyLib.UI.UserControls
{
	public class CustomPropertiesUserControlBase : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		
		public CustomPropertiesUserControlBase()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();		    
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            // 
            // CustomPropertiesUserControlBase
            // 
            this.Name = "CustomPropertiesUserControlBase";
            this.Size = new System.Drawing.Size(104, 96);
        }
		#endregion

		/// <summary>
		/// Each of these hooks throws unless a subclass overrides it, so a panel must override all
		/// five before the form can use it.
		/// </summary>
		public virtual void SaveData() {
			throw new Exception("SaveData not implemented");
		}

		public virtual void LoadData() {
			throw new Exception("SaveData not implemented");
		}

		public virtual bool ValidateData(ErrorProvider errorProvider) {
			throw new Exception("SaveData not implemented");
		}

        public virtual bool CanGiveHelp() {
            throw new Exception("CanGiveHelp not implemented");
        }

        public virtual void Help() {
            throw new Exception("Help not implemented");
        }
	}
}
