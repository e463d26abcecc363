/*
 * Holds an update check's state together with the version description it concerns.
 */
namespace Alnotor.Infrastructure
{
    public class CheckUpdateStatus
    {
        public CheckUpdateState State { get; set; }

        public CheckUpdate.SoftwareVersionDescription SoftwareVersionDescription { get; set; }

        public CheckUpdateStatus()
        {
        }
    }
}
