/*
 * Holds the path, name and size of one file as a data-contract object, so all three properties are
 * serialized and each can be read or replaced after construction.
 */
namespace LANNENIA.FileSelection
{
    [System.Runtime.Serialization.DataContract]
    public class FileItem
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string fileFullPath;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string fileName;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private long fileSize;

        /// <summary>
        /// No checks are made: the name need not match the path, and null strings or a negative
        /// size are stored as given.
        /// </summary>
        public FileItem(string fileFullPath, string fileName, long fileSize)
        {
            this.fileFullPath = fileFullPath;
            this.fileName = fileName;
            this.fileSize = fileSize;
        }

        [System.Runtime.Serialization.DataMember]
        public string FileFullPath
        {
            get { return fileFullPath; }
            set { fileFullPath = value; }
        }

        [System.Runtime.Serialization.DataMember]
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        [System.Runtime.Serialization.DataMember]
        public long FileSize
        {
            get { return fileSize; }
            set { fileSize = value; }
        }
    }
}
