/*
 * Records a file's path, last-write time and size as a snapshot, so a later check can tell whether
 * the file on disk has changed. Assigning the path refreshes the snapshot at once. IsModified
 * builds a fresh instance for the same path and compares the two ToString forms. A lazily created,
 * case-insensitive dictionary lets callers attach extra values to the snapshot.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace JaldeNia.IO
{
    public class FileUniquenessData
    {
        #region Private fields

        private string _filePath = string.Empty;
        private DateTime _modDate = DateTime.MinValue;
        private long _fileSize = 0;
        private Dictionary<string, object>? _customProps = null;

        #endregion


        #region Constructors

        public FileUniquenessData()
        {
        }

        public FileUniquenessData(string filePath)
        {
            this.FilePath = filePath;
        }

        #endregion


        #region Properties

        public string FilePath
        {
            get
            {
                return _filePath;
            }

            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));

                _filePath = value;
                // Refreshing here keeps date and size in step with the path; an empty path makes
                // the refresh return early, which leaves the earlier values in place.
                RefreshFileInfo();
            }
        }

        #endregion


        #region Methods

        public void RefreshFileInfo()
        {
            if (string.IsNullOrEmpty(_filePath))
                return;

            if (File.Exists(_filePath))
            {
                try
                {
                    // Retrieve mod date and fileSize
                    FileInfo fileInfo = new FileInfo(_filePath);
                    _modDate = fileInfo.LastWriteTime;
                    _fileSize = fileInfo.Length;
                    return;
                }
                catch (Exception)
                {
                }
            }

            // Reached when the file is missing or FileInfo throws; the snapshot falls back to
            // MinValue and 0, the same values a new instance starts with.
            _modDate = DateTime.MinValue;
            _fileSize = 0;
        }

        public DateTime ModificationDate { get { return _modDate; } }

        public long FileSize { get { return _fileSize; } }

        public override string ToString()
        {
            return $"{(_filePath ?? string.Empty)};{_modDate:O};{_fileSize}";
        }    

        public bool IsModified()
        {
            FileUniquenessData current = new FileUniquenessData(_filePath);
            // Example: if the file grew from 100 to 120 bytes, the strings end in ;100 and ;120
            // and this returns true; a deleted file compares as MinValue and 0.
            return (string.Equals(this.ToString(), current.ToString(), StringComparison.OrdinalIgnoreCase) == false);
        }

        public void SetCustomProperty(string propName, object value)
        {
            if (_customProps == null)
                _customProps = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);

            if (_customProps.ContainsKey(propName))
                _customProps[propName] = value;
            else
                _customProps.Add(propName, value);
        }

        public object? GetCustomProperty(string propName)
        {
            if (_customProps == null)
                return null;

            object? propValue = null;
            _customProps.TryGetValue(propName, out propValue);
            return propValue;
        }

        #endregion
    }
}
