/*
 * Test support. Form code runs on one UI thread, one test body at a time, so the wizard's static
 * pages keep a single owning thread; a body may run Application.Run and end it with
 * Application.Exit. PumpUntil processes events until a condition holds. Answer closes the modal
 * dialogs that open while a body runs and records what they said.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace CYVETO.Diagnostics.Tests
{
	public static class Ui
	{
		private static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		private static Thread thread;

		public static void Run(Action body)
		{
			if (thread == null)
			{
				thread = new Thread(() => { foreach (Action work in queue.GetConsumingEnumerable()) work(); });
				thread.IsBackground = true;
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
			}
			Exception failure = null;
			ManualResetEvent done = new ManualResetEvent(false);
			queue.Add(() =>
			{
				try { body(); }
				catch (Exception e) { failure = e; }
				done.Set();
			});
			done.WaitOne();
			if (failure != null)
				throw new Exception(failure.Message, failure);
		}

		public static bool PumpUntil(Func<bool> condition, int timeoutMs = 15000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
			while (!condition())
			{
				if (DateTime.Now > end)
					return false;
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return true;
		}

		public static void Pump(int milliseconds)
		{
			PumpUntil(() => false, milliseconds);
		}

		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		}

		public static void Click(Control owner, string name)
		{
			Field<Button>(owner, name).PerformClick();
		}

		public static Button WizardButton(Form wizard, string name)
		{
			return (Button)wizard.Controls.Find(name, true)[0];
		}
	}

	/// <summary>
	/// While it lives, every modal dialog that opens (message box or form) is handed to the
	/// answer, which closes it; the texts of the message boxes are kept in Messages.
	/// </summary>
	public class Answer : IDisposable
	{
		private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		private readonly Action<Form> respond;
		public readonly List<string> Messages = new List<string>();

		public Answer(DialogResult result) : this(dialog => dialog.DialogResult = result)
		{
		}

		public Answer(Action<Form> respond)
		{
			this.respond = respond;
			timer.Interval = 100;
			timer.Tick += Tick;
			timer.Start();
		}

		private void Tick(object sender, EventArgs e)
		{
			foreach (Form form in Application.OpenForms)
			{
				if (form.IsDisposed || !form.Modal || !form.Visible)
					continue;
				if (form.GetType().Name == "MessageBoxForm")
					Messages.Add(form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form) as string);
				respond(form);
				return;
			}
		}

		public void Dispose()
		{
			timer.Stop();
			timer.Dispose();
		}
	}
}
