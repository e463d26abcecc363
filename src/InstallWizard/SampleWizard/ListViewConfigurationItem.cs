/*
 * Shows a configuration element as a list row with a blank first column, the element name, and a
 * boolean cell telling whether its SupportTypes include "Ass15Advanced". The template name of that
 * entry is kept in Asset15Template.
 */
using Alnotor.ZalvaVik.Desktop;
using System.Windows.Forms;

namespace InstallWizard.SampleWizard
{
    public class ListViewConfigurationItem : ListViewItem
    {
        private OneCConfigurationElement element;

        public OneCConfigurationElement Element
        {
            get { return element; }
        }

        public ListViewConfigurationItem(OneCConfigurationElement element, bool fullPresent = false)
        {
            this.element = element;

            this.Text = " ";

            // When several entries match, the last one's template wins.
            foreach (SupportedTypes type in element.SupportTypes)
            {
                if (type.Name == "Ass15Advanced")
                {
                    Asset15 = true;
                    Asset15Template = type.TemplateName;
                }
            }
            SubItems.Add(element.Name);

            // The cell holds the flag as it was at construction; setting Asset15 later does not
            // change it.
            SubItems.Add(new ListViewSubItemBool(Asset15));
        }

        public string Asset15Template { get; private set; }

        public bool Asset15 { get; set; }

    }

    public class ListViewSubItemBool : ListViewItem.ListViewSubItem
    {
        private bool isTrue;

        public ListViewSubItemBool(bool isTrue)
        {
            this.isTrue = isTrue;
        }



        public bool IsTrue
        {
            get { return isTrue; }
        }
    }

}
