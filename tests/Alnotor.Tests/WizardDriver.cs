/*
 * Hosts the wizard form on the test thread and moves it along by pumping Windows Forms messages
 * with Application.DoEvents, since no message loop runs. It reads and sets the form's private
 * fields by reflection, steps pages through Wizard.Next, and answers modal message boxes from a
 * timer that keeps ticking inside the box's own loop. The assembly attribute turns off parallel
 * test runs, because tests share static state such as Log and CheckUpdate and the registry.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using InstallWizard.Controls;
using InstallWizard.SampleWizard;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Alnotor.Tests
{
	/// <summary>
	/// Starts SampleWizard as Program.Main does and drives it through its own controls
	/// </summary>
	sealed class WizardDriver : IDisposable
	{
		public readonly SampleWizard Form;

		public WizardDriver(params string[] args) : this(new SampleWizard(args))
		{
		}

		public WizardDriver(SampleWizard form)
		{
			Form = form;
			Form.Show();
			Pump();
		}

		public Wizard Wizard => Get<Wizard>("wizardSample");

		public WizardPage Page => Wizard.SelectedPage;

		/// <summary>
		/// Looks up a private instance field of SampleWizard by name; a wrong name makes GetField
		/// return null and the call throw, and a wrong T throws InvalidCastException.
		/// </summary>
		public T Get<T>(string field) => (T)typeof(SampleWizard).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);

		public void Set(string field, object value) => typeof(SampleWizard).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Form, value);

		public void Next()
		{
			Wizard.Next();
			Pump();
		}

		/// <summary>
		/// Single throws if no button, or more than one, has exactly that text.
		/// </summary>
		public Button WizardButton(string text) => Wizard.Controls.OfType<Button>().Single(x => x.Text == text);

		/// <summary>
		/// Walks welcome → licence → group (by its radio text) → configuration (by its id) → next page
		/// </summary>
		public void WalkToConfiguration(string group, string configId)
		{
			Next();
			Get<CheckBox>("checkIAgree").Checked = true;
			Next();
			Get<Panel>("grpGroupConfType").Controls.OfType<RadioButton>().Single(x => x.Text == group).Checked = true;
			Next();
			ListView list = Get<ListView>("lwProductConfType");
			// A null configId matches nothing, so the walk stops on whatever page the group choice
			// led to; the page check also stops it when the wizard has skipped the list.
			ListViewItem item = list.Items.Cast<ListViewConfigurationItem>().FirstOrDefault(x => x.Element.ID == configId);
			if (item != null && Page == Get<WizardPage>("pageSelectProductConfType"))
			{
				item.Selected = true;
				Next();
			}
		}

		/// <summary>
		/// Answers the next message box with the button of that text; returns the box's texts
		/// </summary>
		public Func<string> Answer(string button)
		{
			string texts = null;
			// A Windows Forms timer ticks on the UI thread, so it still fires while a message box
			// runs its modal loop inside a click handler.
			var timer = new Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				// Any open form other than the wizard is taken to be the box.
				Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x != Form);
				if (box == null)
					return;
				timer.Stop();
				// The texts come from the box's private string fields, joined with spaces; the
				// returned getter gives null until the box has been answered.
				texts = string.Join(" ", box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Select(x => x.GetValue(box)).OfType<string>());
				box.Controls.OfType<Button>().Single(x => x.Text == button).PerformClick();
			};
			timer.Start();
			return () => texts;
		}

		/// <summary>
		/// With no condition it handles pending messages once and returns; otherwise it loops every
		/// 10 ms until the condition holds or timeoutMs passes, then asserts the condition, so a
		/// timeout fails the test.
		/// </summary>
		public static void Pump(Func<bool> until = null, int timeoutMs = 20000)
		{
			Stopwatch watch = Stopwatch.StartNew();
			do
			{
				Application.DoEvents();
				if (until == null)
					return;
				Thread.Sleep(10);
			}
			while (!until() && watch.ElapsedMilliseconds < timeoutMs);
			Assert.True(until(), "timed out");
		}

		public void Dispose()
		{
			// The final Pump handles the messages queued by closing and disposing the form before
			// the next test builds a new one.
			Set("endDialog", true);
			Form.Close();
			Form.Dispose();
			Pump();
		}
	}
}
