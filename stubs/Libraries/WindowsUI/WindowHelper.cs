/*
 * Stand-in for the CYVETO Windows UI framework's window helper, written from its callers. The
 * library lists the desktop's top-level windows and brings one to the front. Mono offers no way
 * to list other processes' windows, so this plain stand-in lists the open forms of this process
 * (Application.OpenForms) and activates one of them by its handle.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CYVETO.Framework.WindowsUI
{
	/// <summary>
	/// One window found by WindowHelper.EvaluateDesktopWindows: its title and its handle.
	/// </summary>
	public class WindowEvaluation
	{
		private readonly string windowTitle;
		private readonly IntPtr handle;

		public WindowEvaluation(string windowTitle, IntPtr handle)
		{
			this.windowTitle = windowTitle == null ? string.Empty : windowTitle;
			this.handle = handle;
		}

		public string WindowTitle
		{
			get { return windowTitle; }
		}

		public IntPtr Handle
		{
			get { return handle; }
		}
	}

	public class WindowHelper
	{
		private readonly List<WindowEvaluation> evaluatedWindows = new List<WindowEvaluation>();

		/// <summary>
		/// The windows found by the last EvaluateDesktopWindows call; empty before the first one.
		/// </summary>
		public List<WindowEvaluation> EvaluatedWindows
		{
			get { return evaluatedWindows; }
		}

		/// <summary>
		/// Replaces EvaluatedWindows with the visible open forms of this process that have a
		/// window handle. A form owned by another thread is read on its own thread.
		/// </summary>
		public void EvaluateDesktopWindows()
		{
			evaluatedWindows.Clear();
			List<Form> forms = new List<Form>();
			foreach (Form form in Application.OpenForms)
				forms.Add(form);
			foreach (Form form in forms)
			{
				if (form.IsDisposed || !form.IsHandleCreated)
					continue;
				Form current = form;
				Func<WindowEvaluation> read = delegate
				{
					return current.Visible ? new WindowEvaluation(current.Text, current.Handle) : null;
				};
				WindowEvaluation window = current.InvokeRequired ? (WindowEvaluation)current.Invoke(read) : read();
				if (window != null)
					evaluatedWindows.Add(window);
			}
		}

		/// <summary>
		/// Restores, shows in front and activates the form of this process with the given handle.
		/// Returns false when no such form is open (windows of other processes cannot be reached).
		/// </summary>
		public bool ActivateWindow(IntPtr handle)
		{
			Form form = Control.FromHandle(handle) as Form;
			if (form == null || form.IsDisposed)
				return false;
			MethodInvoker activate = delegate
			{
				if (form.WindowState == FormWindowState.Minimized)
					form.WindowState = FormWindowState.Normal;
				form.Show();
				form.BringToFront();
				form.Activate();
			};
			if (form.InvokeRequired)
				form.Invoke(activate);
			else
				activate();
			return true;
		}
	}
}
