/*
 * Reads an AppLog file backwards, one record per MoveNext, starting at the owner's saved position
 * or at the end of the file. Each record is a BinaryReader string followed by an Int64 giving its
 * byte size. That trailing size lets the reader jump to the record's start, and the reached
 * position is written back to the owner's m_curPos.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

namespace BririRo
{
	public class LogEnumerator : IEnumerator, IDisposable
	{
		private AppLog m_owner;
		private int m_size;

		private FileStream m_fstrm = null;
		private BinaryReader m_br = null;

		private string m_curStr = string.Empty;

		public LogEnumerator( AppLog log ) {
            m_size = -Marshal.SizeOf( typeof( Int64 ) );
			m_owner = log;
		}

		#region IEnumerator

		#region IEnumerator Members

		public void Reset() {
			if ( m_fstrm != null ) {
				try {
					m_fstrm.Close();
				}
				catch {
				}
			}
			m_fstrm = null;
		}

		public object Current {
			get { return m_curStr; }
		}

		public bool MoveNext() {

			if ( m_fstrm == null ) {
				try {
					m_fstrm = new FileStream( m_owner.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite );
					m_br = new BinaryReader( m_fstrm );
				}
				catch {
					m_fstrm = null;
					return false;
				}
				try {
					if ( m_owner.m_curPos < 0 || m_owner.m_curPos > m_fstrm.Length )
						m_fstrm.Seek( 0, SeekOrigin.End );
					else
						m_fstrm.Seek( m_owner.m_curPos, SeekOrigin.Begin );
				}
				catch {
					m_fstrm.Close();
					m_fstrm = null;
					return false;
				}

			}
			try {
				Int64 pos = m_fstrm.Position;
				if ( pos > 0 ) {

					m_fstrm.Seek( m_size, SeekOrigin.Current );
					Int64 logSize = m_br.ReadInt64();

					// Example: at position 100 with stored size 20, the size is read from bytes 92
					// to 100, then seeking 100-8-20 lands at 72, the start of the string.
					m_fstrm.Seek( m_size - logSize, SeekOrigin.Current );

					pos = m_fstrm.Position;
					m_curStr = m_br.ReadString();


					// Leaving the stream at the record start makes the next MoveNext read the
					// preceding record's size field.
					m_fstrm.Position = pos;
					m_owner.m_curPos = pos;

					return true;
				}

				return false;

			}
			catch {
				return false;
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose() {
			Reset();

		}

		#endregion
		#endregion
	}
}
