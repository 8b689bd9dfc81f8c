/*
 * Stand-in for the FuelAdvance wizard components, written from their callers. A WizardPage is a
 * user control shown by a wizard host. It raises NextClicked, BackClicked and CancelClicked when
 * the host's buttons are pressed, and PageEntered when the host shows it. Its three button states
 * tell the host whether each button is enabled; the host follows a change at once, also while the
 * page is shown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FuelAdvance.Components.Windows.Wizards
{
	public delegate void WizardButtonClickedEventHandler(object sender, WizardButtonClickedEventArgs e);

	/// <summary>
	/// A handler sets TargetPage to the page the wizard shows after the click; left null, the
	/// wizard stays on the current page.
	/// </summary>
	public class WizardButtonClickedEventArgs : EventArgs
	{
		private WizardPage targetPage;

		public WizardPage TargetPage
		{
			get { return targetPage; }
			set { targetPage = value; }
		}
	}

	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class WizardButtonState
	{
		private bool enabled = true;

		public event EventHandler Changed;

		public bool Enabled
		{
			get { return enabled; }
			set
			{
				if (enabled == value)
					return;
				enabled = value;
				if (Changed != null)
					Changed(this, EventArgs.Empty);
			}
		}
	}

	public class WizardPage : UserControl
	{
		private readonly WizardButtonState nextButtonState = new WizardButtonState();
		private readonly WizardButtonState backButtonState = new WizardButtonState();
		private readonly WizardButtonState cancelButtonState = new WizardButtonState();
		private string title = "";

		public event WizardButtonClickedEventHandler NextClicked;
		public event WizardButtonClickedEventHandler BackClicked;
		public event CancelEventHandler CancelClicked;
		public event EventHandler PageEntered;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public WizardButtonState NextButtonState
		{
			get { return nextButtonState; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public WizardButtonState BackButtonState
		{
			get { return backButtonState; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public WizardButtonState CancelButtonState
		{
			get { return cancelButtonState; }
		}

		public string Title
		{
			get { return title; }
			set { title = value; }
		}

		public virtual void OnNextClicked(WizardButtonClickedEventArgs e)
		{
			if (NextClicked != null)
				NextClicked(this, e);
		}

		public virtual void OnBackClicked(WizardButtonClickedEventArgs e)
		{
			if (BackClicked != null)
				BackClicked(this, e);
		}

		public virtual void OnCancelClicked(CancelEventArgs e)
		{
			if (CancelClicked != null)
				CancelClicked(this, e);
		}

		public virtual void OnPageEntered(EventArgs e)
		{
			if (PageEntered != null)
				PageEntered(this, e);
		}
	}
}
