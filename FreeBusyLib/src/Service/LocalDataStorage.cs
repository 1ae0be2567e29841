/*
 * Keeps one UserDataStore object in a binary-serialized file under a given directory, with a
 * ".bak" copy of that file beside it. The store is loaded lazily on first access to DataStore. The
 * main file is tried first, then the backup, and a fresh UserDataStore is created when both fail
 * or no file exists. Save serializes the store into memory, overwrites the main file, copies it
 * over the backup and then calls Saved on the store.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Web.Services.Protocols;
using System.Xml.Xsl;
using System.Xml.XPath;
using FreeBusyLib.Data;

namespace FreeBusyLib.Service
{
	public class LocalDataStorage
	{						
		string _dirName;
		string _fileName;
		UserDataStore _dataStore;

		public string DirectoryName { get { return _dirName; } }
		public string FileName { get { return _fileName; } }
	
		public bool IsDirty()
		{			
			return DataStore.IsDirty();
		}

		public LocalDataStorage(string dirName, string fileName)
		{
			_dirName = dirName;
			_fileName = fileName;
		}
				
		public UserDataStore DataStore
		{
			get
			{
				// The first read of DataStore loads the store, including a read made through
				// IsDirty. After that the same object is returned and the file is not read again.
				if (_dataStore == null)
				{
					InitDataStore();
				}

				return _dataStore;
			}
		}	

		private void InitDataStore()
		{
			string fileName = "";

			try
			{
				fileName = Path.Combine(_dirName, _fileName);

				_dataStore = LoadDataObject(fileName);
			}
			catch(Exception e)
			{
				// This is reached only when combining the path or reading or deserializing the
				// main file throws. A missing main file makes LoadDataObject return null without
				// throwing, so the backup is not tried in that case. The first error is logged
				// only when the backup loads.
				try
				{
					_dataStore = LoadDataObject(fileName + ".bak");

					new ExceptionLogger(e);
				}
				catch(Exception exc)
				{
					_dataStore = new UserDataStore();
					new ExceptionLogger(exc);
				}
			}

			if (_dataStore == null)
			{
				_dataStore = new UserDataStore();
			}
		}

		public void Save()
		{
			// The backup is copied from the file just written. If the write throws, the old backup
			// is left untouched, and Saved is reached only when both steps succeed.
			SaveDataObject(DataStore);
			SaveBackup();

			DataStore.Saved();
		}

		private void SaveBackup()
		{
			string fileName = Path.Combine(_dirName, _fileName);
	
			File.Copy(fileName, fileName + ".bak", true);
		}

		public void SaveDataObject(UserDataStore dataObject)
		{			
			if (!Directory.Exists(_dirName))
			{
				Directory.CreateDirectory(_dirName);
			}

			// The store is serialized into memory before the file is opened. A serialization error
			// therefore throws before FileMode.Create truncates the existing file.
			MemoryStream memStream = new MemoryStream();
			
			IFormatter formatter = new BinaryFormatter();
			
			formatter.Serialize(memStream, dataObject);

			WriteByteArrayToFile(memStream.ToArray());
		}

		private UserDataStore LoadDataObject(string fileName)
		{
			FileStream fs = null;

			try
			{																
				if (File.Exists(fileName))
				{
					fs = new FileStream(fileName, FileMode.Open);
					
					// The buffer is sized from the file length. ReadByteArrayFromFile loops
					// because a single Read may return fewer bytes than were asked for.
					byte[] data = new byte[fs.Length];
		
					ReadByteArrayFromFile(fs, data);

					MemoryStream memStream = new MemoryStream(data);
					
					IFormatter formatter = new BinaryFormatter();

					return (UserDataStore)formatter.Deserialize(memStream);
				}
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
			}

			return null;
		}

		private void WriteByteArrayToFile(byte[] data)
		{			
			if (!Directory.Exists(_dirName))
			{
				Directory.CreateDirectory(_dirName);
			}

			string fileName = Path.Combine(_dirName, _fileName);

			using(Stream writer = new FileStream(fileName, 
				FileMode.Create, FileAccess.Write, FileShare.None)) 
			{
				writer.Write(data, 0, data.Length);
				writer.Flush();
				writer.Close();
			}		
		}

		private static void ReadByteArrayFromFile(Stream stream, byte[] data) 
		{
			int offset = 0;
			int remaining = data.Length;

			while (remaining > 0) 
			{
				int read = stream.Read(data, offset, remaining);

				// A zero-byte read before the buffer is full means the file ended early, for
				// example because it shrank after Length was taken.
				if (read <= 0)
					throw new EndOfStreamException(String.Format(
						"End of stream reached with {0} bytes left to read", remaining));

				remaining -= read;
				offset += read;
			}
		}
	}
}
