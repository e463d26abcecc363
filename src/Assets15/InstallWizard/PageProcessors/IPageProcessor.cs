/*
 * Declares three wizard page hooks: open check, before open, on leave.
 */
namespace Assets15.InstallWizard.PageProcessors
{
	internal interface IPageProcessor {
		bool NeedOpenPage();
		void BeforeOpenPage();
		void OnLeavePage();
	}
}
