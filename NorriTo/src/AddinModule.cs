/*
 * Add-in Express module that Outlook loads. At startup it creates the ZalbeZaOutlookProvider,
 * which scans calendars and writes free/busy data. It also adds a ZalbeZa toolbar button that
 * launches the desktop application through that provider. The static register and unregister
 * methods run at COM registration time.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using MSO = AddinExpress.MSO;

namespace NorriTo
{
    /// <summary>
    ///   Add-in Express Add-in Module
    /// </summary>
    [GuidAttribute("3B7D49C7-EDA0-4E6B-BFAA-533657CC86FE"), 
     ProgId("NorriTo.AddinModule")]
    public class AddinModule : AddinExpress.MSO.ADXAddinModule
    {
        private AddinExpress.MSO.ADXOutlookAppEvents adxOutlookEvents;
        /// <summary>
        /// Null until the Startup event fires.
        /// </summary>
        private ZalbeZaOutlookProvider _provider;
        private AddinExpress.MSO.ADXCommandBar adxCommandBar1;
        private AddinExpress.MSO.ADXCommandBarButton adxCommandBarButton1;

        private System.ComponentModel.IContainer components;
        
        public AddinModule()
        {
            // AddinExpress initialization
            // should be called before any other ADX* initializations
            InitializeComponent();
        }

		// Add-in Express initialization
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.adxOutlookEvents = new AddinExpress.MSO.ADXOutlookAppEvents(this.components);
            this.adxCommandBar1 = new AddinExpress.MSO.ADXCommandBar(this.components);
            this.adxCommandBarButton1 = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            // 
            // adxOutlookEvents
            // 
            this.adxOutlookEvents.Startup += new System.EventHandler(this.adxOutlookEvents_Startup);
            // 
            // adxCommandBar1
            // 
            this.adxCommandBar1.CommandBarName = "ZalbeZaToolBar";
            this.adxCommandBar1.CommandBarTag = "a8a5215b-3f61-4e6e-aa50-f80a2b966ccf";
            this.adxCommandBar1.Controls.Add(this.adxCommandBarButton1);
            this.adxCommandBar1.Position = AddinExpress.MSO.ADXMsoBarPosition.msoBarTop;
            this.adxCommandBar1.UpdateCounter = 5;
            this.adxCommandBar1.UseForRibbon = true;
            // 
            // adxCommandBarButton1
            // 
            this.adxCommandBarButton1.Caption = "ZalbeZa";
            this.adxCommandBarButton1.ControlTag = "a85dbf6c-7b48-4a7d-87cc-9f574b960c32";
            this.adxCommandBarButton1.DescriptionText = "Manage your ZalbeZa contacts and groups";
            this.adxCommandBarButton1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxCommandBarButton1.ShortcutText = "MANAGEYOURZALBEZACONTACTSANDGROUPS";
            this.adxCommandBarButton1.TooltipText = "Manage your ZalbeZa Users and Groups";
            this.adxCommandBarButton1.UpdateCounter = 6;
            this.adxCommandBarButton1.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.adxCommandBarButton1_Click);

            // 
            // AddinModule
            // 
            this.AddinName = "NorriTo";
            this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;

        }

        #region Add-in Express automatic code

        // Required by Add-in Express - do not modify
        // the methods within this region

        public override System.ComponentModel.IContainer GetContainer()
        {
            // Builds the container lazily in case GetContainer is called before
            // InitializeComponent.
            if (components == null)
                components = new System.ComponentModel.Container();
            return components;
        }

        [ComRegisterFunctionAttribute]
        public static void AddinRegister(Type t)
        {
            AddinExpress.MSO.ADXAddinModule.ADXRegister(t);
        }

        [ComUnregisterFunctionAttribute]
        public static void AddinUnregister(Type t)
        {
            AddinExpress.MSO.ADXAddinModule.ADXUnregister(t);
        }
        
        public override void UninstallControls()
        {
            base.UninstallControls();
            
        }
        #endregion

        /// <summary>
        /// Null when the host is not Outlook.
        /// </summary>
        public Microsoft.Office.Interop.Outlook._Application OutlookApp
        {
            get { return HostApplication as Microsoft.Office.Interop.Outlook._Application; }
        }

        /// <summary>
        /// The provider does its calendar scan here, during Outlook startup.
        /// </summary>
        private void adxOutlookEvents_Startup(object sender, EventArgs e)
        {
            _provider = new ZalbeZaOutlookProvider(this.OutlookApp);
        }

        /// <summary>
        /// A missing application path, a failed start, or a click before Startup has created the
        /// provider all end in the same message.
        /// </summary>
        private void adxCommandBarButton1_Click(object sender)
        {
            try
            {
                _provider.ShowApp();
            }
            catch
            {
                MessageBox.Show("Unable to start ZalbeZa.  Please ensure that ZalbeZa is installed.");
            }
            
        }

    }

}
