/*
 * Shows the wait cursor on a control for the life of a using block and restores the saved cursor
 * on Dispose; DoEvents after each change lets it repaint.
 */
using System;
using System.Windows.Forms;

namespace WinGUI
{
  internal class WinGUIUtils
  {
    public static IDisposable WaitingCursor(Control ctrl)
    {
      return new UsingWaitCursor(ctrl);
    }

    private class UsingWaitCursor : IDisposable
    {
      Control m_control;
      Cursor m_saveCursor;
      public UsingWaitCursor(Control ctrl)
      {
        m_control = ctrl;
        m_saveCursor = m_control.Cursor;
        m_control.Cursor = Cursors.WaitCursor;
        Application.DoEvents();
      }
      public void Dispose()
      {
        m_control.Cursor = m_saveCursor;
        Application.DoEvents();
      }
    } // class UsingWaitCursor

  }
}
