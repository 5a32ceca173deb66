/*
 * Tracks a resumable download of several files into one directory. Each file arrives as
 * <name>.PART<suffix>, is renamed to <name>.UPDATE<suffix> when complete, and FinishUpdate then
 * renames it to <name>.UPDATE. The constructor deletes stale copies and FindCurrent moves
 * m_curFile to the first file still to fetch. Callers then resume with GetPartialFilePosition,
 * append chunks through SaveToPartial and call FinishUpdate once Done.
 */
using System;
using System.IO;

namespace DataObjects
{
    public class UpdateFiles
    {
        private string[] m_files;
        private string m_svers;
        private string m_path;
        private int m_curFile = 0;
        public UpdateFiles(string[] files, string path)
        {
            // files[0] is the version suffix and the rest are file names. files needs at least the
            // suffix; with only that, Done is true at once.
            m_svers = files[0];
            m_files = new string[files.Length - 1];
            Array.Copy(files, 1, m_files, 0, files.Length - 1);
            m_path = path;
            PreProcess();
            FindCurrent();
        }

        private void PreProcess()
        {
            foreach (var file in m_files)
            {
                // Deletes each PART or UPDATE file of this name whose path does not end with the
                // current suffix. The UPDATE* pattern also matches the plain <name>.UPDATE output
                // of FinishUpdate.
                CleanFiles(Directory.GetFiles(m_path, file + ".UPDATE*"), file + ".UPDATE" + m_svers);
                CleanFiles(Directory.GetFiles(m_path, file + ".PART*"), file + ".PART" + m_svers);
            }
        }

        private void CleanFiles(string[] dirFiles, string chkFile)
        {
            foreach(var f in dirFiles)
            {
                if (! f.EndsWith(chkFile))
                {
                    File.Delete(f);
                }
            }            
        }

        private void FindCurrent()
        {
            if (Done)
                m_curFile = 0;
            // Skips files whose UPDATE copy already exists and stops at the first file with a PART
            // copy or with neither. For example, with app.UPDATEv2 and lib.PARTv2 present,
            // m_curFile ends on lib.
            while (! Done )
            {
                var f = Directory.GetFiles(m_path, CurrentPartialFile);
                if ( f != null && f.Length != 0)
                {
                    // Means the transfer of this file is incomplete, resume with it
                    break;                    
                }
                else
                {
                    f = Directory.GetFiles(m_path, CurrentUpdateFile);
                    if (f == null || f.Length == 0) return;
                    // File is transferred to local location but not copied to the file destination
                    // To avoid stale local files PreProcess is called before FindCurrent.
                    m_curFile++;
                }
            }
        }

        /// <summary>
        /// Returns the partial file's length as the resume offset, or 0 when the file is missing or
        /// cannot be opened.
        /// </summary>
        public long GetPartialFilePosition()
        {
            long pos = 0;
            var f = Directory.GetFiles(m_path, CurrentPartialFile);
            if (f != null && f.Length != 0)
            {
                FileStream fs = null;
                try
                {
                    fs = new FileStream(f[0], FileMode.Open, FileAccess.Read);
                    pos = fs.Length;
                } catch { }
                if (fs != null)                    
                    fs.Close();
            }
            return pos;
        }

        /// <summary>
        /// A null or empty buffer marks the end of the current file: its PART copy is renamed to
        /// UPDATE and the next file becomes current.
        /// </summary>
        public void SaveToPartial(byte[] buff)
        {
            if ( buff != null && buff.Length != 0 )
            {
                FileStream fs = new FileStream(FullPathPartial, FileMode.Append, FileAccess.Write, FileShare.Read);
                fs.Write(buff, 0, buff.Length);
                fs.Flush();
                fs.Close();
            }
            else
            {
                File.Move(FullPathPartial, FullPathUpdate);                
                m_curFile++;
            }
        }

        /// <summary>
        /// Restarts at the first file and renames each UPDATE copy to &lt;name&gt;.UPDATE. If a
        /// move fails, the exception is rethrown with m_curFile left on that file.
        /// </summary>
        public void FinishUpdate()
        {
            m_curFile = 0;
            while( ! Done )
            {
                try
                {
                    File.Move(FullPathUpdate, FullPathCurrent);
                }
                catch { throw; }
                m_curFile++;
            }
        }

        public string CurrentFile { get { return m_files[m_curFile]; } }
        public string CurrentPartialFile { get { return CurrentFile + ".PART" + m_svers; } }
        public string CurrentUpdateFile { get { return CurrentFile + ".UPDATE" + m_svers; } }
        public string FullPathPartial { get { return m_path + Path.DirectorySeparatorChar + CurrentPartialFile; } }
        public string FullPathUpdate { get { return m_path + Path.DirectorySeparatorChar + CurrentUpdateFile; } }
        public string FullPathCurrent { get { return m_path + Path.DirectorySeparatorChar + CurrentFile + ".UPDATE"; } }
        public bool Done { get { return m_curFile >= m_files.Length; } }
    }
}
