/*
 * A Panel that paints its own heading from Title, Description and Style, with the page's controls
 * on top. Welcome and Finish pages get a window-coloured background, the wizard's WelcomeImage
 * stretched down a left strip IMAGE_WIDTH wide, and text to its right. Standard pages get a header
 * band HEADER_HEIGHT tall with a line under it. A Style other than these three gets only the base
 * painting. Each setter calls Invalidate, so a change shows on the next paint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace InstallWizard.Controls
{
    /// <summary>
    /// Страница мастера: заголовок и описание, под ними элементы страницы
    /// </summary>
    public class WizardPage : Panel
    {
        private const int HEADER_HEIGHT = 64;
        private const int IMAGE_WIDTH = 164;

        private string title = "";
        private string description = "";
        private WizardPageStyle style = WizardPageStyle.Standard;

        public WizardPage()
        {
            // ResizeRedraw repaints the whole page on resize, so the header widths, computed from
            // Width, stay right.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public string Title
        {
            get { return title; }
            set { title = value; Invalidate(); }
        }

        public string Description
        {
            get { return description; }
            set { description = value; Invalidate(); }
        }

        public WizardPageStyle Style
        {
            get { return style; }
            set { style = value; Invalidate(); }
        }

        /// <summary>
        /// Заголовок и описание рисуются шрифтом мастера, а не своим
        /// </summary>
        public bool UseParentFont { get; set; } = true;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The wizard's font is used only when UseParentFont is set and the page has a parent;
            // otherwise the page's own font is used.
            Font font = UseParentFont && Parent != null ? Parent.Font : Font;
            // The bold font is made again on each paint and disposed at the end of it.
            using (Font titleFont = new Font(font, FontStyle.Bold))
            {
                if (style == WizardPageStyle.Welcome || style == WizardPageStyle.Finish)
                {
                    e.Graphics.Clear(SystemColors.Window);
                    // The image is found only when the page's direct parent is a Wizard; otherwise
                    // the text is drawn beside an empty strip.
                    Image image = (Parent as Wizard)?.WelcomeImage;
                    if (image != null)
                        e.Graphics.DrawImage(image, 0, 0, IMAGE_WIDTH, Height);
                    // For a page 500 px wide, the text box starts at x = 171 and is 317 px wide: 7
                    // px after the image and 12 px before the right edge.
                    e.Graphics.DrawString(title, titleFont, SystemBrushes.WindowText, new RectangleF(IMAGE_WIDTH + 7, 12, Width - IMAGE_WIDTH - 19, 48));
                    e.Graphics.DrawString(description, font, SystemBrushes.WindowText, new RectangleF(IMAGE_WIDTH + 7, 64, Width - IMAGE_WIDTH - 19, 48));
                }
                else if (style == WizardPageStyle.Standard)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Window, 0, 0, Width, HEADER_HEIGHT);
                    // The line lies on the last row of the header band, y = 63.
                    e.Graphics.DrawLine(SystemPens.ControlDark, 0, HEADER_HEIGHT - 1, Width, HEADER_HEIGHT - 1);
                    e.Graphics.DrawString(title, titleFont, SystemBrushes.WindowText, 12, 8);
                    // The description is indented under the title and clipped to a box 36 px tall.
                    e.Graphics.DrawString(description, font, SystemBrushes.WindowText, new RectangleF(24, 26, Width - 36, HEADER_HEIGHT - 28));
                }
            }
        }
    }
}
