/*
 * The exchange file between the Outlook add-in, which writes it, and the desktop program, which
 * reads it: every Outlook calendar the add-in found with its busy time, kept with BinaryFormatter
 * in <ApplicationData>\ZalbeZa3\ZalbeZaOutlook.dat. The add-in's workers (one thread per
 * calendar) call Save on the same object, so Save holds a lock; it writes a temporary file and
 * then swaps it in, so the desktop program never reads a half-written file. Load gives null
 * when there is no file. After Dispose, Save writes nothing.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace FreeBusyLib.Data
{
    [Serializable()]
    public class OutlookData : IDisposable
    {
        #region Fields
        private OutlookCalendarCollection _calendars;
        [NonSerialized()]
        private object _saveLock = new object();
        [NonSerialized()]
        private bool _disposed;
        #endregion

        #region Constructor
        public OutlookData()
        {
        }
        #endregion

        #region Public Properties
        public OutlookCalendarCollection Calendars
        {
            get { return _calendars; }
            set { _calendars = value; }
        }

        /// <summary>
        /// Worked out on each call, so it follows the current user's ApplicationData folder.
        /// </summary>
        public static string FileName
        {
            get
            {
                string dirName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppConstants.USER_DATA_DIRECTORY);
                return Path.Combine(dirName, AppConstants.USER_DATA_OUTLOOK_FILE);
            }
        }
        #endregion

        #region Public Methods
        public void Save()
        {
            lock (_saveLock)
            {
                if (_disposed)
                {
                    return;
                }
                string fileName = FileName;
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));

                MemoryStream memStream = new MemoryStream();
                IFormatter formatter = new BinaryFormatter();
                formatter.Serialize(memStream, this);

                string tempName = fileName + ".tmp";
                File.WriteAllBytes(tempName, memStream.ToArray());
                if (File.Exists(fileName))
                {
                    File.Replace(tempName, fileName, null);
                }
                else
                {
                    File.Move(tempName, fileName);
                }
            }
        }

        public static OutlookData Load()
        {
            string fileName = FileName;
            if (!File.Exists(fileName))
            {
                return null;
            }
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                IFormatter formatter = new BinaryFormatter();
                return (OutlookData)formatter.Deserialize(fs);
            }
        }

        public void Dispose()
        {
            lock (_saveLock)
            {
                _disposed = true;
            }
        }
        #endregion

        [OnDeserialized()]
        private void OnDeserialized(StreamingContext context)
        {
            _saveLock = new object();
        }
    }
}
