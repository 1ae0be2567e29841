/*
 * Stand-in for Add-in Express for Office (namespace AddinExpress.MSO), written from the add-in's
 * calls: the add-in module base class, the Outlook application events component and the command
 * bar with its button. The components add themselves to the module's container as the designer
 * code expects. The Office host calls in through OnConnection (hands over the application
 * object), OnStartupComplete (raises Startup on the module's Outlook events) and a button's
 * PerformClick, the way Office reaches a real module through COM. ADXRegister writes the Office
 * add-in key for the module's ProgId under HKCU, and ADXUnregister removes it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace AddinExpress.MSO
{
    public enum ADXOfficeHostApp
    {
        ohaOutlook
    }

    public enum ADXMsoBarPosition
    {
        msoBarTop
    }

    public delegate void ADXClick_EventHandler(object sender);

    public class ADXAddinModule : Component
    {
        private const string OUTLOOK_ADDINS_KEY = "Software\\Microsoft\\Office\\Outlook\\Addins\\";

        private string _addinName;
        private ADXOfficeHostApp _supportedApps;
        private object _hostApplication;

        public string AddinName
        {
            get { return _addinName; }
            set { _addinName = value; }
        }

        public ADXOfficeHostApp SupportedApps
        {
            get { return _supportedApps; }
            set { _supportedApps = value; }
        }

        public object HostApplication
        {
            get { return _hostApplication; }
        }

        public virtual IContainer GetContainer()
        {
            return null;
        }

        /// <summary>
        /// Takes the command bar controls out of the host's toolbars.
        /// </summary>
        public virtual void UninstallControls()
        {
            IContainer container = GetContainer();
            if (container == null)
                return;
            foreach (IComponent component in container.Components)
            {
                ADXCommandBar bar = component as ADXCommandBar;
                if (bar != null)
                    bar.Controls.Clear();
            }
        }

        #region Host side
        /// <summary>
        /// Called by the Office host when it loads the add-in.
        /// </summary>
        public void OnConnection(object application)
        {
            _hostApplication = application;
        }

        /// <summary>
        /// Called by the Office host once it has started: raises Startup on each Outlook events
        /// component of the module.
        /// </summary>
        public void OnStartupComplete()
        {
            IContainer container = GetContainer();
            if (container == null)
                return;
            foreach (IComponent component in container.Components)
            {
                ADXOutlookAppEvents events = component as ADXOutlookAppEvents;
                if (events != null)
                    events.RaiseStartup(this);
            }
        }
        #endregion

        #region Registration
        public static void ADXRegister(Type t)
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(OUTLOOK_ADDINS_KEY + ProgIdOf(t));
            key.SetValue("FriendlyName", t.FullName);
            key.SetValue("LoadBehavior", 3);
            key.Close();
        }

        public static void ADXUnregister(Type t)
        {
            Registry.CurrentUser.DeleteSubKeyTree(OUTLOOK_ADDINS_KEY + ProgIdOf(t), false);
        }

        private static string ProgIdOf(Type t)
        {
            object[] attributes = t.GetCustomAttributes(typeof(ProgIdAttribute), false);
            return attributes.Length > 0 ? ((ProgIdAttribute)attributes[0]).Value : t.FullName;
        }
        #endregion
    }

    public class ADXOutlookAppEvents : Component
    {
        public event EventHandler Startup;

        public ADXOutlookAppEvents(IContainer container)
        {
            container.Add(this);
        }

        internal void RaiseStartup(object sender)
        {
            if (Startup != null)
                Startup(sender, EventArgs.Empty);
        }
    }

    public class ADXCommandBarControlCollection : Collection<ADXCommandBarButton>
    {
    }

    public class ADXCommandBar : Component
    {
        private string _commandBarName;
        private string _commandBarTag;
        private ADXCommandBarControlCollection _controls = new ADXCommandBarControlCollection();
        private ADXMsoBarPosition _position;
        private int _updateCounter;
        private bool _useForRibbon;

        public ADXCommandBar(IContainer container)
        {
            container.Add(this);
        }

        public string CommandBarName
        {
            get { return _commandBarName; }
            set { _commandBarName = value; }
        }

        public string CommandBarTag
        {
            get { return _commandBarTag; }
            set { _commandBarTag = value; }
        }

        public ADXCommandBarControlCollection Controls
        {
            get { return _controls; }
        }

        public ADXMsoBarPosition Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public int UpdateCounter
        {
            get { return _updateCounter; }
            set { _updateCounter = value; }
        }

        public bool UseForRibbon
        {
            get { return _useForRibbon; }
            set { _useForRibbon = value; }
        }
    }

    public class ADXCommandBarButton : Component
    {
        private string _caption;
        private string _controlTag;
        private string _descriptionText;
        private string _shortcutText;
        private string _tooltipText;
        private Color _imageTransparentColor;
        private int _updateCounter;

        public event ADXClick_EventHandler Click;

        public ADXCommandBarButton(IContainer container)
        {
            container.Add(this);
        }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        public string ControlTag
        {
            get { return _controlTag; }
            set { _controlTag = value; }
        }

        public string DescriptionText
        {
            get { return _descriptionText; }
            set { _descriptionText = value; }
        }

        public string ShortcutText
        {
            get { return _shortcutText; }
            set { _shortcutText = value; }
        }

        public string TooltipText
        {
            get { return _tooltipText; }
            set { _tooltipText = value; }
        }

        public Color ImageTransparentColor
        {
            get { return _imageTransparentColor; }
            set { _imageTransparentColor = value; }
        }

        public int UpdateCounter
        {
            get { return _updateCounter; }
            set { _updateCounter = value; }
        }

        /// <summary>
        /// Called by the Office host when the user clicks the button.
        /// </summary>
        public void PerformClick()
        {
            if (Click != null)
                Click(this);
        }
    }
}
