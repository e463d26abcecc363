/*
 * Turns one split record into a list row with a fixed column count.
 */
using System;
using System.Windows.Forms;

namespace InstallWizard.SampleWizard
{
    public class ListViewWorkSchemeItem : ListViewItem
    {
        /// <summary>
        /// Needs at least nine entries, since indexes 0 and 3 to 8 are read unconditionally;
        /// entries 1 and 2 are not shown. Indexes 9 to 11 are optional and are filled with empty
        /// strings when absent, so every row gets nine subitems and the columns stay aligned.
        /// </summary>
        public ListViewWorkSchemeItem(String[] strs)
        {
            Text = strs[0];

            SubItems.Add(strs[3]);                              //Android_4.4 or iOS_Universal
            SubItems.Add(strs[4]);                              //Template Name
            SubItems.Add(strs[5]);                              //URL
            SubItems.Add(strs[6]);                              //Support integration service
            SubItems.Add(strs[7]);                              //Avalibility Task Scheduler
            SubItems.Add(strs[8]);

            if (strs.Length > 9)
            {
                SubItems.Add(strs[9]);

            }
            else
                SubItems.Add("");

            if (strs.Length > 10)
            {
                SubItems.Add(strs[10]);                         //FirewallName
            }
            else
                SubItems.Add("");

            if (strs.Length > 11)
            {
                SubItems.Add(strs[11]);                         //DescriptionFirewall
            }
            else
                SubItems.Add("");
        }
    }
}
