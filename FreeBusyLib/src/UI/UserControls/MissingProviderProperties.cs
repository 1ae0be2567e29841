/*
 * A Windows Forms user control built by the designer, 392 by 80 pixels with no child controls. It
 * takes part in the CustomPropertiesUserControlBase contract through overrides of SaveData,
 * LoadData and ValidateData, and it hooks its own Load event during InitializeComponent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using FreeBusyLib.Service;

namespace FreeBusyLib.UI.UserControls
{
    public class MissingProviderProperties : CustomPropertiesUserControlBase
    {
        private System.ComponentModel.Container components = null;

        public MissingProviderProperties()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();                      
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless the designer adds components that need disposal, so the
            // null check keeps Dispose from throwing; the base Dispose runs in every case.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MissingProviderProperties
            // 
            this.Name = "MissingProviderProperties";
            this.Size = new System.Drawing.Size(392, 80);
            this.Load += new System.EventHandler(this.MissingProviderProperties_Load);
            this.ResumeLayout(false);

        }
        #endregion

        private void MissingProviderProperties_Load(object sender, System.EventArgs e)
        {
            
        }

        public override void SaveData()
        {
            
        }

        public override void LoadData()
        {
            
        }

        public override bool ValidateData(ErrorProvider errorProvider)
        {
            bool isValid = false;

            return isValid;
        
        }

    }
}
