/*
 * A Windows Forms setup wizard that walks the user through several steps: license acceptance, a
 * configuration group, a configuration, a license level, a work scheme and options for connecting
 * mobile devices. It then makes sure a platform MSI is installed and finally launches the chosen
 * template with a key/value argument list. Page flow runs through two wizard events:
 * BeforeSwitchPages validates the page being left and can redirect the target index, and
 * AfterSwitchPages prepares the page just shown and jumps over pages that need no input. Choices
 * live in shared fields and radio buttons that the finish step reads. The platform check runs on a
 * background thread, and the download runs through WebClient events; both marshal their results
 * back with Invoke.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Reflection;
using Alnotor.ZalvaVik.Desktop;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Net;
using System.Text;
using System.ServiceProcess;
using System.Linq;
using Assets15.InstallWizard;
using Assets15.InstallWizard.PageProcessors;
using static Assets15.InstallWizard.WizardState;

namespace InstallWizard.SampleWizard
{
	public class SampleWizard : Form
	{
		/// <summary>
		/// While true, the TSD work mode, expert options and connection type pages are jumped over
		/// in _onAfterSwitchPages. It starts true, and the command-line handler only ever sets it
		/// to true.
		/// </summary>
		bool skipWire = true;

		/// <summary>
		/// Display text for configurations whose GroupName is empty. LoadGroupList shows "" under
		/// this text, and LoadList maps it back to "" when filtering.
		/// </summary>
		const string OTHER = "Другое";
		/// <summary>
		/// Relative log file name passed to the platform installer through the /l switch in
		/// _installMSPlatformFromLocalPath.
		/// </summary>
		const string MSI_LOG_FILENAME = "install_log.txt";

		/// <summary>
		/// Stored in linkLabelExpertOptions1.Tag by the constructor, and read back by
		/// ExpertOptions_LinkClicked.
		/// </summary>
		private const string InternetGateHelpLink = "https://www.vendor.example/support/224474/";
		private const string CustomAccessConfigurationHelpLink = "https://www.vendor.example/support/224479/";

		/// <summary>
		/// Shared with SelectLicenseLevelPageProcessor. It carries SelectedConfigElement, and it
		/// supplies the SelectedProductLevel that the work-type page filters on.
		/// </summary>
		WizardState _wizardState = new WizardState();
		/// <summary>
		/// Once true, SampleWizard_FormClosing stops asking for confirmation. It is set when the
		/// finish description is built and before each forced Close on a fatal error.
		/// </summary>
		protected bool endDialog = false;
		/// <summary>
		/// Set by "-app 1" on the command line; it makes the license level page skip itself.
		/// </summary>
		private bool skipApp = false;
		/// <summary>
		/// Set when "-onecconfigid" matches a configuration. The product configuration page is then
		/// skipped, and _onAfterSelectProductConfType leaves the preselected item alone.
		/// </summary>
		private bool skipConf = false;
		/// <summary>
		/// Set by LoadGroupList when no configuration groups exist, so the group page moves on by
		/// itself.
		/// </summary>
		private bool skipGroupConf = false;
        /// <summary>
        /// Template name taken from column 0 of the chosen work-scheme row. When it is empty,
        /// _installSelectedKonf falls back to the configuration's Asset15Template and then to the
        /// common default.
        /// </summary>
        string selectedTemplate = "";
		/// <summary>
		/// This field and the next two are copied from columns 9, 2 and 7 of the chosen work-scheme
		/// row and passed on as install arguments.
		/// </summary>
		private string _productName = "";
		private string _productOption = "";
		private string _marking = "";
		/// <summary>
		/// The chosen configuration item. _beforeSelectProductConfType cancels a forward move while
		/// it is null, and later steps dereference it without checking.
		/// </summary>
		private ListViewConfigurationItem selectedConfig = null;
		/// <summary>
		/// Check-mark image drawn in boolean cells of lwProductConfType. It is null if the image
		/// list lacks the key, and drawing then skips the image.
		/// </summary>
		private Image trueImage = null;
		/// <summary>
		/// Guards LoadGroupList so the group radio buttons are built only once. It becomes true
		/// only when at least one group was found.
		/// </summary>
		private bool groupLoaded = false;
		/// <summary>
		/// Background platform check. A new one is not started while Join(0) reports the previous
		/// one still running.
		/// </summary>
		private Thread _checkMSInstalledThread;
		private const string DOS_CONFIG_NAME = "DOS_TSD";
	    private const string DEFAULT_WIN_SERVICE_NAME = "Zalvavikserver";
	    /// <summary>
	    /// Null until the user answers the update prompt in IsMSPlatformValid; true means "download
	    /// the newer version" and false means "keep the installed one". It is reset to null before
	    /// each download so the next check asks again.
	    /// </summary>
	    private bool? NeedUpdateOrUnknown = null;
        /// <summary>
        /// Newest platform release found by IsMSPlatformValid. Its FilePath becomes the download
        /// URL; when it is null, a built-in URL is used.
        /// </summary>
        private Alnotor.Infrastructure.CheckUpdate.SoftwareVersionDescription newVersion = null;
		/// <summary>
		/// Temp path that the downloaded MSI is saved to, and that is installed when the download
		/// completes without error.
		/// </summary>
		private string _msPlatformDestFileName;
		/// <summary>
		/// Text of the checked group radio button, used as the LoadList filter. It stays null until
		/// a group is picked, which lists every group.
		/// </summary>
		private string selectedGroup;
		/// <summary>
		/// One WebClient is shared by the download and by the abort button, which calls CancelAsync
		/// on it.
		/// </summary>
		private WebClient _wc = new WebClient();

		private System.Windows.Forms.CheckBox checkIAgree;
		protected InstallWizard.Controls.WizardPage pageLicense;
		protected InstallWizard.Controls.WizardPage pageFinish;
		protected InstallWizard.Controls.WizardPage pageWelcome;
		protected InstallWizard.Controls.Wizard wizardSample;
		private System.Windows.Forms.ImageList iconAppsList;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RichTextBox textLicense;
		protected InstallWizard.Controls.WizardPage pageZalvaVikOnline;
		private System.Windows.Forms.GroupBox groupBoxMSOnline;
		private System.Windows.Forms.Label lblMSSetupOnlineStatus;
		private System.Windows.Forms.ProgressBar progressBarDownloadMS;
		private System.Windows.Forms.Button btnResetDownloadZalvaVik;
		protected InstallWizard.Controls.WizardPage pageSelectShopKonfa;
		private System.Windows.Forms.GroupBox grpTSDConnectionType;
		private System.Windows.Forms.Panel grpSelectKonfa;
		private System.Windows.Forms.Panel grpProductConfType;
		private System.Windows.Forms.Panel grpGroupConfType;
		protected System.Windows.Forms.RadioButton radioAsset15;
		protected InstallWizard.Controls.WizardPage pageSelectInstallType;
		private System.Windows.Forms.GroupBox grpSelectPlatformInstallType;
		private System.Windows.Forms.RadioButton radioInstallTypeServer;
		private System.Windows.Forms.RadioButton radioInstallTypeClient;
		private System.Windows.Forms.RadioButton radioInstallTypeFull;
		protected InstallWizard.Controls.WizardPage pageSelectProductConfType;
		protected InstallWizard.Controls.WizardPage pageSelectGroupConfType;
		protected InstallWizard.Controls.WizardPage pageSelectTSDConnectionType;
		protected System.Windows.Forms.RadioButton radioWire;
		protected System.Windows.Forms.RadioButton radioNoWireOffline;
		protected System.Windows.Forms.RadioButton radioNoWireOnline;
		protected System.Windows.Forms.RadioButton radioWireRemote;
		private System.Windows.Forms.ListView lwProductConfType;
		private System.Windows.Forms.ColumnHeader columnHeaderRadio;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ListView workTypelistView;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.LinkLabel linkLabel2;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.Label label5;
		private InstallWizard.Controls.WizardPage pageSelectWorkType;
		private System.Windows.Forms.ColumnHeader wtMrkColumn;
		private System.Windows.Forms.ColumnHeader wtKirColumn;
		private System.Windows.Forms.ColumnHeader wtISMPColumn;
		private System.Windows.Forms.ColumnHeader wtAddAction;
		private System.Windows.Forms.ColumnHeader wtScenarioColumn;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		private System.Windows.Forms.ColumnHeader columnHeader7;
		private System.Windows.Forms.ColumnHeader columnHeader8;
		private InstallWizard.Controls.WizardPage pageSelectTSDWorkMode;
		private System.Windows.Forms.GroupBox grpSelectTSDWorkMode;
		private System.Windows.Forms.Label labelTSDWorkMode3;
		private System.Windows.Forms.Label labelTSDWorkMode4;
		protected System.Windows.Forms.RadioButton radioTSDWorkMode3;
		protected System.Windows.Forms.RadioButton radioTSDWorkMode4;
		private InstallWizard.Controls.WizardPage pageExpertOptions;
		private System.Windows.Forms.GroupBox grpExpertOptions;
		private System.Windows.Forms.Label labelExpertOptions1;
		private System.Windows.Forms.Label labelExpertOptions2;
		private System.Windows.Forms.LinkLabel linkLabelExpertOptions1;
		private System.Windows.Forms.LinkLabel linkLabelExpertOptions2;
		protected System.Windows.Forms.RadioButton radioExpertOptions1;
		protected System.Windows.Forms.RadioButton radioExpertOptions2;

		/// <summary>
		/// InitializeComponent has to run first because every later step touches its controls.
		/// ProcessCommandLine runs after the list view is set up because it loads and selects items
		/// in that list.
		/// </summary>
		public SampleWizard(string[] args)
		{
			InitializeComponent ();

            linkLabelExpertOptions1.Tag = InternetGateHelpLink;
            linkLabelExpertOptions2.Tag = CustomAccessConfigurationHelpLink;

            // The EULA is found by its resource name through ExtractResource and loaded from the
            // assembly's manifest stream as RTF.
            ExtractResource extract = new ExtractResource();
            String eulaFileName = extract.GetResourceFullName(GlobalParameters.EULA_FILE_NAME);
            this.textLicense.LoadFile(this.GetType().Assembly.GetManifestResourceStream(
                eulaFileName), RichTextBoxStreamType.RichText);

			// Owner drawing hands every cell to LwProductConfType_DrawSubItem, which draws the
			// radio glyphs and check images.
			lwProductConfType.OwnerDraw = true;
			lwProductConfType.DrawSubItem += new DrawListViewSubItemEventHandler(LwProductConfType_DrawSubItem);
			lwProductConfType.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(LwProductConfType_DrawColumnHeader);
			// A 1-pixel-wide ImageList that is 30 pixels tall, set as SmallImageList, makes each
			// details-view row at least 30 pixels tall.
			this.SetHeight(lwProductConfType, 30);
			lwProductConfType.GridLines = true;

			// Looked up by the key given in InitializeComponent; a missing key yields null.
			trueImage = this.iconAppsList.Images["true.png"];

			// Command-line options can preselect choices and set skip flags before the first page
			// is shown.
			this.ProcessCommandLine(args);

			// The install-type group is hidden, so the designer default (full install checked) is
			// what the install steps read.
			this.grpSelectPlatformInstallType.Visible = false;

			this.SetListViewHeight(this.workTypelistView, 32);
		}

		/// <summary>
		/// Row height is set through a dummy ImageList: the height value becomes the image height,
		/// so 32 gives rows of at least 32 pixels.
		/// </summary>
		private void SetListViewHeight(ListView listView, int height)
		{
			ImageList imageList = new ImageList();
			imageList.ImageSize = new Size(1, height);
			listView.SmallImageList = imageList;
		}

		/// <summary>
		/// Загрузка списка конфигураций
		/// </summary>
		/// <param name="filter">Фильтр по названию группы конфигураций. Значение null - показать все.</param>
		private void LoadList(string filter)
		{
			// Cleared first so that repeated visits to the page do not stack duplicate items.
			this.lwProductConfType.Items.Clear();

			// Keeps only elements whose SupportTypes include one of the two listed support type
			// names.
			var assets15Elems = OneCConfigurationElement.GetAvaliableList("")
				.Where(x => x.SupportTypes.Any(t => t.Name == "Ass15Standardi" || t.Name == "Ass15Advanced"));
			// A null filter shows every group. OTHER matches elements with an empty GroupName; any
			// other filter must equal GroupName exactly.
			if (filter != null)
				assets15Elems = assets15Elems.Where(x => x.GroupName == (filter == OTHER ? "" : filter));

			foreach (var item in assets15Elems)
			{
				this.lwProductConfType.Items.Add(new ListViewConfigurationItem(item, true));
			}
		}

		/// <summary>
		/// Options are trimmed and compared case-insensitively, while their values in the next
		/// element must match exactly. Unknown options and unknown values change nothing. For
		/// example, "-TSDConnectionType NoWireOnline" checks radioNoWireOnline and sets skipWire.
		/// </summary>
		private void ProcessCommandLine(string[] args)
		{
			for (int i = 0; i < args.Length; i++)
			{
				string arg = args[i];
				if (!string.IsNullOrEmpty(arg))
				{
					switch (arg.Trim().ToLower())
					{
						// An option given as the last argument has no value and is ignored.
						case "-tsdconnectiontype":
							if (i + 1 < args.Length)
							{
								switch (args[i + 1])
								{
									case "Wire":
										this.radioWire.Checked = true;
										this.skipWire = true;
										break;
									case "NoWireOffline":
										this.radioNoWireOffline.Checked = true;
										this.skipWire = true;
										break;
									case "NoWireOnline":
										this.radioNoWireOnline.Checked = true;
										this.skipWire = true;
										break;
									case "WireRemote":
										this.radioWire.Checked = true;
										this.skipWire = true;
										break;
								}
							}
							break;
						// Loads the unfiltered list and looks for an item whose Element.ID equals
						// the value. On a match it selects and focuses the item, stores it in
						// selectedConfig and the wizard state, and sets skipConf. With no match,
						// the page is shown normally.
						case "-onecconfigid":
							if (i + 1 < args.Length)
							{
								LoadList(null);
								ListViewConfigurationItem item = lwProductConfType.Items.Cast<ListViewConfigurationItem>().FirstOrDefault(x => x.Element.ID == args[i + 1]);
								if (item != null)
								{
									item.Selected = true;
									item.Focused = true;
									lwProductConfType.FocusedItem = item;
									lwProductConfType.Select();
									this.selectedConfig = item;
									_wizardState.SelectedConfigElement = item.Element;
									this.skipConf = true;
								}
							}
							break;
						// Takes effect only if a successful "-onecconfigid" came earlier in the
						// arguments, since it needs skipConf and selectedConfig. It also requires
						// the value "1" and a configuration that supports Asset15.
						case "-app":
							if (this.skipConf && i + 1 < args.Length && this.selectedConfig != null)
							{
								if (args[i + 1] == "1" && this.selectedConfig.Asset15)
								{
									radioAsset15.Checked = true;
									this.skipApp = true;
								}
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Opens the URL the constructor stored in the clicked label's Tag.
		/// </summary>
		private void ExpertOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			LinkLabel linkLabel = sender as LinkLabel;
			if (linkLabel != null)
			{
				string url = linkLabel.Tag as string;
				RunProcess.OpenPage(url, "");
			}
		}

		/// <summary>
		/// Column headers of the work-type list use the system's default drawing.
		/// </summary>
		private void WorkTypelistView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
		{
			e.DrawDefault = true;
		}

		/// <summary>
		/// Wired to ItemSelectionChanged in InitializeComponent. It mirrors the selection into
		/// Checked, so only the selected row shows a filled radio glyph; with no selection, every
		/// row is unchecked.
		/// </summary>
		private void LwProductConfType_SelectedIndexChanged1(object sender, EventArgs e)
		{
			foreach (ListViewItem workTypeItem in this.lwProductConfType.Items)
			{
				ListViewItem selectedWorkTypeItem = this.lwProductConfType.SelectedItems.Count > 0 ? this.lwProductConfType.SelectedItems[0] : null;

				if (!object.ReferenceEquals(workTypeItem, selectedWorkTypeItem))
				{
					workTypeItem.Checked = false;
				}
				else
				{
					workTypeItem.Checked = true;
				}
			}
		}

		/// <summary>
		/// Column 0 shows a radio glyph that reflects the row's Checked state; every other column
		/// is drawn by default.
		/// </summary>
		private void WorkTypelistView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
		{
			if (e.ColumnIndex > 0)
			{
				e.DrawDefault = true;
				return;
			}

			RadioButtonState state = e.Item.Checked ? RadioButtonState.CheckedNormal : RadioButtonState.UncheckedNormal;
			var size = RadioButtonRenderer.GetGlyphSize(e.Graphics, state);
			var p = e.Bounds.Location;
			// Centers the glyph: with a cell 32 pixels tall and a 13-pixel glyph, the offset is
			// (32 - 13) / 2 = 9 in integer division.
			p.Y += (e.Bounds.Height - size.Height) / 2;
			p.X += (e.Bounds.Width - size.Width) / 2;

			RadioButtonRenderer.DrawRadioButton(e.Graphics, p, state);
		}

		/// <summary>
		/// Subscribed only while the product configuration page is active:
		/// _onAfterSelectProductConfType attaches it and _beforeSelectProductConfType detaches it.
		/// Next stays enabled only while a ListViewConfigurationItem is selected.
		/// </summary>
		private void LwProductConfType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.lwProductConfType.SelectedItems.Count > 0 && this.lwProductConfType.SelectedItems[0] is ListViewConfigurationItem)
			{
				selectedConfig = this.lwProductConfType.SelectedItems[0] as ListViewConfigurationItem;
				_wizardState.SelectedConfigElement = selectedConfig.Element;

				this.wizardSample.NextEnabled = true;
			}
			else
			{
				this.wizardSample.NextEnabled = false;
			}
		}

		/// <summary>
		/// Forces row height the same way SetListViewHeight does, with a 1-pixel-wide image list of
		/// the given height.
		/// </summary>
		private void SetHeight(ListView listView, int height)
		{
			ImageList imageList = new ImageList();
			imageList.ImageSize = new Size(1, height);
			listView.SmallImageList = imageList;
		}

		/// <summary>
		/// Draws each header as a gray filled box with a light border and the text centered both
		/// ways.
		/// </summary>
		private void LwProductConfType_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
		{
			e.Graphics.FillRectangle(Brushes.Gainsboro, e.Bounds);
			e.Graphics.DrawRectangle(Pens.LightGray, e.Bounds);
			StringFormat stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Center;
			stringFormat.LineAlignment = StringAlignment.Center;
			e.Graphics.DrawString(e.Header.Text, e.Font, Brushes.Black, e.Bounds, stringFormat);
		}

		/// <summary>
		/// Handles three cases. Boolean sub-items get a highlight when the row is selected and a
		/// centered check image when true. Other columns after the first use default drawing.
		/// Column 0 gets a radio glyph that follows Checked.
		/// </summary>
		private void LwProductConfType_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
		{
			ListViewSubItemBool sib = e.SubItem as ListViewSubItemBool;
			if (sib != null)
			{
				if (e.Item.Selected)
				{
					e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
				}
				if (sib.IsTrue && this.trueImage != null)
				{
					Image image = this.trueImage;
					// With Y = 100, a height of 30 and a 16-pixel image, top = 100 + 15 - 8 = 107,
					// so the image sits centered vertically.
					int top = e.Bounds.Y + e.Bounds.Height / 2 - image.Height / 2;
					int left = e.Bounds.X + e.Bounds.Width / 2 - image.Width / 2;
					e.Graphics.DrawImage(image, left, top, image.Width, image.Height);
				}
			}
			else if (e.ColumnIndex > 0)
			{
				e.DrawDefault = true;
			}
			else
			{
				RadioButtonState state = e.Item.Checked ? RadioButtonState.CheckedNormal : RadioButtonState.UncheckedNormal;
				var size = RadioButtonRenderer.GetGlyphSize(e.Graphics, state);
				var p = e.Bounds.Location;
				p.Y += (e.Bounds.Height - size.Height) / 2;
				p.X += (e.Bounds.Width - size.Width) / 2;

				RadioButtonRenderer.DrawRadioButton(e.Graphics, p, state);
			}
		}

		private void textLicense_LinkClicked(object sender, LinkClickedEventArgs e)
		{
			string sLink = e.LinkText;
			if (!sLink.StartsWith("http://") && !sLink.StartsWith("https://"))
				sLink = "http://" + sLink;

			this.OpenPage(sLink);
		}

		/// <summary>
		/// Hands the URL to explorer.exe; any failure to start it is swallowed.
		/// </summary>
		private void OpenPage(string url)
		{
			try
			{
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo( "explorer.exe", url ));
			}
			catch { }
		}

		private void pageLicense_Enter(object sender, System.EventArgs e)
		{
			textLicense.Focus();
		}

		/// <summary>
		/// Shared by many radio buttons. It fires both when a button is checked and when it is
		/// unchecked, and either way it enables Next.
		/// </summary>
		private void Radio_CheckedChanged(object sender, System.EventArgs e)
		{
			wizardSample.NextEnabled = true;
		}

		/// <summary>
		/// Next on the license page follows the agreement checkbox.
		/// </summary>
		private void checkIAgree_CheckedChanged(object sender, System.EventArgs e)
		{
			wizardSample.NextEnabled = checkIAgree.Checked;
		}

		/// <summary>
		/// Runs after each page change to prepare the page now shown. Pages that need no input are
		/// passed over: when the move was forward (NewIndex &gt; OldIndex) it calls Next, otherwise
		/// Back, so going back also jumps over them. Each such branch returns at once so no further
		/// setup runs.
		/// </summary>
		protected virtual void _onAfterSwitchPages(object sender, InstallWizard.Controls.Wizard.AfterSwitchPagesEventArgs e)
		{
			Controls.WizardPage newPage = wizardSample.Pages[e.NewIndex];

			if (newPage == pageLicense)
			{
				wizardSample.NextEnabled = checkIAgree.Checked;
			}
			else if (newPage == pageSelectTSDWorkMode)
			{
				this.wizardSample.NextEnabled = this.radioTSDWorkMode3.Checked || this.radioTSDWorkMode4.Checked;
				// Only Next is called here, whatever the direction of the move.
				if (skipWire)
				{
					wizardSample.Next();
					return;
				}
			}
			else if (newPage == pageExpertOptions)
			{
				this.wizardSample.NextEnabled = this.radioExpertOptions1.Checked || this.radioExpertOptions2.Checked;
				// Expert options are passed over in skip mode and for either wired connection
				// type.
				if (skipWire || this.radioWireRemote.Checked || this.radioWire.Checked)
				{
					if (e.NewIndex > e.OldIndex)
					{
						pageSelectTSDConnectionType.Height = 0;
						wizardSample.Next();
					}
					else
					{
						wizardSample.Back();
					}
					return;
				}
			}
			else if (newPage == pageSelectProductConfType)
			{
				// The list is reloaded (unless a configuration came from the command line) before
				// deciding whether to skip.
				this._onAfterSelectProductConfType(sender, e);

				if (skipConf)
				{
					if (e.NewIndex > e.OldIndex)
					{
						pageSelectProductConfType.Height = 0;
						wizardSample.Next();
					}
					else
					{
						wizardSample.Back();
					}
					return;
				}
				else
				{
					// With exactly one configuration it is chosen automatically. Select() raises
					// the selection events, and LwProductConfType_SelectedIndexChanged, attached
					// just before by _onAfterSelectProductConfType, fills selectedConfig before
					// the wizard moves on.
					if (this.lwProductConfType.Items.Count == 1)
					{
						this.lwProductConfType.Items[0].Selected = true;
						this.lwProductConfType.Select(); //Запускает обновление этого всего.
						if (e.NewIndex > e.OldIndex)
						{
							wizardSample.Next();
						}
						else
						{
							wizardSample.Back();
						}
						return;
					}
				}
			}
			else if (newPage == pageSelectWorkType)
			{
				// Next starts disabled until a scheme is picked. LoadSchemesList needs
				// selectedConfig and _wizardState.SelectedProductLevel to be set. With zero or one
				// scheme the page is passed over; a single scheme is selected first, which fires
				// WorkTypelistView_SelectedIndexChanged and fills the template and product fields.
				wizardSample.NextEnabled = false;
				this.label9.Visible = false;
				LoadSchemesList(selectedConfig.Element, _wizardState.SelectedProductLevel.Name);
				if (this.workTypelistView.Items.Count <= 1)
				{
					this.wizardSample.NextEnabled = true;
					if (this.workTypelistView.Items.Count == 1)
					{
						this.workTypelistView.Items[0].Selected = true;
					}
					if (e.NewIndex > e.OldIndex)
					{
						wizardSample.Next();
						return;
					}
					else
					{
						wizardSample.Back();
						return;
					}
				}
			}
			else if (newPage == pageSelectGroupConfType)
			{
				// Builds the group radio buttons on the first visit only; with no groups,
				// skipGroupConf moves past the page.
				LoadGroupList();
				if (skipGroupConf)
				{
					if (e.NewIndex > e.OldIndex)
					{
						wizardSample.Next();
					}
					else
					{
						wizardSample.Back();
					}
				}
				else
				{
					this.wizardSample.NextEnabled = false;
				}
				// On a return visit a group may already be checked, and that re-enables Next.
				foreach (var ctrl in this.grpGroupConfType.Controls)
				{
					if (ctrl is RadioButton && ((RadioButton)ctrl).Checked)
						this.wizardSample.NextEnabled = true;
				}
			}
			else if (newPage == pageSelectShopKonfa)
			{
				// The processor decides whether a license level choice is needed. The page is
				// passed over when "-app" preselected it or the processor says no; BeforeOpenPage
				// runs only when the page is actually shown.
				SelectLicenseLevelPageProcessor processor = new SelectLicenseLevelPageProcessor(wizardSample, _wizardState, pageSelectShopKonfa);
				bool skipPage = (skipApp || !processor.NeedOpenPage());
				wizardSample.NextEnabled = radioAsset15.Checked;

				if (skipPage)
				{
					if (e.NewIndex > e.OldIndex)
					{
						this.pageSelectShopKonfa.Height = 0;
						wizardSample.Next();
					}
					else
					{
						wizardSample.Back();
					}
					return;
				}
				else
				{
					processor.BeforeOpenPage();
				}
			}
			else if (newPage == pageSelectTSDConnectionType)
			{
				// Next is enabled when any of the four connection radios is checked.
				wizardSample.NextEnabled = radioWire.Checked || radioWireRemote.Checked || radioNoWireOffline.Checked || radioNoWireOnline.Checked;
				if (skipWire || radioWireRemote.Checked)
				{
					if (e.NewIndex > e.OldIndex)
					{
						// Skipping forward in skip mode with no wired or offline choice forces
						// NoWireOnline to be enabled and checked, so the install arguments always
						// carry a connection type.
						if (skipWire && !(radioWire.Checked || radioWireRemote.Checked || radioNoWireOffline.Checked))
						{
							radioNoWireOnline.Enabled = true;
							radioNoWireOnline.Checked = true;
						}
						pageSelectTSDConnectionType.Height = 0;
						wizardSample.Next();
					}
					else
					{
						wizardSample.Back();
					}
					return;
				}
			}
			else if (newPage == pageZalvaVikOnline)
			{
				this._onAfterSwitchPagesMSOnline(sender, e);
			}
			else if (newPage == pageFinish)
			{
				// Both navigation buttons are disabled on the final page; the wizard's Finish
				// event starts the install.
				this.wizardSample.NextEnabled = false;
				this.wizardSample.BackEnabled = false;
			}
		}

		/// <summary>
		/// Adds one radio button per distinct GroupName, plus a gray description label when the
		/// group has one. The running offset i lays them out: +5, radio at i, +17, label at i and
		/// +label height, then +15. For example, a first group without a description puts its radio
		/// at y = 15, and the next radio lands at 52. When the content outgrows the panel, the
		/// panel is resized and made scrollable.
		/// </summary>
		private void LoadGroupList()
		{
			if (!this.groupLoaded)
			{
				this.skipGroupConf = true; //предположим, что группа будет только одна, тогда не потребуется отображать эту страницу
				List<OneCConfigurationElement> list = OneCConfigurationElement.GetAvaliableList("");
				IEnumerable<string> groupList = list.Select(x => x.GroupName).Distinct();
				skipGroupConf = !groupList.Any(); //если нет конфигураций для выбора, то пропускаем. Для опытных пользователей.
				// Only marked as loaded when groups exist, so an empty result is retried on the
				// next visit.
				groupLoaded = !skipGroupConf;
				int i = 10;
				foreach (var item in groupList)
				{
					i = i + 5;
					RadioButton rb = new System.Windows.Forms.RadioButton();
					rb.AutoSize = true;
					rb.Location = new System.Drawing.Point(12, i);
					rb.Name = "rbGroup" + i.ToString();
					rb.Size = new System.Drawing.Size(125, 17);
					// An empty group name is shown as OTHER. That text is what
					// RadioGroup_CheckedChanged stores and what LoadList maps back to "".
					rb.Text = item == "" ? OTHER : item;
					rb.UseVisualStyleBackColor = true;
					rb.CheckedChanged += RadioGroup_CheckedChanged;
					i = i + 17;
					this.grpGroupConfType.Controls.Add(rb);

					// The description comes from the first element of that group; the group names
					// came from the same list, so a match always exists.
					string itemDescr = list.FirstOrDefault(x => x.GroupName == item).GroupDescr;
					if (!string.IsNullOrEmpty(itemDescr))
					{
						Label lbl = new System.Windows.Forms.Label();
						lbl.Location = new System.Drawing.Point(28, i);
						lbl.MaximumSize = new System.Drawing.Size(560, 0);
						lbl.Name = "label5";
						lbl.ForeColor = System.Drawing.Color.Gray;
						lbl.Text = itemDescr;
						lbl.AutoSize = true;
						this.grpGroupConfType.Controls.Add(lbl);
						i = i + lbl.Height;
					}

					i = i + 15;
				}
				// i is the total height used by the generated controls.
				if (i > this.grpGroupConfType.Height)
				{
					this.grpGroupConfType.Size = new System.Drawing.Size(669, 345);
					this.grpGroupConfType.AutoScroll = true;
				}
			}
		}

		/// <summary>
		/// Unchecking the previous button also raises this event; only the newly checked button
		/// updates selectedGroup and enables Next.
		/// </summary>
		private void RadioGroup_CheckedChanged(object sender, EventArgs e)
		{
			RadioButton rb = sender as RadioButton;
			if (rb != null)
			{
				if (rb != null && rb.Checked)
				{
					this.wizardSample.NextEnabled = true;
					selectedGroup = rb.Text;
				}
			}
		}

		/// <summary>
		/// A command-line selection (skipConf) is kept as it is. Otherwise the selection is cleared
		/// and the list is reloaded for the chosen group, so Next starts disabled until the
		/// selection handler runs.
		/// </summary>
		private void _onAfterSelectProductConfType(object sender, InstallWizard.Controls.Wizard.AfterSwitchPagesEventArgs e)
		{
			if (skipConf)
				return;
			selectedConfig = null;
			LoadList(selectedGroup);
			this.lwProductConfType.Focus();
			wizardSample.NextEnabled = selectedConfig != null;
			// Removing the handler before adding it keeps exactly one subscription however many
			// times the page is entered.
			lwProductConfType.SelectedIndexChanged -= LwProductConfType_SelectedIndexChanged;
			lwProductConfType.SelectedIndexChanged += LwProductConfType_SelectedIndexChanged;
		}

		/// <summary>
		/// Установка выбранной конфигурации
		/// </summary>
		private void _installSelectedKonf()
		{
			// The template name is chosen in order: the work-scheme template, then the
			// configuration's Asset15Template, then Common.asset15ConfigurationName. It is
			// unpacked into the platform templates folder before _installMSKonfa launches it.
			// Failures are reported in a message box.
			try
			{
                string msTemplateName = selectedTemplate;
			    if (string.IsNullOrEmpty(msTemplateName))
			    {
			        if (radioAsset15.Checked)
			        {
			            if (lwProductConfType != null && selectedConfig != null && !string.IsNullOrEmpty(selectedConfig.Asset15Template))
			            {
			                msTemplateName = selectedConfig.Asset15Template;
			            }
			            else
			            {
			                msTemplateName = Common.asset15ConfigurationName;
			            }
			        }
			        else
			        {
			            MessageBox.Show("Не выбран вариант поставки для установки.", "Ошибка", MessageBoxButtons.OK,
			                MessageBoxIcon.Error);
			            this.Close();
			        }
			    }
			    UnpackTemplate(msTemplateName);
				if (!_installMSKonfa(msTemplateName))
					MessageBox.Show("Ошибка установки базы данных ZalvaVik.", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Ошибка установки базы данных ZalvaVik.", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
				Close();
			}
		}

	    private string SelectedMSDatabase
	    {
	        get
	        {
                // Supplies the database name used in the finish page description; it is empty when
                // the Asset15 radio is not checked.
                if (radioAsset15.Checked)
                    return radioAsset15.Text;
                return "";
	        }
	    }

		private void _setFinishParameters()
		{
			// Setting endDialog here means closing the window from the finish page no longer asks
			// for confirmation.
			endDialog = true;

			string _finishDescription = "";

			// The wording depends only on whether the client install type is checked; server and
			// full installs share the second text.
			if (radioInstallTypeClient.Checked)
			{
				_finishDescription = "Далее будет создано подключение к базе " + SelectedMSDatabase;
			}
			else
			{
				_finishDescription = "Далее будет создана база " + SelectedMSDatabase;
			}

			_finishDescription += ".\r\n\r\nДля продолжения нажмите кнопку ОК.";

			pageFinish.Description = _finishDescription;
		}

		/// <summary>
		/// Действия до перехода на страницу про установку платформы
		/// </summary>
		private void _beforeSwitchZalvaVik(InstallWizard.Controls.Wizard.BeforeSwitchPagesEventArgs e, ref Controls.WizardPage newPage)
		{
			// If the platform is not valid, the move is cancelled and the user is asked to pick a
			// local MSI, which is then installed and checked again. The move is allowed only if
			// that second check passes. A cancelled dialog, a failed check or an exception leaves
			// the move cancelled.
			if (!IsMSPlatformValid())
			{
				e.Cancel = true; //не переходить дальше

				string msMsi = "";
				try
				{
					if (!_selectLocalMSPlatformInstaller(ref msMsi))
					{
						return;
					}
					_installMSPlatformFromLocalPath(msMsi);
					if (!IsMSPlatformValid())
					{
						return;
					}

					e.Cancel = false;
				}
				catch (Exception ex)
				{
					MessageBox.Show("Ошибка установки платформы. " + ex.Message, "Ошибка установки платформы", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Действия после перехода на страницу про установку платформы
		/// </summary>
		protected virtual void _onAfterSwitchPagesMSOnline(object sender, InstallWizard.Controls.Wizard.AfterSwitchPagesEventArgs e)
		{
			// Nothing is started when wizardSample.backfeed is set.
			if (wizardSample.backfeed)
				return;

			if (this._checkMSInstalledThread != null && this._checkMSInstalledThread.Join(0) == false) //Поток еще не завершен.
				return;

			// Both buttons stay disabled until the check finishes. The check runs on a background
			// thread because IsMSPlatformValid may query the update feed; an exception there
			// counts as "not installed".
			wizardSample.NextEnabled = false;
			wizardSample.BackEnabled = false;

			this.lblMSSetupOnlineStatus.Text = "Поиск установленной платформы ZalvaVik...";
			_checkMSInstalledThread = new System.Threading.Thread(delegate ()
			{
				bool msInstalled = false;
				try
				{
					msInstalled = IsMSPlatformValid();
				}
				catch
				{
				}
				// Invoke runs the result handler on the UI thread, which owns the wizard controls.
				Invoke(new OnCheckInstalledEndEventHandler(this._onEndCheckingMSInstalled), msInstalled);
			});
			// A background thread does not keep the process alive after the form closes.
			_checkMSInstalledThread.IsBackground = true;
			_checkMSInstalledThread.Start();
		}

		private delegate void OnCheckInstalledEndEventHandler(bool isInstalled);
		/// <summary>
		/// If the platform is installed, the wizard moves on. Otherwise the first file in the
		/// current directory matching ZalvaVik*.msi is installed, and only if none exists is a
		/// download started.
		/// </summary>
		private void _onEndCheckingMSInstalled(bool isInstalled)
		{
			if (isInstalled)
			{
				wizardSample.Next();
				return;
			}

			this.lblMSSetupOnlineStatus.Text += "\nПоиск локальных дистрибутивов платформы ZalvaVik...";
			string[] filesMSPlatformLocal = Directory.GetFiles(Directory.GetCurrentDirectory(), "ZalvaVik*.msi");
			if (filesMSPlatformLocal.Length > 0)
			{
				this._installMSPlatformFromLocalPath(filesMSPlatformLocal[0]);
				return;
			}

			this._startDownloadingPlatform();
		}

		/// <summary>
		/// The answer is reset so that the next IsMSPlatformValid call queries the feed and asks
		/// the user again.
		/// </summary>
		protected virtual void _startDownloadingPlatform()
		{
		    this.NeedUpdateOrUnknown = null;
            StartDownloadMSPlatform();

        }

		/// <summary>
		/// Forwards to the virtual handler so that derived wizards can override the page setup.
		/// </summary>
		private void wizardSample_AfterSwitchPages(object sender, InstallWizard.Controls.Wizard.AfterSwitchPagesEventArgs e)
		{
			_onAfterSwitchPages(sender, e);
		}

		/// <summary>
		/// Действия до перехода на страницу
		/// </summary>
		protected virtual void _onBeforeSwitchPages(object sender, InstallWizard.Controls.Wizard.BeforeSwitchPagesEventArgs e)
		{
			// Looks at the page being left, by casting OldIndex to the pages enum, and acts only
			// on forward moves. Leaving expert options goes straight to Finish when the platform
			// is valid, otherwise to the platform page. Leaving the platform page goes to Finish
			// after _beforeSwitchZalvaVik, which may cancel. Any move aimed at Finish fills the
			// finish text and disables Back.
			Controls.WizardPage newPage = wizardSample.Pages[e.NewIndex];

			switch ((pages)e.OldIndex)
			{
				case pages.SelectProductConfType:
					if (e.OldIndex < e.NewIndex)
					{
						this._beforeSelectProductConfType(e);
					}
					break;
				case pages.SelectProductType:
					if (e.OldIndex < e.NewIndex)
					{
						this._beforeSwitchSelectProductType(e, ref newPage);
					}
					break;
				case pages.SelectExpertTSDConnectionType:
					if (e.OldIndex < e.NewIndex)
					{
						this._beforeSelectTSDConnectionType(e);
					}
					break;
				case pages.SelectExpertOptions:
					if (e.OldIndex < e.NewIndex)
					{
						if (IsMSPlatformValid())
							e.NewIndex = (int)pages.Finish;
						else
							e.NewIndex = (int)pages.ZalvaVik;
					}
					break;
				case pages.ZalvaVik:
					if (e.OldIndex < e.NewIndex)
					{
						this._beforeSwitchZalvaVik(e, ref newPage);
						e.NewIndex = (int)pages.Finish;
					}
					break;
				case pages.SelectGroupConfType:
					break;
			}

			if (e.NewIndex == (int)pages.Finish)
			{
				_setFinishParameters();
				wizardSample.BackEnabled = false;
			}
		}

		/// <summary>
		/// Действия перед переходом со страницы выбора типа подключения.
		/// </summary>
		private void _beforeSelectTSDConnectionType(InstallWizard.Controls.Wizard.BeforeSwitchPagesEventArgs e)
		{
			// A forward move is refused until one of the four connection types is checked.
			if (!this.radioWireRemote.Checked && !this.radioNoWireOnline.Checked && !this.radioNoWireOffline.Checked && !this.radioWire.Checked)
			{
				e.Cancel = true;
				return;
			}
		}

		/// <summary>
		/// Mode 3 redirects to Finish when the platform is already valid and to the platform page
		/// otherwise; mode 4 keeps the requested target.
		/// </summary>
		private void _beforeSelectTSDWorkMode(InstallWizard.Controls.Wizard.BeforeSwitchPagesEventArgs e)
		{
			if (this.radioTSDWorkMode3.Checked) //Base Choise
			{
				if (this.IsMSPlatformValid())
				{
					e.NewIndex = (int)pages.Finish;
				}
				else
				{
					e.NewIndex = (int)pages.ZalvaVik;
				}
			}
		}

		/// <summary>
		/// Действия перед переходом со страницы выбора типа конфигурации мобильного приложения
		/// </summary>
		private void _beforeSelectProductConfType(InstallWizard.Controls.Wizard.BeforeSwitchPagesEventArgs e)
		{
			// A forward move needs a selected configuration. The online wireless and Asset15
			// options are then enabled according to what that configuration supports, and a
			// disabled online choice is unchecked so it cannot stay selected.
			if (this.selectedConfig == null)
			{
				e.Cancel = true;
				return;
			}
			radioNoWireOnline.Enabled = selectedConfig.Element.OnlineSupport;
			if (!radioNoWireOnline.Enabled && radioNoWireOnline.Checked) radioNoWireOnline.Checked = false;

			radioAsset15.Enabled = selectedConfig.Asset15;

			// Detached so that selection changes made while other pages are shown no longer
			// rewrite selectedConfig.
			lwProductConfType.SelectedIndexChanged -= LwProductConfType_SelectedIndexChanged;
		}

		/// <summary>
		/// Действия перед переходом со страницы выбора типа продукта
		/// </summary>
		private void _beforeSwitchSelectProductType(InstallWizard.Controls.Wizard.BeforeSwitchPagesEventArgs e, ref Controls.WizardPage newPage)
		{
			// Asset15 must be checked to go on. The online wireless option follows the
			// configuration's OnlineSupport. For the DOS_TSD configuration only the wired
			// connection stays enabled, and it is checked.
			if (!radioAsset15.Checked)
			{
				e.Cancel = true;
				return;
			}

			radioNoWireOffline.Enabled = true;

			radioNoWireOnline.Enabled = selectedConfig.Element.OnlineSupport && radioAsset15.Checked;
			if (!radioNoWireOnline.Enabled && radioNoWireOnline.Checked) radioNoWireOnline.Checked = false;


			if (selectedConfig.Element.ID == DOS_CONFIG_NAME)
			{
				radioNoWireOffline.Enabled = false;
				radioNoWireOnline.Enabled = false;
				radioWireRemote.Enabled = false;
				radioWire.Enabled = true;
				radioNoWireOffline.Checked = false;
				radioNoWireOnline.Checked = false;
				radioWire.Checked = true;
				radioWireRemote.Checked = false;
			}
		}

		/// <summary>
		/// Forwards to the virtual handler so that derived wizards can override the checks made
		/// before a page change.
		/// </summary>
		private void wizardSample_BeforeSwitchPages(object sender, InstallWizard.Controls.Wizard.BeforeSwitchPagesEventArgs e)
		{
			_onBeforeSwitchPages(sender, e);
		}

		private void wizardSample_Cancel(object sender, CancelEventArgs e)
		{

		}

		/// <summary>
		/// Runs when the user finishes the wizard: the chosen template is installed.
		/// </summary>
		private void wizardSample_Finish(object sender, System.EventArgs e)
		{
			_installSelectedKonf();
		}

		private void wizardSample_Help(object sender, EventArgs e)
		{
			try
			{
				RunProcess.OpenPage("http://vendor.example/software/zalvavik/assets15/", "");
			}
			catch
			{
			}
		}

		/// <summary>
		/// Advances one page for derived wizards.
		/// </summary>
		protected  void Skip()
		{
			wizardSample.Next();
		}

		/// <summary>
		/// The window title and welcome title come from GlobalParameters.
		/// </summary>
		private void SampleWizard_Load(object sender, System.EventArgs e)
		{
			this.Text = GlobalParameters.MAIN_WINDOW_TITLE;
			pageWelcome.Title = GlobalParameters.MAIN_WINDOW_WELCOME_TITLE;
		}

        /// <summary>
        /// Регистрация компонентов лицензирования
        /// </summary>
        protected bool RegComDlls()
        {
            // Returns false early when the vendor key exists under HKCU\Software but has no
            // product subkey. Otherwise it extracts every Common.commonDll file into a
            // Connectivity folder, then registers the entries flagged _register. The registration
            // processes are started and not waited for. A failure for one DLL is shown and the
            // next DLL is tried; a failure outside that returns false.
            RegistryKey reg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("Alnotor Soft");
            if (reg != null && reg.OpenSubKey("ZalvaVik") == null)
                return false;
            Process proc = new Process();
            ProcessStartInfo si = new ProcessStartInfo();

            try
            {
                string dest = null;
                string fromNet = null;
                string regAsm = null;
                // A 64-bit process has 8-byte pointers. A 32-bit process on 64-bit Windows has
                // PROCESSOR_ARCHITEW6432 set, so both cases use the x86 Program Files folder.
                if (8 == IntPtr.Size || (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
                { // "x64"
                    dest = Path.Combine(Environment.GetEnvironmentVariable("ProgramFiles(x86)"), @"Alnotor Soft\ZalvaVik\Connectivity\");
                    regAsm = Path.Combine(Environment.GetEnvironmentVariable("ProgramFiles(x86)"), @"Alnotor Soft\ZalvaVik\Connectivity\reg.x64.exe");
                    // Replacing the Framework64 path segment with Framework points at the 32-bit
                    // runtime's regasm.
                    fromNet = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "regasm.exe").Replace("Framework64", "Framework");

                }
                else
                {
                    dest = Path.Combine(Environment.GetEnvironmentVariable("ProgramFiles"), @"Alnotor Soft\ZalvaVik\Connectivity\");
                    fromNet = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "regasm.exe");
                }
                ExtractResource ers = new ExtractResource();

                // The folder is created before extraction; CreateDirectory does nothing if it
                // already exists.
                Directory.CreateDirectory(dest);
                foreach (var item in Common.commonDll)
                {
                    string file = Path.Combine(dest, item._name);
                    ers.ExtractAndSaveToFile(item._name, file);
                }

                foreach (var item in Common.commonDll)
                {
                    if (item._register)
                    {
                        try
                        {
                            string registrationPath = Path.Combine(dest, item._name);
                            // The tool is picked by process bitness alone. A 64-bit process runs
                            // the bundled reg.x64.exe with "-install" and hidden, redirected
                            // output, while a 32-bit process runs the runtime regasm with
                            // "/codebase".
                            if (8 == IntPtr.Size)
                            {

                                si.FileName = regAsm;
                                si.Arguments = @" -install """ + registrationPath + @"""";
                                //Если 64разрядный комп, то использовать внешнюю 64-битную regasm.
                                si.RedirectStandardOutput = true;
                                si.RedirectStandardError = true;
                                si.UseShellExecute = false;
                                si.CreateNoWindow = true;
                                si.WindowStyle = ProcessWindowStyle.Hidden;
                                proc.StartInfo = si;
                                try
                                {
                                    proc.Start();
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Не удалось установить компоненты лицензирования!", ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }

                                // Skips the 32-bit regasm call for this DLL once the 64-bit tool
                                // has been started.
                                continue;
                            }
                            //А иначе - внутренней 32-битной regasm. 
                            si.FileName = fromNet;
                            si.Arguments = @" /codebase """ + registrationPath + @"""";
                            proc.StartInfo = si;
                            try
                            {
                                proc.Start();
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Не удалось установить компоненты лицензирования!", ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Не удалось установить компоненты лицензирования!", ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Не удалось установить компоненты лицензирования!", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

	    private bool IsLocalMSServerInstalled()
	    {
	        // The service name is compared with ==, so it must match exactly, including case.
	        foreach (var s in ServiceController.GetServices())
	        {
                if (s.ServiceName ==DEFAULT_WIN_SERVICE_NAME )
                    return true;
	        }
	        return false;
	    }
        /// <summary>
        /// Выполнение в установщике платформы ZalvaVikPlatform компоненту ZalvaVikComponent установку конфигурации ZalvaVikConfiguration 
        /// </summary>
        protected virtual bool _installMSKonfa(string msDBTemplateName)
        {
            // Builds the key/value argument list for the template launch. A pair with an empty key
            // carries "SilentInstallTemplate", followed by the configuration identity when one is
            // selected, the app mode, connection type, gate option and work scheme, then
            // afterInstall=Exit and the product fields. It returns false only if building the list
            // or starting the process throws.
            try
            {
                string msTemplatesPath = Path.Combine(Common.GetPlatformTemplatesDir(), msDBTemplateName);

                RunProcess rp = new RunProcess(this, false);
                var args = new List<KeyValuePair<string, string>>();
                args.Add(new KeyValuePair<string, string>("", "SilentInstallTemplate"));
                if (lwProductConfType != null && selectedConfig != null)
                {
                    args.Add(new KeyValuePair<string, string>("oneCconfigId", selectedConfig.Element.ID));
                    args.Add(new KeyValuePair<string, string>("oneCconfigName", selectedConfig.Element.OneCConfigName));
                    args.Add(new KeyValuePair<string, string>("oneCconfigVersion", selectedConfig.Element.OneCConfigVersion));
                    args.Add(new KeyValuePair<string, string>("ConfigName", selectedConfig.Element.Name));
                }

                // Client installs get RemoteServer. Other installs get Server only when the local
                // service exists and the configuration is not DOS_TSD, which requires
                // selectedConfig to be non-null.
                if (radioInstallTypeClient.Checked)
                {
                    args.Add(new KeyValuePair<string, string>("newappmode", "RemoteServer"));
                }
                else
                {
                    //Если сервер уже установлен, то предложим тоже стать сервером
                    if (IsLocalMSServerInstalled() && selectedConfig.Element.ID != DOS_CONFIG_NAME)
                    {
                        args.Add(new KeyValuePair<string, string>("newappmode", "Server")); //на локальную машину ставим (сервер и обменник)
                    }
                    else
                    {
                        args.Add(new KeyValuePair<string, string>("newappmode", "Device")); //локальное подключение
                    }
                }

                // Both wired choices are reported as "Wire".
                if (radioWire.Checked || radioWireRemote.Checked)
                {
                    args.Add(new KeyValuePair<string, string>("tsdConnectionType", "Wire"));
                }
                else if (radioNoWireOffline.Checked)
                {
                    args.Add(new KeyValuePair<string, string>("tsdConnectionType", "NoWireOffline"));
                }
                else if (radioNoWireOnline.Checked)
                {
                    args.Add(new KeyValuePair<string, string>("tsdConnectionType", "NoWireOnline"));
                }

                if (radioExpertOptions1.Checked)
                {
                    args.Add(new KeyValuePair<string, string>("internetGateOption", "Available"));
                }
                else if (radioExpertOptions2.Checked)
                {
                    args.Add(new KeyValuePair<string, string>("internetGateOption", "NotAvailable"));
                }
                // выбранный скрипт обработки (работы)
                if (this.workTypelistView.SelectedItems.Count > 0)
                {
                    // The scheme identifier is column 1 of the selected row; with no selection, no
                    // WorkScheme pair is sent.
                    string msWorkScheme = this.workTypelistView.SelectedItems[0].SubItems[1].Text;
                    args.Add(new KeyValuePair<string, string>("WorkScheme", msWorkScheme));
                }

                args.Add(new KeyValuePair<string, string>("afterInstall", "Exit"));
                args.Add(new KeyValuePair<string, string>("ProductName", _productName));
                args.Add(new KeyValuePair<string, string>("Marking", _marking));
				args.Add(new KeyValuePair<string, string>("custom_ProductOption", _productOption));
				args.Add(new KeyValuePair<string, string>("custom_Marking", _marking));

				rp.StartProc(msTemplatesPath, args, false, false, false);
            }
            catch
            {
                return false;
            }

            return true;
        }

        protected void UnpackTemplate(string msDBTemplateName)
        {
            // The template is placed in the platform templates folder under its own name, the same
            // path _installMSKonfa launches.
            string msTemplate = Path.Combine(Common.GetPlatformTemplatesDir(), msDBTemplateName);

            ExtractResource ers = new ExtractResource();
            ers.RelocateExternalResource(msDBTemplateName, msTemplate);
        }

        public virtual void ProcessEnd(object Sender, EventArgs e)
        {
            // Switches to the UI thread. The wizard moves on only if the platform page is still
            // shown and the platform now checks as valid; an exception counts as not installed.
            this.Invoke(new System.Threading.ThreadStart(delegate ()
            {
                if (wizardSample.SelectedPage == pageZalvaVikOnline)
                {
                    bool msInstalled = false;
                    try
                    {
                        msInstalled = IsMSPlatformValid();
                    }
                    catch { }

                    if (!msInstalled) return;

                    wizardSample.Next();
                }
            }));
        }

		private void SampleWizard_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Until endDialog is set, closing asks for confirmation, and any answer other than Yes
			// keeps the window open.
			if (!endDialog)
            {
                if (MessageBox.Show("Вы действительно хотите выйти из установки?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				{
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// Проверки установленной платформы ZalvaVik 
		/// (версия, доступность остальных компонентов)
		/// </summary>
		protected bool IsMSPlatformValid()
		{
		    // Uses the Platform4 product names unless the registry check reports no 4.6.1+
		    // runtime; if the check throws, the Platform4 names stay. The installed product is
		    // searched by two MSI product ids.
		    string platformFullRtlProductName = GlobalParameters.PLATFORM4_UNIQUENAME;
		    string platformMiniProductname = "Platform4";
		    try
		    {
		        if (!Alnotor.ZalvaVik.Desktop.Common.Is461PlusAvaliableFromRegistry())
		        {
		            platformFullRtlProductName = GlobalParameters.PLATFORM_UNIQUENAME;
		            platformMiniProductname = "Platform";
		        }
		    }
		    catch
		    {}
			var findApps = new FindInstallApps();
			FindInstallApps.InstalledAppInfo msp = findApps.FindApp(Common.AlnotorPlatformMsiProductId);
			if (msp == null)
				msp = findApps.FindApp(Common.ZalvaVikMsiProductId);
			if (msp == null) //если не установлена, то предложить проверить обновления.
			{
				var fullRtl = Alnotor.Infrastructure.CheckUpdate.IsUpdateAvailableFullInfo(platformFullRtlProductName, new Version(0, 0, 0, 1), "ZalvaVik", "", true);
				var mini = Alnotor.Infrastructure.CheckUpdate.IsUpdateAvailableFullInfo(platformMiniProductname, new Version(0, 0, 0, 1), "ZalvaVik", "", true);
				if (fullRtl == null)
				{
					newVersion = mini;
				}
				else if (mini == null)
				{
					newVersion = fullRtl;
				}
				else
				{
					// When both feeds return a release, the one with the greater Version wins, and
					// a tie goes to mini.
					newVersion = fullRtl.Version > mini.Version ? fullRtl : mini;
				}
				return false;
			}
            // Once the user has answered the update prompt, later calls skip the feed query and
            // reuse that answer.
            if (!NeedUpdateOrUnknown.HasValue)
			{
			    var fullRtl = Alnotor.Infrastructure.CheckUpdate.IsUpdateAvailableFullInfo(platformFullRtlProductName, msp.AppVersion, "ZalvaVik", "", true);
			    var mini = Alnotor.Infrastructure.CheckUpdate.IsUpdateAvailableFullInfo(platformMiniProductname,
			        msp.AppVersion, "ZalvaVik", "", true);
			    if (fullRtl == null)
			    {
			        newVersion = mini;
                }
			    else if (mini == null)
			    {
			        newVersion = fullRtl;
			    }
			    else
			    {
			        newVersion = fullRtl.Version>mini.Version ? fullRtl : mini;
			    }
				// With no newer release on either feed, the installed platform counts as valid.
				if (newVersion == null) //нет обновлений
					return true;

				if (newVersion.Version > msp.AppVersion)
				{
					var answer = MessageBox.Show(
						$"Доступна более свежая версия платформы ZalvaVik!\r\nНовая версия: {newVersion.Version}\r\nТекущая версия: {msp.AppVersion}\r\nСкачать и установить новую версию?",
						"Обновление ZalvaVik",
						MessageBoxButtons.YesNo, MessageBoxIcon.Information);
					// Yes sets the flag to true, which makes the final check fail so the download
					// path runs. No sets it to false, which makes the platform count as valid.
					if (answer == DialogResult.Yes)
						NeedUpdateOrUnknown = true;
					else if (answer == DialogResult.No)
						NeedUpdateOrUnknown = false;

				}
			}

			return (NeedUpdateOrUnknown.HasValue && !NeedUpdateOrUnknown.Value);
		}

        /// <summary>
        /// Установка платформы ZalvaVik из msi-файла
        /// </summary>
        /// <param name="platformMsiPath">
        /// Путь к msi-файлу платформы
        /// </param>
        protected virtual void _installMSPlatformFromLocalPath(string platformMsiPath)
        {
            // A missing MSI ends the wizard without confirmation, and so does a failure to start
            // the installer. The arguments ask for a passive install with a log file and skip the
            // installer's own type page. INSTALLLEVEL is 1 for client installs and 1000 for server
            // or full installs.
            if (!File.Exists(platformMsiPath))
            {
                MessageBox.Show("Платформа ZalvaVik не обнаружена.", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.endDialog = true;
                this.Close();
                return;
            }

            try
            {
				this.lblMSSetupOnlineStatus.Text = "Установка дистрибутива платформы ZalvaVik...";

				RunProcess rp = new RunProcess(this, false);
				var args = new List<KeyValuePair<string, string>>();
				// The "empty" key carries raw switches rather than a named property.
				args.Add(new KeyValuePair<string, string>("empty", "/passive /l " + SampleWizard.MSI_LOG_FILENAME));
				args.Add(new KeyValuePair<string, string>("SKIPINSTALLTYPE", "true"));
				if (radioInstallTypeClient.Checked)
				{
					args.Add(new KeyValuePair<string, string>("MYINSTALLTYPE", "InstallTypeClient"));
					args.Add(new KeyValuePair<string, string>("INSTALLLEVEL", "1"));
				}
				else if (radioInstallTypeServer.Checked)
				{
					args.Add(new KeyValuePair<string, string>("MYINSTALLTYPE", "InstallTypeCustom"));
					args.Add(new KeyValuePair<string, string>("INSTALLLEVEL", "1000"));
				}
				else if (radioInstallTypeFull.Checked) //полная установка 
				{
					args.Add(new KeyValuePair<string, string>("MYINSTALLTYPE", "InstallTypeComplete"));
					args.Add(new KeyValuePair<string, string>("INSTALLLEVEL", "1000")); //Устанавливать нужно доп функционал
				}

				rp.StartProc(platformMsiPath, args, true, true, false);
			}
            catch (Exception)
            {
                MessageBox.Show("Ошибка при запуске установщика платформы ZalvaVik", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.endDialog = true;
                this.Close();
            }
        }

        /// <summary>
        /// Выбор установщика msi платформы ZalvaVik в файловой системе
        /// </summary>
        /// <param name="msPlatformMsiPath">
        /// Исходящий путь к файлу установщика
        /// </param>
        private bool _selectLocalMSPlatformInstaller(ref string msPlatformMsiPath)
        {
            // The filter only accepts a file named ZalvaVik.msi, and browsing starts in the
            // wizard's executable folder. It returns false if the dialog is cancelled; the ref
            // path is assigned only after OK and is reported valid only if that file exists.
            OpenFileDialog f = new OpenFileDialog();
            f.CheckFileExists = true;
            f.CheckPathExists = true;
            f.AddExtension = true;
            f.DefaultExt = ".msi";
            f.Filter = "ZalvaVik (ZalvaVik.msi)|ZalvaVik.msi";
            f.Title = "Выбор установочного файла платформы ZalvaVik";
            f.InitialDirectory = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
            f.Multiselect = false;
            if (f.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            msPlatformMsiPath = f.FileName;
            return File.Exists(msPlatformMsiPath);
        }

		protected virtual string StartDownloadMSPlatform()
		{
			// Downloads to ZalvaVik.msi in the temp folder. The status text mentions the abort
			// button only when a local copy exists, because a cancelled download falls back to
			// installing that copy.
			string downloadPath = newVersion == null ?
				"https://vendor.example/downloads/ZalvaVik.msi" : newVersion.FilePath;
			_msPlatformDestFileName = System.IO.Path.Combine(Path.GetTempPath(), "ZalvaVik.msi");

			if (File.Exists(Common.appZalvaVikFile))
			{
				this.lblMSSetupOnlineStatus.Text = "Загрузка платформы с сайта... Если хотите использовать локальную копию дистрибутива платформы, прервите процесс, нажав на кнопку \"" + this.btnResetDownloadZalvaVik.Text + "\".";
			}
			else
			{
				this.lblMSSetupOnlineStatus.Text = "Загрузка платформы с сайта...";
			}

			this._downloadFile(downloadPath, _msPlatformDestFileName, DownloadFileType.ZalvaVikPlatform);
			return _msPlatformDestFileName;
		}

		protected virtual void _downloadFile(string url, string destFile, DownloadFileType fileType)
		{
			// The bar uses a 0..100 range because it is fed ProgressPercentage directly.
			progressBarDownloadMS.Minimum = 0;
			progressBarDownloadMS.Maximum = 100;
			progressBarDownloadMS.Visible = true;
			btnResetDownloadZalvaVik.Visible = true;

			_wc.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 2.0.50727;)");
			_wc.DownloadFileCompleted += new AsyncCompletedEventHandler(wc_DownloadFileCompleted);
			_wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(wc_DownloadProgressChanged);
			// The DownloadFileType passed as user state is what the progress and completion
			// handlers switch on.
			_wc.DownloadFileAsync(new Uri(url), destFile, DownloadFileType.ZalvaVikPlatform);
		}

		private void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			//The event handler updates the value of the ProgressBar control to the value of the DownloadProgressChangedEventArgs passed
			//to the event handler in the ProgressPercentage property.

			if (this.IsHandleCreated)
			{
				DownloadFileType dft = (DownloadFileType)e.UserState;
				switch (dft)
				{
					case DownloadFileType.ZalvaVikPlatform:
						this.Invoke(new System.Threading.ThreadStart(delegate ()
						{
							progressBarDownloadMS.Value = e.ProgressPercentage;
						}));
						break;
				}
			}
		}

		protected  virtual void _onDownloadMSPlatformCompleted(object sender, AsyncCompletedEventArgs e)
		{
			// Runs on the UI thread. A cancelled or failed download installs the local
			// appZalvaVikFile if it exists; otherwise the user is asked to pick an MSI. If they
			// decline, the product page is opened and Next is left enabled so they can install
			// manually and then continue. A successful download installs the temp file.
			this.Invoke(new System.Threading.ThreadStart(delegate ()
			{
				try
				{
					progressBarDownloadMS.Visible = false;
					btnResetDownloadZalvaVik.Visible = false;

                    if (e.Cancelled || e.Error != null)
					{
						//поискать дистрибутив локально, а не получилось - значит предложим выбрать
						this.lblMSSetupOnlineStatus.Text = "Поиск локального дистрибутива платформы...";
                        if (File.Exists(Common.appZalvaVikFile))
					    {
					        _installMSPlatformFromLocalPath(Common.appZalvaVikFile);
					    }
                        else
                        {
                            this.lblMSSetupOnlineStatus.Text = "Установите дистрибутив платформы, а затем нажмите кнопку \"Далее\"";
                            wizardSample.NextEnabled = true;
                            string msPlatformMsiPath = "";
                            if (!_selectLocalMSPlatformInstaller(ref msPlatformMsiPath))
                            {
                                RunProcess.OpenPage("http://vendor.example/software/zalvavik/assets15/", "");
                                return;
                            }
                            _installMSPlatformFromLocalPath(msPlatformMsiPath);
                        }
					}
					else
					{
						//вызвать установку platform
						_installMSPlatformFromLocalPath(_msPlatformDestFileName);
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show("Ошибка при установке платформы: " + ex.Message + "\r\nУстановка будет завершена.", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
					this.endDialog = true;
					this.Close();
				}
			})); //Ведь тут другой поток//
		}

		private void wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			// Completion is routed by the DownloadFileType user state given when the download
			// started.
			DownloadFileType dft = (DownloadFileType)e.UserState;
			switch (dft)
			{
				case DownloadFileType.ZalvaVikPlatform:
					this._onDownloadMSPlatformCompleted(sender, e);
					break;
			}
		}

		private void btnResetDownloadZalvaVik_Click(object sender, System.EventArgs e)
		{
			// Cancelling makes the completion handler see Cancelled and fall back to a local
			// distribution.
			_wc.CancelAsync();
		}

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			RunProcess.OpenPage("http://www.vendor.example/support/category:2029/", "");
		}

		private void linkLabel2_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			RunProcess.OpenPage("https://vendor.example/sd", "");
		}
        private void WorkTypelistView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Mirrors the single selection into Checked so that only the selected row shows a
            // filled radio glyph.
            foreach (ListViewItem workTypeItem in this.workTypelistView.Items)
            {
                ListViewItem selectedWorkTypeItem = this.workTypelistView.SelectedItems.Count > 0 ? this.workTypelistView.SelectedItems[0] : null;

                if (!object.ReferenceEquals(workTypeItem, selectedWorkTypeItem))
                {
                    workTypeItem.Checked = false;
                }
                else
                {
                    workTypeItem.Checked = true;
                }
            }

            // Reads columns 6 (description shown in label9), 0 (template), 9 (product name), 2
            // (product option) and 7 (marking), so each row needs at least ten sub-items. When
            // nothing is selected, the template is cleared and Next is disabled.
            if (this.workTypelistView.SelectedItems.Count > 0)
            {
                wizardSample.NextEnabled = true;
                string WorkSchemeDescription = this.workTypelistView.SelectedItems[0].SubItems[6].Text;
                selectedTemplate = this.workTypelistView.SelectedItems[0].SubItems[0].Text;
                _productName = this.workTypelistView.SelectedItems[0].SubItems[9].Text;
				_productOption = this.workTypelistView.SelectedItems[0].SubItems[2].Text;
				_marking = this.workTypelistView.SelectedItems[0].SubItems[7].Text;

                label9.Text = WorkSchemeDescription;
                label9.Visible = true;
            }
            else
            {
                selectedTemplate = "";
                wizardSample.NextEnabled = false;
                label9.Visible = false;
            }
        }

        private void LoadSchemesList(OneCConfigurationElement element, string konfaLvl)
        {
            // Reads an embedded ';'-separated CSV in Windows-1251 encoding and skips its first
            // line as a header. A row is listed when column 1 is blank or equals the configuration
            // ID, and column 2 is blank or equals the product level. With a null element, only
            // rows with a blank column 1 pass.
            this.workTypelistView.Items.Clear();
            string embeddedCsvResource = "Assets15.InstallWizard.WorkSchemes.csv";

            using (var csvStreamReader = new StreamReader(
                    this.GetType().Assembly.GetManifestResourceStream(embeddedCsvResource),
                    Encoding.GetEncoding(1251)))
            {
                bool skipHeaders = true;
                string str = null;
                while ((str = csvStreamReader.ReadLine()) != null)
                {
                    if (skipHeaders)
                    {
                        skipHeaders = false;
                        continue;
                    }
                    var terms = Alnotor.ZalvaVik.CsvParser.ParseLine(str, ';', 0).Cast<String>().ToArray();

                    if (!string.IsNullOrEmpty(terms[1]))
                    {
                        if (terms[1] != element?.ID)
                            continue;
                    }

                    if (!string.IsNullOrEmpty(terms[2]))
                    {
                        if (terms[2] != konfaLvl)
                            continue;
                    }

                    var item = new ListViewWorkSchemeItem(terms);
                    this.workTypelistView.Items.Add(item);
                }
            }
        }

		/// <summary>
		/// The Pages.AddRange order sets each page's index: welcome, license, group, configuration,
		/// license level, work type, TSD work mode, connection type, expert options, platform and
		/// finish. _onBeforeSwitchPages casts these indexes to pages, so reordering them changes
		/// which case runs. pageSelectInstallType is added to Controls but not to Pages.
		/// </summary>
		protected virtual void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SampleWizard));
			this.iconAppsList = new System.Windows.Forms.ImageList(this.components);
			this.wizardSample = new InstallWizard.Controls.Wizard();
			this.pageLicense = new InstallWizard.Controls.WizardPage();
			this.textLicense = new System.Windows.Forms.RichTextBox();
			this.checkIAgree = new System.Windows.Forms.CheckBox();
			this.pageWelcome = new InstallWizard.Controls.WizardPage();
			this.pageFinish = new InstallWizard.Controls.WizardPage();
			this.linkLabel2 = new System.Windows.Forms.LinkLabel();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.pageZalvaVikOnline = new InstallWizard.Controls.WizardPage();
			this.groupBoxMSOnline = new System.Windows.Forms.GroupBox();
			this.btnResetDownloadZalvaVik = new System.Windows.Forms.Button();
			this.progressBarDownloadMS = new System.Windows.Forms.ProgressBar();
			this.lblMSSetupOnlineStatus = new System.Windows.Forms.Label();
			this.pageSelectTSDWorkMode = new InstallWizard.Controls.WizardPage();
			this.grpSelectTSDWorkMode = new System.Windows.Forms.GroupBox();
			this.labelTSDWorkMode4 = new System.Windows.Forms.Label();
			this.labelTSDWorkMode3 = new System.Windows.Forms.Label();
			this.radioTSDWorkMode4 = new System.Windows.Forms.RadioButton();
			this.radioTSDWorkMode3 = new System.Windows.Forms.RadioButton();
			this.pageExpertOptions = new InstallWizard.Controls.WizardPage();
			this.grpExpertOptions = new System.Windows.Forms.GroupBox();
			this.labelExpertOptions2 = new System.Windows.Forms.Label();
			this.labelExpertOptions1 = new System.Windows.Forms.Label();
			this.linkLabelExpertOptions2 = new System.Windows.Forms.LinkLabel();
			this.linkLabelExpertOptions1 = new System.Windows.Forms.LinkLabel();
			this.radioExpertOptions2 = new System.Windows.Forms.RadioButton();
			this.radioExpertOptions1 = new System.Windows.Forms.RadioButton();
			this.pageSelectTSDConnectionType = new InstallWizard.Controls.WizardPage();
			this.grpTSDConnectionType = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.radioWire = new System.Windows.Forms.RadioButton();
			this.radioNoWireOffline = new System.Windows.Forms.RadioButton();
			this.radioWireRemote = new System.Windows.Forms.RadioButton();
			this.radioNoWireOnline = new System.Windows.Forms.RadioButton();
			this.pageSelectWorkType = new InstallWizard.Controls.WizardPage();
			this.label9 = new System.Windows.Forms.Label();
			this.workTypelistView = new System.Windows.Forms.ListView();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.wtMrkColumn = new System.Windows.Forms.ColumnHeader();
			this.wtKirColumn = new System.Windows.Forms.ColumnHeader();
			this.wtISMPColumn = new System.Windows.Forms.ColumnHeader();
			this.wtAddAction = new System.Windows.Forms.ColumnHeader();
			this.wtScenarioColumn = new System.Windows.Forms.ColumnHeader();
			this.pageSelectShopKonfa = new InstallWizard.Controls.WizardPage();
			this.grpSelectKonfa = new System.Windows.Forms.Panel();
			this.label5 = new System.Windows.Forms.Label();
			this.radioAsset15 = new System.Windows.Forms.RadioButton();
			this.pageSelectProductConfType = new InstallWizard.Controls.WizardPage();
			this.grpProductConfType = new System.Windows.Forms.Panel();
			this.lwProductConfType = new System.Windows.Forms.ListView();
			this.columnHeaderRadio = new System.Windows.Forms.ColumnHeader();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.pageSelectGroupConfType = new InstallWizard.Controls.WizardPage();
			this.grpGroupConfType = new System.Windows.Forms.Panel();
			this.pageSelectInstallType = new InstallWizard.Controls.WizardPage();
			this.grpSelectPlatformInstallType = new System.Windows.Forms.GroupBox();
			this.radioInstallTypeServer = new System.Windows.Forms.RadioButton();
			this.radioInstallTypeClient = new System.Windows.Forms.RadioButton();
			this.radioInstallTypeFull = new System.Windows.Forms.RadioButton();
			this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
			this.wizardSample.SuspendLayout();
			this.pageLicense.SuspendLayout();
			this.pageFinish.SuspendLayout();
			this.pageZalvaVikOnline.SuspendLayout();
			this.groupBoxMSOnline.SuspendLayout();
			this.pageSelectTSDWorkMode.SuspendLayout();
			this.grpSelectTSDWorkMode.SuspendLayout();
			this.pageExpertOptions.SuspendLayout();
			this.grpExpertOptions.SuspendLayout();
			this.pageSelectTSDConnectionType.SuspendLayout();
			this.grpTSDConnectionType.SuspendLayout();
			this.pageSelectWorkType.SuspendLayout();
			this.pageSelectShopKonfa.SuspendLayout();
			this.grpSelectKonfa.SuspendLayout();
			this.pageSelectProductConfType.SuspendLayout();
			this.grpProductConfType.SuspendLayout();
			this.pageSelectGroupConfType.SuspendLayout();
			this.pageSelectInstallType.SuspendLayout();
			this.grpSelectPlatformInstallType.SuspendLayout();
			this.SuspendLayout();
			// 
			// iconAppsList
			// 
			this.iconAppsList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("iconAppsList.ImageStream")));
			this.iconAppsList.TransparentColor = System.Drawing.Color.Transparent;
			this.iconAppsList.Images.SetKeyName(0, "pract.gif");
			this.iconAppsList.Images.SetKeyName(1, "zalvavik.ico");
			this.iconAppsList.Images.SetKeyName(2, "wonderfid.ico");
			this.iconAppsList.Images.SetKeyName(3, "true.png");
			this.iconAppsList.Images.SetKeyName(4, "black_dot.png");
			// 
			// wizardSample
			// 
			this.wizardSample.Controls.Add(this.pageSelectProductConfType);
			this.wizardSample.Controls.Add(this.pageSelectGroupConfType);
			this.wizardSample.Controls.Add(this.pageLicense);
			this.wizardSample.Controls.Add(this.pageWelcome);
			this.wizardSample.Controls.Add(this.pageFinish);
			this.wizardSample.Controls.Add(this.pageZalvaVikOnline);
			this.wizardSample.Controls.Add(this.pageExpertOptions);
			this.wizardSample.Controls.Add(this.pageSelectTSDConnectionType);
			this.wizardSample.Controls.Add(this.pageSelectTSDWorkMode);
			this.wizardSample.Controls.Add(this.pageSelectWorkType);
			this.wizardSample.Controls.Add(this.pageSelectShopKonfa);
			this.wizardSample.Controls.Add(this.pageSelectInstallType);
			this.wizardSample.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.wizardSample.HelpVisible = true;
			this.wizardSample.Location = new System.Drawing.Point(0, 0);
			this.wizardSample.Name = "wizardSample";
			this.wizardSample.Pages.AddRange(new InstallWizard.Controls.WizardPage[] {
			this.pageWelcome,
			this.pageLicense,
			this.pageSelectGroupConfType,
			this.pageSelectProductConfType,
			this.pageSelectShopKonfa,
			this.pageSelectWorkType,
			this.pageSelectTSDWorkMode,
			this.pageSelectTSDConnectionType,
			this.pageExpertOptions,
			this.pageZalvaVikOnline,
			this.pageFinish});
			this.wizardSample.Size = new System.Drawing.Size(666, 494);
			this.wizardSample.TabIndex = 0;
			this.wizardSample.WelcomeImage = ((System.Drawing.Image)(resources.GetObject("wizardSample.WelcomeImage")));
			this.wizardSample.BeforeSwitchPages += new InstallWizard.Controls.Wizard.BeforeSwitchPagesEventHandler(this.wizardSample_BeforeSwitchPages);
			this.wizardSample.AfterSwitchPages += new InstallWizard.Controls.Wizard.AfterSwitchPagesEventHandler(this.wizardSample_AfterSwitchPages);
			this.wizardSample.Cancel += new System.ComponentModel.CancelEventHandler(this.wizardSample_Cancel);
			this.wizardSample.Finish += new System.EventHandler(this.wizardSample_Finish);
			this.wizardSample.Help += new System.EventHandler(this.wizardSample_Help);
			// 
			// pageLicense
			// 
			this.pageLicense.Controls.Add(this.textLicense);
			this.pageLicense.Controls.Add(this.checkIAgree);
			this.pageLicense.Description = "Внимательно прочитайте следующее лицензионное соглашение";
			this.pageLicense.Location = new System.Drawing.Point(0, 0);
			this.pageLicense.Name = "pageLicense";
			this.pageLicense.Size = new System.Drawing.Size(666, 446);
			this.pageLicense.TabIndex = 10;
			this.pageLicense.Title = "Лицензионное соглашение";
			this.pageLicense.Enter += new System.EventHandler(this.pageLicense_Enter);
			// 
			// textLicense
			// 
			this.textLicense.Location = new System.Drawing.Point(0, 64);
			this.textLicense.Name = "textLicense";
			this.textLicense.ReadOnly = true;
			this.textLicense.Size = new System.Drawing.Size(666, 350);
			this.textLicense.TabIndex = 2;
			this.textLicense.Text = "";
			this.textLicense.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.textLicense_LinkClicked);
			// 
			// checkIAgree
			// 
			this.checkIAgree.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.checkIAgree.Location = new System.Drawing.Point(12, 419);
			this.checkIAgree.Name = "checkIAgree";
			this.checkIAgree.Size = new System.Drawing.Size(642, 24);
			this.checkIAgree.TabIndex = 0;
			this.checkIAgree.Text = "Я принимаю условия лицензионного соглашения";
			this.checkIAgree.CheckedChanged += new System.EventHandler(this.checkIAgree_CheckedChanged);
			// 
			// pageWelcome
			// 
			this.pageWelcome.Description = "Для продолжения установки нажмите кнопку \"Далее\"";
			this.pageWelcome.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.pageWelcome.Location = new System.Drawing.Point(0, 0);
			this.pageWelcome.Name = "pageWelcome";
			this.pageWelcome.Size = new System.Drawing.Size(666, 446);
			this.pageWelcome.Style = InstallWizard.Controls.WizardPageStyle.Welcome;
			this.pageWelcome.TabIndex = 9;
			this.pageWelcome.UseParentFont = false;
			// 
			// pageFinish
			// 
			this.pageFinish.Controls.Add(this.linkLabel2);
			this.pageFinish.Controls.Add(this.linkLabel1);
			this.pageFinish.Description = "Нажмите OK для выхода";
			this.pageFinish.Location = new System.Drawing.Point(0, 0);
			this.pageFinish.Name = "pageFinish";
			this.pageFinish.Size = new System.Drawing.Size(666, 446);
			this.pageFinish.Style = InstallWizard.Controls.WizardPageStyle.Finish;
			this.pageFinish.TabIndex = 12;
			this.pageFinish.Title = "Установка завершена";
			// 
			// linkLabel2
			// 
			this.linkLabel2.AutoSize = true;
			this.linkLabel2.BackColor = System.Drawing.SystemColors.Window;
			this.linkLabel2.Location = new System.Drawing.Point(171, 154);
			this.linkLabel2.Name = "linkLabel2";
			this.linkLabel2.Size = new System.Drawing.Size(194, 13);
			this.linkLabel2.TabIndex = 3;
			this.linkLabel2.TabStop = true;
			this.linkLabel2.Text = "Техническая поддержка по продукту";
			this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
			// 
			// linkLabel1
			// 
			this.linkLabel1.AutoSize = true;
			this.linkLabel1.BackColor = System.Drawing.SystemColors.Window;
			this.linkLabel1.Location = new System.Drawing.Point(171, 121);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(192, 13);
			this.linkLabel1.TabIndex = 2;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "Документация по продукту на сайте";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// pageZalvaVikOnline
			// 
			this.pageZalvaVikOnline.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pageZalvaVikOnline.Controls.Add(this.groupBoxMSOnline);
			this.pageZalvaVikOnline.Description = "Выполняется установка платформы ZalvaVik для работы с терминалами сбора данных";
			this.pageZalvaVikOnline.Location = new System.Drawing.Point(0, 0);
			this.pageZalvaVikOnline.Name = "pageZalvaVikOnline";
			this.pageZalvaVikOnline.Size = new System.Drawing.Size(428, 208);
			this.pageZalvaVikOnline.TabIndex = 18;
			this.pageZalvaVikOnline.Title = "Установка платформы ZalvaVik";
			// 
			// groupBoxMSOnline
			// 
			this.groupBoxMSOnline.Controls.Add(this.btnResetDownloadZalvaVik);
			this.groupBoxMSOnline.Controls.Add(this.progressBarDownloadMS);
			this.groupBoxMSOnline.Controls.Add(this.lblMSSetupOnlineStatus);
			this.groupBoxMSOnline.Location = new System.Drawing.Point(0, 65);
			this.groupBoxMSOnline.Name = "groupBoxMSOnline";
			this.groupBoxMSOnline.Size = new System.Drawing.Size(669, 378);
			this.groupBoxMSOnline.TabIndex = 0;
			this.groupBoxMSOnline.TabStop = false;
			// 
			// btnResetDownloadZalvaVik
			// 
			this.btnResetDownloadZalvaVik.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnResetDownloadZalvaVik.Location = new System.Drawing.Point(523, 99);
			this.btnResetDownloadZalvaVik.Name = "btnResetDownloadZalvaVik";
			this.btnResetDownloadZalvaVik.Size = new System.Drawing.Size(131, 23);
			this.btnResetDownloadZalvaVik.TabIndex = 2;
			this.btnResetDownloadZalvaVik.Text = "Прервать загрузку";
			this.btnResetDownloadZalvaVik.UseVisualStyleBackColor = true;
			this.btnResetDownloadZalvaVik.Visible = false;
			this.btnResetDownloadZalvaVik.Click += new System.EventHandler(this.btnResetDownloadZalvaVik_Click);
			// 
			// progressBarDownloadMS
			// 
			this.progressBarDownloadMS.Location = new System.Drawing.Point(12, 70);
			this.progressBarDownloadMS.Name = "progressBarDownloadMS";
			this.progressBarDownloadMS.Size = new System.Drawing.Size(642, 23);
			this.progressBarDownloadMS.TabIndex = 1;
			this.progressBarDownloadMS.Visible = false;
			// 
			// lblMSSetupOnlineStatus
			// 
			this.lblMSSetupOnlineStatus.Location = new System.Drawing.Point(12, 20);
			this.lblMSSetupOnlineStatus.Name = "lblMSSetupOnlineStatus";
			this.lblMSSetupOnlineStatus.Size = new System.Drawing.Size(443, 37);
			this.lblMSSetupOnlineStatus.TabIndex = 0;
			this.lblMSSetupOnlineStatus.Text = "Загрузка платформы с сайта...\r\n\r\n\r\n";
			// 
			// pageSelectTSDWorkMode
			// 
			this.pageSelectTSDWorkMode.Controls.Add(this.grpSelectTSDWorkMode);
			this.pageSelectTSDWorkMode.Description = "Выберите вариант использования мобильных устройств, от этого зависит дальнейшая настройка.";
			this.pageSelectTSDWorkMode.Location = new System.Drawing.Point(0, 0);
			this.pageSelectTSDWorkMode.Name = "pageSelectTSDWorkMode";
			this.pageSelectTSDWorkMode.Size = new System.Drawing.Size(428, 208);
			this.pageSelectTSDWorkMode.TabIndex = 20;
			this.pageSelectTSDWorkMode.Title = "Способ использования мобильных устройств";
			// 
			// grpSelectTSDWorkMode
			// 
			this.grpSelectTSDWorkMode.Controls.Add(this.labelTSDWorkMode4);
			this.grpSelectTSDWorkMode.Controls.Add(this.labelTSDWorkMode3);
			this.grpSelectTSDWorkMode.Controls.Add(this.radioTSDWorkMode4);
			this.grpSelectTSDWorkMode.Controls.Add(this.radioTSDWorkMode3);
			this.grpSelectTSDWorkMode.Location = new System.Drawing.Point(0, 68);
			this.grpSelectTSDWorkMode.Name = "grpSelectTSDWorkMode";
			this.grpSelectTSDWorkMode.Size = new System.Drawing.Size(669, 378);
			this.grpSelectTSDWorkMode.TabIndex = 1;
			this.grpSelectTSDWorkMode.TabStop = false;
			// 
			// labelTSDWorkMode4
			// 
			this.labelTSDWorkMode4.ForeColor = System.Drawing.Color.Gray;
			this.labelTSDWorkMode4.Location = new System.Drawing.Point(28, 107);
			this.labelTSDWorkMode4.Name = "labelTSDWorkMode4";
			this.labelTSDWorkMode4.Size = new System.Drawing.Size(590, 46);
			this.labelTSDWorkMode4.TabIndex = 11;
			this.labelTSDWorkMode4.Text = "Самостоятельная настройка для опытных пользователей.";
			// 
			// labelTSDWorkMode3
			// 
			this.labelTSDWorkMode3.ForeColor = System.Drawing.Color.Gray;
			this.labelTSDWorkMode3.Location = new System.Drawing.Point(28, 46);
			this.labelTSDWorkMode3.Name = "labelTSDWorkMode3";
			this.labelTSDWorkMode3.Size = new System.Drawing.Size(590, 39);
			this.labelTSDWorkMode3.TabIndex = 10;
			this.labelTSDWorkMode3.Text = "Типовое развертывание продукта 'Учёт 15'. Поддерживает связь мобильных устройств и сервера по проводу, в одной локальной сети и по Интернету. Подходит для большинства пользователей.";
			// 
			// radioTSDWorkMode4
			// 
			this.radioTSDWorkMode4.AutoSize = true;
			this.radioTSDWorkMode4.Location = new System.Drawing.Point(12, 89);
			this.radioTSDWorkMode4.Name = "radioTSDWorkMode4";
			this.radioTSDWorkMode4.Size = new System.Drawing.Size(141, 17);
			this.radioTSDWorkMode4.TabIndex = 3;
			this.radioTSDWorkMode4.Tag = "WorkMode4";
			this.radioTSDWorkMode4.Text = "Экспертная настройка";
			this.radioTSDWorkMode4.UseVisualStyleBackColor = true;
			this.radioTSDWorkMode4.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
			// 
			// radioTSDWorkMode3
			// 
			this.radioTSDWorkMode3.AutoSize = true;
			this.radioTSDWorkMode3.Location = new System.Drawing.Point(12, 28);
			this.radioTSDWorkMode3.Name = "radioTSDWorkMode3";
			this.radioTSDWorkMode3.Size = new System.Drawing.Size(98, 17);
			this.radioTSDWorkMode3.TabIndex = 2;
			this.radioTSDWorkMode3.Tag = "WorkMode3";
			this.radioTSDWorkMode3.Text = "По умолчанию";
			this.radioTSDWorkMode3.UseVisualStyleBackColor = true;
			this.radioTSDWorkMode3.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
			// 
			// pageExpertOptions
			// 
			this.pageExpertOptions.Controls.Add(this.grpExpertOptions);
			this.pageExpertOptions.Description = "Выберите вариант настройки обмена между мобильными устройствами и базой данных ZalvaVik.";
			this.pageExpertOptions.Location = new System.Drawing.Point(0, 0);
			this.pageExpertOptions.Name = "pageExpertOptions";
			this.pageExpertOptions.Size = new System.Drawing.Size(428, 208);
			this.pageExpertOptions.TabIndex = 20;
			this.pageExpertOptions.Title = "Дополнительные настройки обмена";
			// 
			// grpExpertOptions
			// 
			this.grpExpertOptions.Controls.Add(this.labelExpertOptions2);
			this.grpExpertOptions.Controls.Add(this.labelExpertOptions1);
			this.grpExpertOptions.Controls.Add(this.linkLabelExpertOptions2);
			this.grpExpertOptions.Controls.Add(this.linkLabelExpertOptions1);
			this.grpExpertOptions.Controls.Add(this.radioExpertOptions2);
			this.grpExpertOptions.Controls.Add(this.radioExpertOptions1);
			this.grpExpertOptions.Location = new System.Drawing.Point(0, 68);
			this.grpExpertOptions.Name = "grpExpertOptions";
			this.grpExpertOptions.Size = new System.Drawing.Size(669, 378);
			this.grpExpertOptions.TabIndex = 1;
			this.grpExpertOptions.TabStop = false;
			// 
			// labelExpertOptions2
			// 
			this.labelExpertOptions2.ForeColor = System.Drawing.Color.Gray;
			this.labelExpertOptions2.Location = new System.Drawing.Point(28, 127);
			this.labelExpertOptions2.Name = "labelExpertOptions2";
			this.labelExpertOptions2.Size = new System.Drawing.Size(590, 15);
			this.labelExpertOptions2.TabIndex = 9;
			this.labelExpertOptions2.Text = "Если готовы сами настраивать проброс IP, открывать порты и настраивать безопасность.";
			// 
			// labelExpertOptions1
			// 
			this.labelExpertOptions1.ForeColor = System.Drawing.Color.Gray;
			this.labelExpertOptions1.Location = new System.Drawing.Point(28, 46);
			this.labelExpertOptions1.Name = "labelExpertOptions1";
			this.labelExpertOptions1.Size = new System.Drawing.Size(590, 35);
			this.labelExpertOptions1.TabIndex = 8;
			this.labelExpertOptions1.Text = "Если необходимо обеспечить простой и безопасный доступ к данным без сложной настройки сетей, VPN и тому подобного.  Потребуется активная подписка на техподдержку и обновления.";
			// 
			// linkLabelExpertOptions2
			// 
			this.linkLabelExpertOptions2.Location = new System.Drawing.Point(28, 147);
			this.linkLabelExpertOptions2.Name = "linkLabelExpertOptions2";
			this.linkLabelExpertOptions2.Size = new System.Drawing.Size(100, 23);
			this.linkLabelExpertOptions2.TabIndex = 3;
			this.linkLabelExpertOptions2.TabStop = true;
			this.linkLabelExpertOptions2.Text = "читать подробнее";
			this.linkLabelExpertOptions2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ExpertOptions_LinkClicked);
			// 
			// linkLabelExpertOptions1
			// 
			this.linkLabelExpertOptions1.Location = new System.Drawing.Point(28, 80);
			this.linkLabelExpertOptions1.Name = "linkLabelExpertOptions1";
			this.linkLabelExpertOptions1.Size = new System.Drawing.Size(100, 23);
			this.linkLabelExpertOptions1.TabIndex = 2;
			this.linkLabelExpertOptions1.TabStop = true;
			this.linkLabelExpertOptions1.Text = "читать подробнее";
			this.linkLabelExpertOptions1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ExpertOptions_LinkClicked);
			// 
			// radioExpertOptions2
			// 
			this.radioExpertOptions2.AutoSize = true;
			this.radioExpertOptions2.Location = new System.Drawing.Point(12, 109);
			this.radioExpertOptions2.Name = "radioExpertOptions2";
			this.radioExpertOptions2.Size = new System.Drawing.Size(172, 17);
			this.radioExpertOptions2.TabIndex = 1;
			this.radioExpertOptions2.Text = "Самостоятельная настройка";
			this.radioExpertOptions2.UseVisualStyleBackColor = true;
			this.radioExpertOptions2.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
			// 
			// radioExpertOptions1
			// 
			this.radioExpertOptions1.AutoSize = true;
			this.radioExpertOptions1.Location = new System.Drawing.Point(12, 28);
			this.radioExpertOptions1.Name = "radioExpertOptions1";
			this.radioExpertOptions1.Size = new System.Drawing.Size(218, 17);
			this.radioExpertOptions1.TabIndex = 0;
			this.radioExpertOptions1.Text = "Использовать Обмен через Интернет";
			this.radioExpertOptions1.UseVisualStyleBackColor = true;
			this.radioExpertOptions1.Checked = true;
			this.radioExpertOptions1.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
			// 
			// pageSelectTSDConnectionType
			// 
			this.pageSelectTSDConnectionType.Controls.Add(this.grpTSDConnectionType);
			this.pageSelectTSDConnectionType.Description = "Выберите вариант работы с мобильными устройствами";
			this.pageSelectTSDConnectionType.Location = new System.Drawing.Point(0, 0);
			this.pageSelectTSDConnectionType.Name = "pageSelectTSDConnectionType";
			this.pageSelectTSDConnectionType.Size = new System.Drawing.Size(428, 208);
			this.pageSelectTSDConnectionType.TabIndex = 20;
			this.pageSelectTSDConnectionType.Title = "Выбор способа обмена";
			// 
			// grpTSDConnectionType
			// 
			this.grpTSDConnectionType.Controls.Add(this.label4);
			this.grpTSDConnectionType.Controls.Add(this.label3);
			this.grpTSDConnectionType.Controls.Add(this.label1);
			this.grpTSDConnectionType.Controls.Add(this.radioWire);
			this.grpTSDConnectionType.Controls.Add(this.radioNoWireOffline);
			this.grpTSDConnectionType.Controls.Add(this.radioWireRemote);
			this.grpTSDConnectionType.Controls.Add(this.radioNoWireOnline);
			this.grpTSDConnectionType.Location = new System.Drawing.Point(0, 68);
			this.grpTSDConnectionType.Name = "grpTSDConnectionType";
			this.grpTSDConnectionType.Size = new System.Drawing.Size(669, 378);
			this.grpTSDConnectionType.TabIndex = 1;
			this.grpTSDConnectionType.TabStop = false;
			// 
			// label4
			// 
			this.label4.ForeColor = System.Drawing.Color.Gray;
			this.label4.Location = new System.Drawing.Point(28, 210);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(590, 58);
			this.label4.TabIndex = 9;
			this.label4.Text = resources.GetString("label4.Text");
			// 
			// label3
			// 
			this.label3.ForeColor = System.Drawing.Color.Gray;
			this.label3.Location = new System.Drawing.Point(28, 128);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(590, 43);
			this.label3.TabIndex = 8;
			this.label3.Text = resources.GetString("label3.Text");
			// 
			// label1
			// 
			this.label1.ForeColor = System.Drawing.Color.Gray;
			this.label1.Location = new System.Drawing.Point(28, 48);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(590, 47);
			this.label1.TabIndex = 6;
			this.label1.Text = resources.GetString("label1.Text");
			// 
			// radioWire
			// 
			this.radioWire.AutoSize = true;
			this.radioWire.Location = new System.Drawing.Point(12, 28);
			this.radioWire.Name = "radioWire";
			this.radioWire.Size = new System.Drawing.Size(284, 17);
			this.radioWire.TabIndex = 1;
			this.radioWire.Text = "Через кабель (локально или в удаленном доступе)";
			this.radioWire.UseVisualStyleBackColor = true;
			this.radioWire.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
			// 
			// radioNoWireOffline
			// 
			this.radioNoWireOffline.AutoSize = true;
			this.radioNoWireOffline.Location = new System.Drawing.Point(12, 108);
			this.radioNoWireOffline.Name = "radioNoWireOffline";
			this.radioNoWireOffline.Size = new System.Drawing.Size(170, 17);
			this.radioNoWireOffline.TabIndex = 3;
			this.radioNoWireOffline.Text = "Беспроводной (без онлайна)";
			this.radioNoWireOffline.UseVisualStyleBackColor = true;
			this.radioNoWireOffline.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
			// 
			// radioWireRemote
			// 
			this.radioWireRemote.AutoSize = true;
			this.radioWireRemote.Location = new System.Drawing.Point(12, 324);
			this.radioWireRemote.Name = "radioWireRemote";
			this.radioWireRemote.Size = new System.Drawing.Size(212, 17);
			this.radioWireRemote.TabIndex = 2;
			this.radioWireRemote.Text = "Через кабель (в удаленном доступе)";
			this.radioWireRemote.UseVisualStyleBackColor = true;
			this.radioWireRemote.Visible = false;
			this.radioWireRemote.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
			// 
			// radioNoWireOnline
			// 
			this.radioNoWireOnline.AutoSize = true;
			this.radioNoWireOnline.Enabled = true;
			this.radioNoWireOnline.Checked = true;
			this.radioNoWireOnline.Location = new System.Drawing.Point(12, 190);
			this.radioNoWireOnline.Name = "radioNoWireOnline";
			this.radioNoWireOnline.Size = new System.Drawing.Size(143, 17);
			this.radioNoWireOnline.TabIndex = 4;
			this.radioNoWireOnline.Text = "Беспроводной (онлайн)";
			this.radioNoWireOnline.UseVisualStyleBackColor = true;
			this.radioNoWireOnline.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
			// 
			// pageSelectWorkType
			// 
			this.pageSelectWorkType.Controls.Add(this.label9);
			this.pageSelectWorkType.Controls.Add(this.workTypelistView);
			this.pageSelectWorkType.Description = "Выберите вариант, по которому вы будете работать с продуктом.                                   БУДЬТЕ ВНИМАТЕЛЬНЫ: каждому варианту соответствует своя конкретная лицензия.";
			this.pageSelectWorkType.Location = new System.Drawing.Point(0, 0);
			this.pageSelectWorkType.Name = "pageSelectWorkType";
			this.pageSelectWorkType.Size = new System.Drawing.Size(428, 208);
			this.pageSelectWorkType.TabIndex = 21;
			this.pageSelectWorkType.Title = "Выбор варианта работы";
			// 
			// label9
			// 
			this.label9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
			this.label9.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.label9.Location = new System.Drawing.Point(0, 122);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(428, 86);
			this.label9.TabIndex = 1;
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label9.Visible = false;
			// 
			// workTypelistView
			// 
			this.workTypelistView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.workTypelistView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader6,
			this.wtMrkColumn,
			this.wtKirColumn,
			this.wtISMPColumn,
			this.wtAddAction,
			this.wtScenarioColumn});
			this.workTypelistView.FullRowSelect = true;
			this.workTypelistView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.workTypelistView.HideSelection = false;
			this.workTypelistView.Location = new System.Drawing.Point(0, 74);
			this.workTypelistView.MultiSelect = false;
			this.workTypelistView.Name = "workTypelistView";
			this.workTypelistView.OwnerDraw = true;
			this.workTypelistView.Size = new System.Drawing.Size(428, 275);
			this.workTypelistView.TabIndex = 0;
			this.workTypelistView.UseCompatibleStateImageBehavior = false;
			this.workTypelistView.View = System.Windows.Forms.View.Details;
			this.workTypelistView.SelectedIndexChanged += new System.EventHandler(this.WorkTypelistView_SelectedIndexChanged);
			this.workTypelistView.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.WorkTypelistView_DrawSubItem);
			this.workTypelistView.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.WorkTypelistView_DrawColumnHeader);
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "";
			this.columnHeader6.Width = 20;
			// 
			// wtMrkColumn
			// 
			this.wtMrkColumn.Text = "";
			this.wtMrkColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.wtMrkColumn.Width = 34;
			// 
			// wtKirColumn
			// 
			this.wtKirColumn.Text = "Вариант развертывания";
			this.wtKirColumn.Width = 150;
			// 
			// wtISMPColumn
			// 
			this.wtISMPColumn.Text = "Маркированная продукция";
			this.wtISMPColumn.Width = 150;
			// 
			// wtAddAction
			// 
			this.wtAddAction.Text = "Печать марок";
			this.wtAddAction.Width = 100;
			// 
			// wtScenarioColumn
			// 
			this.wtScenarioColumn.Text = "Дополнительные операции";
			this.wtScenarioColumn.Width = 212;
			// 
			// pageSelectShopKonfa
			// 
			this.pageSelectShopKonfa.Controls.Add(this.grpSelectKonfa);
			this.pageSelectShopKonfa.Description = "Выберите вариант функционала, с которым будете работать";
			this.pageSelectShopKonfa.Location = new System.Drawing.Point(0, 0);
			this.pageSelectShopKonfa.Name = "pageSelectShopKonfa";
			this.pageSelectShopKonfa.Size = new System.Drawing.Size(428, 208);
			this.pageSelectShopKonfa.TabIndex = 19;
			this.pageSelectShopKonfa.Title = "Выбор уровня лицензии";
			// 
			// grpSelectKonfa
			// 
			this.grpSelectKonfa.Controls.Add(this.label5);
			this.grpSelectKonfa.Controls.Add(this.radioAsset15);
			this.grpSelectKonfa.Location = new System.Drawing.Point(0, 68);
			this.grpSelectKonfa.Name = "grpSelectKonfa";
			this.grpSelectKonfa.Size = new System.Drawing.Size(669, 378);
			this.grpSelectKonfa.TabIndex = 1;
			this.grpSelectKonfa.TabStop = false;
			// 
			// label5
			// 
			this.label5.ForeColor = System.Drawing.Color.Gray;
			this.label5.Location = new System.Drawing.Point(28, 46);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(590, 35);
			this.label5.TabIndex = 8;
			this.label5.Text = "Учёт 15";
			// 
			// radioAsset15
			// 
			this.radioAsset15.AutoSize = true;
			this.radioAsset15.Checked = true;
			this.radioAsset15.Location = new System.Drawing.Point(12, 26);
			this.radioAsset15.Name = "radioAsset15";
			this.radioAsset15.Size = new System.Drawing.Size(64, 17);
			this.radioAsset15.TabIndex = 3;
			this.radioAsset15.TabStop = true;
			this.radioAsset15.Tag = "Ass15Advanced";
			this.radioAsset15.Text = "Учёт 15";
			this.radioAsset15.UseVisualStyleBackColor = true;
			this.radioAsset15.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
			// 
			// pageSelectProductConfType
			// 
			this.pageSelectProductConfType.Controls.Add(this.grpProductConfType);
			this.pageSelectProductConfType.Description = "Выберите, с чем будете работать";
			this.pageSelectProductConfType.Location = new System.Drawing.Point(0, 0);
			this.pageSelectProductConfType.Name = "pageSelectProductConfType";
			this.pageSelectProductConfType.Size = new System.Drawing.Size(666, 446);
			this.pageSelectProductConfType.TabIndex = 18;
			this.pageSelectProductConfType.Title = "Выбор совместимого программного обеспечения";
			// 
			// grpProductConfType
			// 
			this.grpProductConfType.Controls.Add(this.lwProductConfType);
			this.grpProductConfType.Location = new System.Drawing.Point(0, 68);
			this.grpProductConfType.Name = "grpProductConfType";
			this.grpProductConfType.Size = new System.Drawing.Size(669, 378);
			this.grpProductConfType.TabIndex = 1;
			// 
			// lwProductConfType
			// 
			this.lwProductConfType.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.lwProductConfType.BackColor = System.Drawing.SystemColors.Window;
			this.lwProductConfType.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeaderRadio,
			this.columnHeader1,
			this.columnHeader7});
			this.lwProductConfType.FullRowSelect = true;
			this.lwProductConfType.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lwProductConfType.HideSelection = false;
			this.lwProductConfType.Location = new System.Drawing.Point(0, 0);
			this.lwProductConfType.MultiSelect = false;
			this.lwProductConfType.Name = "lwProductConfType";
			this.lwProductConfType.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.lwProductConfType.Size = new System.Drawing.Size(669, 378);
			this.lwProductConfType.TabIndex = 0;
			this.lwProductConfType.UseCompatibleStateImageBehavior = false;
			this.lwProductConfType.View = System.Windows.Forms.View.Details;
			this.lwProductConfType.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.LwProductConfType_SelectedIndexChanged1);
			// 
			// columnHeaderRadio
			// 
			this.columnHeaderRadio.Text = "";
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Наименование";
			this.columnHeader1.Width = 540;
			// 
			// pageSelectGroupConfType
			// 
			this.pageSelectGroupConfType.Controls.Add(this.grpGroupConfType);
			this.pageSelectGroupConfType.Description = "Выберите тип учетной системы, к которой будем подключаться";
			this.pageSelectGroupConfType.Location = new System.Drawing.Point(0, 0);
			this.pageSelectGroupConfType.Name = "pageSelectGroupConfType";
			this.pageSelectGroupConfType.Size = new System.Drawing.Size(666, 446);
			this.pageSelectGroupConfType.TabIndex = 18;
			this.pageSelectGroupConfType.Title = "К чему подключаемся";
			// 
			// grpGroupConfType
			// 
			this.grpGroupConfType.Location = new System.Drawing.Point(0, 68);
			this.grpGroupConfType.Name = "grpGroupConfType";
			this.grpGroupConfType.Size = new System.Drawing.Size(669, 378);
			this.grpGroupConfType.TabIndex = 1;
			// 
			// pageSelectInstallType
			// 
			this.pageSelectInstallType.Controls.Add(this.grpSelectPlatformInstallType);
			this.pageSelectInstallType.Description = "Выберите один из вариантов установки:";
			this.pageSelectInstallType.Location = new System.Drawing.Point(0, 0);
			this.pageSelectInstallType.Name = "pageSelectInstallType";
			this.pageSelectInstallType.Size = new System.Drawing.Size(628, 358);
			this.pageSelectInstallType.TabIndex = 20;
			this.pageSelectInstallType.Title = "Выбор варианта установки";
			// 
			// grpSelectPlatformInstallType
			// 
			this.grpSelectPlatformInstallType.Controls.Add(this.radioInstallTypeServer);
			this.grpSelectPlatformInstallType.Controls.Add(this.radioInstallTypeClient);
			this.grpSelectPlatformInstallType.Controls.Add(this.radioInstallTypeFull);
			this.grpSelectPlatformInstallType.Location = new System.Drawing.Point(0, 65);
			this.grpSelectPlatformInstallType.Name = "grpSelectPlatformInstallType";
			this.grpSelectPlatformInstallType.Size = new System.Drawing.Size(669, 378);
			this.grpSelectPlatformInstallType.TabIndex = 1;
			this.grpSelectPlatformInstallType.TabStop = false;
			// 
			// radioInstallTypeServer
			// 
			this.radioInstallTypeServer.AutoSize = true;
			this.radioInstallTypeServer.Location = new System.Drawing.Point(12, 54);
			this.radioInstallTypeServer.Name = "radioInstallTypeServer";
			this.radioInstallTypeServer.Size = new System.Drawing.Size(140, 17);
			this.radioInstallTypeServer.TabIndex = 1;
			this.radioInstallTypeServer.TabStop = true;
			this.radioInstallTypeServer.Text = "Установка на сервере";
			this.radioInstallTypeServer.UseVisualStyleBackColor = true;
			this.radioInstallTypeServer.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
			// 
			// radioInstallTypeClient
			// 
			this.radioInstallTypeClient.AutoSize = true;
			this.radioInstallTypeClient.Location = new System.Drawing.Point(12, 89);
			this.radioInstallTypeClient.Name = "radioInstallTypeClient";
			this.radioInstallTypeClient.Size = new System.Drawing.Size(235, 17);
			this.radioInstallTypeClient.TabIndex = 2;
			this.radioInstallTypeClient.TabStop = true;
			this.radioInstallTypeClient.Text = "Установка на клиентское рабочее место";
			this.radioInstallTypeClient.UseVisualStyleBackColor = true;
			this.radioInstallTypeClient.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
			// 
			// radioInstallTypeFull
			// 
			this.radioInstallTypeFull.AutoSize = true;
			this.radioInstallTypeFull.Checked = true;
			this.radioInstallTypeFull.Location = new System.Drawing.Point(12, 19);
			this.radioInstallTypeFull.Name = "radioInstallTypeFull";
			this.radioInstallTypeFull.Size = new System.Drawing.Size(118, 17);
			this.radioInstallTypeFull.TabIndex = 0;
			this.radioInstallTypeFull.TabStop = true;
			this.radioInstallTypeFull.Text = "Полная установка";
			this.radioInstallTypeFull.UseVisualStyleBackColor = true;
			this.radioInstallTypeFull.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
			// 
			// columnHeader7
			// 
			this.columnHeader7.Text = "";
			this.columnHeader7.Width = 60;
			// 
			// columnHeader8
			// 
			this.columnHeader8.Width = 0;
			// 
			// SampleWizard
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(666, 494);
			this.Controls.Add(this.wizardSample);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SampleWizard";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SampleWizard_FormClosing);
			this.Load += new System.EventHandler(this.SampleWizard_Load);
			this.wizardSample.ResumeLayout(false);
			this.pageLicense.ResumeLayout(false);
			this.pageFinish.ResumeLayout(false);
			this.pageFinish.PerformLayout();
			this.pageZalvaVikOnline.ResumeLayout(false);
			this.groupBoxMSOnline.ResumeLayout(false);
			this.pageSelectTSDWorkMode.ResumeLayout(false);
			this.grpSelectTSDWorkMode.ResumeLayout(false);
			this.grpSelectTSDWorkMode.PerformLayout();
			this.pageExpertOptions.ResumeLayout(false);
			this.grpExpertOptions.ResumeLayout(false);
			this.grpExpertOptions.PerformLayout();
			this.pageSelectTSDConnectionType.ResumeLayout(false);
			this.grpTSDConnectionType.ResumeLayout(false);
			this.grpTSDConnectionType.PerformLayout();
			this.pageSelectWorkType.ResumeLayout(false);
			this.pageSelectShopKonfa.ResumeLayout(false);
			this.grpSelectKonfa.ResumeLayout(false);
			this.grpSelectKonfa.PerformLayout();
			this.pageSelectProductConfType.ResumeLayout(false);
			this.grpProductConfType.ResumeLayout(false);
			this.pageSelectGroupConfType.ResumeLayout(false);
			this.pageSelectInstallType.ResumeLayout(false);
			this.grpSelectPlatformInstallType.ResumeLayout(false);
			this.grpSelectPlatformInstallType.PerformLayout();
			this.ResumeLayout(false);
		}
    }
}
