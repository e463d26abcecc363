/*
 * A UserControl that shows one WizardPage at a time, with Back, Next, Cancel and Help buttons in a
 * bottom strip. Back and Next go through SwitchPage: BeforeSwitchPages handlers may cancel or
 * redirect the move, ShowPage makes the page visible and resizes it, and AfterSwitchPages reports
 * the move. On the last page Next reads "ОК", raises Finish and closes the form. ShowPage only
 * toggles WizardPage children of Controls, so a page must be in both Pages and Controls to be
 * shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace InstallWizard.Controls
{
    /// <summary>
    /// Мастер: показывает одну страницу из списка Pages и кнопки перехода между ними
    /// </summary>
    public class Wizard : UserControl
    {
        public class BeforeSwitchPagesEventArgs : EventArgs
        {
            public BeforeSwitchPagesEventArgs(int oldIndex, int newIndex)
            {
                OldIndex = oldIndex;
                NewIndex = newIndex;
            }

            public int OldIndex { get; private set; }

            /// <summary>
            /// Индекс страницы, на которую будет выполнен переход; обработчик может его изменить
            /// </summary>
            public int NewIndex { get; set; }

            /// <summary>
            /// All handlers share one args object, so a later handler sees Cancel or NewIndex as
            /// set by an earlier one.
            /// </summary>
            public bool Cancel { get; set; }
        }

        public class AfterSwitchPagesEventArgs : EventArgs
        {
            public AfterSwitchPagesEventArgs(int oldIndex, int newIndex)
            {
                OldIndex = oldIndex;
                NewIndex = newIndex;
            }

            public int OldIndex { get; private set; }

            public int NewIndex { get; private set; }
        }

        public delegate void BeforeSwitchPagesEventHandler(object sender, BeforeSwitchPagesEventArgs e);

        public delegate void AfterSwitchPagesEventHandler(object sender, AfterSwitchPagesEventArgs e);

        public event BeforeSwitchPagesEventHandler BeforeSwitchPages;
        public event AfterSwitchPagesEventHandler AfterSwitchPages;
        public event CancelEventHandler Cancel;
        public event EventHandler Finish;
        public event EventHandler Help;

        /// <summary>
        /// Выполняется переход, начатый кнопкой "Назад"
        /// </summary>
        public bool backfeed = false;

        /// <summary>
        /// Pages get the client height minus this strip; the buttons sit 12 px below its top.
        /// </summary>
        private const int BUTTONS_HEIGHT = 48;

        private readonly List<WizardPage> pages = new List<WizardPage>();
        /// <summary>
        /// -1 means no page shown yet: SelectedPage is null and OnLoad shows page 0.
        /// </summary>
        private int selectedIndex = -1;
        /// <summary>
        /// Kept apart from the button's Enabled, because the last page forces Next on whatever this
        /// holds.
        /// </summary>
        private bool nextEnabled = true;

        private readonly Button buttonBack = new Button() { Text = "< Назад" };
        private readonly Button buttonNext = new Button() { Text = "Далее >" };
        private readonly Button buttonCancel = new Button() { Text = "Отмена" };
        private readonly Button buttonHelp = new Button() { Text = "Справка" };

        public Wizard()
        {
            buttonBack.Click += (s, e) => Back();
            buttonNext.Click += ButtonNext_Click;
            buttonCancel.Click += ButtonCancel_Click;
            buttonHelp.Click += (s, e) => Help?.Invoke(this, EventArgs.Empty);
            Controls.AddRange(new Control[] { buttonBack, buttonNext, buttonCancel, buttonHelp });
        }

        public List<WizardPage> Pages
        {
            get { return pages; }
        }

        public WizardPage SelectedPage
        {
            get { return selectedIndex < 0 ? null : pages[selectedIndex]; }
        }

        public bool NextEnabled
        {
            get { return nextEnabled; }
            set
            {
                nextEnabled = value;
                UpdateButtons();
            }
        }

        public bool BackEnabled
        {
            get { return buttonBack.Enabled; }
            set { buttonBack.Enabled = value; }
        }

        public bool HelpVisible
        {
            get { return buttonHelp.Visible; }
            set { buttonHelp.Visible = value; }
        }

        /// <summary>
        /// Изображение страниц приветствия и завершения
        /// </summary>
        public Image WelcomeImage { get; set; }

        public void Next()
        {
            // On the last page, for example index 2 of 3 pages, this asks for 3; handlers still
            // run, but the range check drops the move.
            SwitchPage(selectedIndex + 1, false);
        }

        public void Back()
        {
            SwitchPage(selectedIndex - 1, true);
        }

        private void SwitchPage(int newIndex, bool back)
        {
            BeforeSwitchPagesEventArgs before = new BeforeSwitchPagesEventArgs(selectedIndex, newIndex);
            BeforeSwitchPages?.Invoke(this, before);
            // The check uses NewIndex after the handlers, so a handler can skip a page, for
            // example turning 1 into 2.
            if (before.Cancel || before.NewIndex < 0 || before.NewIndex >= pages.Count)
                return;

            int oldIndex = selectedIndex;
            // backfeed is restored in finally, so it is true only while a Back-started ShowPage
            // and AfterSwitchPages run, even if they throw or switch again.
            bool oldBackfeed = backfeed;
            backfeed = back;
            try
            {
                ShowPage(before.NewIndex);
                AfterSwitchPages?.Invoke(this, new AfterSwitchPagesEventArgs(oldIndex, before.NewIndex));
            }
            finally
            {
                backfeed = oldBackfeed;
            }
        }

        private void ShowPage(int index)
        {
            // Set first so that UpdateButtons sees the new page in IsLastPage.
            selectedIndex = index;
            foreach (Control control in Controls)
            {
                if (control is WizardPage)
                    control.Visible = control == pages[index];
            }
            // With a 600×400 client area the page gets 600×352, leaving the strip free.
            pages[index].SetBounds(0, 0, ClientSize.Width, ClientSize.Height - BUTTONS_HEIGHT);
            // Every switch resets BackEnabled, so a page that wants Back off must set it again
            // after the switch.
            buttonBack.Enabled = index > 0;
            UpdateButtons();
        }

        private bool IsLastPage
        {
            get { return selectedIndex == pages.Count - 1; }
        }

        private void UpdateButtons()
        {
            buttonNext.Text = IsLastPage ? "ОК" : "Далее >";
            buttonNext.Enabled = IsLastPage || nextEnabled;
        }

        private void ButtonNext_Click(object sender, EventArgs e)
        {
            if (!IsLastPage)
            {
                Next();
                return;
            }
            // Finish cannot stop the form from closing; only Cancel offers that.
            Finish?.Invoke(this, EventArgs.Empty);
            FindForm()?.Close();
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            CancelEventArgs args = new CancelEventArgs();
            Cancel?.Invoke(this, args);
            if (!args.Cancel)
                FindForm()?.Close();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // A newly added page stays hidden unless it is already the selected one, so adding
            // pages never shows several at once.
            if (e.Control is WizardPage)
                e.Control.Visible = e.Control == SelectedPage;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (selectedIndex < 0 && pages.Count > 0)
                ShowPage(0);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // For a 600×400 client area: top = 364, Cancel ends 8 px from the right edge, Next
            // sits 8 px left of Cancel, Back touches Next, Help stays at the left.
            int top = ClientSize.Height - BUTTONS_HEIGHT + 12;
            int right = ClientSize.Width - 8;
            buttonHelp.Location = new Point(8, top);
            buttonCancel.Location = new Point(right - buttonCancel.Width, top);
            buttonNext.Location = new Point(buttonCancel.Left - 8 - buttonNext.Width, top);
            buttonBack.Location = new Point(buttonNext.Left - buttonBack.Width, top);
        }
    }
}
