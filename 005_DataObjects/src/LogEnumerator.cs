/*
 * Walks an AppLog file backward, one string record per MoveNext. Each record is a
 * BinaryWriter-style string followed by an Int64 holding its byte length. The walk starts from the
 * owner's m_curPos, or from the end when that position is out of range. After each read, the
 * record's start is written back to the owner, so the next open resumes there.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

namespace DataObjects
{
  public class LogEnumerator : IEnumerator, IDisposable
  {
    AppLog m_owner;
    FileStream m_fstrm = null;
    BinaryReader m_br = null;
    string m_curStr = string.Empty;
    int m_size;

    public LogEnumerator(AppLog log)
    {
      // Negative Int64 size, used to step back over the length trailer.
      m_size = -Marshal.SizeOf(typeof(Int64));
      m_owner = log;
    }
    public void Reset()
    {
      if (m_fstrm != null)
      {
        try
        {
          m_fstrm.Close();
        }
        catch
        {
        }
      }
      m_fstrm = null;
    }
 
    public object Current
    {
      get { return m_curStr; }
    }

    public bool MoveNext()
    {
      if (m_fstrm == null)
      {
        try
        {
          m_fstrm = new FileStream(m_owner.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
          m_br = new BinaryReader(m_fstrm);
        }
        catch
        {
          m_fstrm = null;
          return false;
        }
        try
        {
          // Reset only closes the stream; the next MoveNext reopens it and resumes from the shared
          // m_curPos rather than from the end.
          if (m_owner.m_curPos < 0 || m_owner.m_curPos > m_fstrm.Length)
            m_fstrm.Seek(0, SeekOrigin.End);
          else
            m_fstrm.Seek(m_owner.m_curPos, SeekOrigin.Begin);
        }
        catch
        {
          m_fstrm.Close();
          m_fstrm = null;
          return false;
        }
      }
      try
      {
        long pos = m_fstrm.Position;
        if (pos <= 0)
          return false;
        // From position 100 with a trailer of 20, reading the length returns to 100, and seeking
        // -8-20 lands at 72, where the string is read.
        m_fstrm.Seek((long)m_size, SeekOrigin.Current);
        Int64 l = m_br.ReadInt64();
        m_fstrm.Seek((long)(m_size - l), SeekOrigin.Current);
        pos = m_fstrm.Position;
        m_curStr = m_br.ReadString();
        // Moves back to the record start so the following call reads the previous record's
        // trailer.
        m_fstrm.Position = pos;
        m_owner.m_curPos = pos;
        return true;
      }
      catch
      {
        return false;
      }
    } // MoveNext

    public void Dispose()
    {
      Reset();
    }
  } // class LogEnumerator
}
