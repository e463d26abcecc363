/*
 * Wizard page identifiers with no explicit values, so Welcome is 0 and Finish is 10.
 */
using System.Windows.Forms;

namespace InstallWizard.SampleWizard
{
	enum pages
	{
		Welcome,
		License,
		SelectGroupConfType,
		SelectProductConfType,
		SelectProductType,
		SelectWorkScheme,
		SelectTSDWorkMode,
		SelectExpertTSDConnectionType,
		SelectExpertOptions,
		ZalvaVik,
		Finish
	}
}
