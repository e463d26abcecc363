/*
 * Holds a settable global source of core info that Log.Write adds to entries.
 */
namespace Alnotor
{
    public static class AdvancedInfoLogProvider
    {
        public static IAdvancedInfoLogProvider Instance
        {
            get;
            set;
        }
    }
}
