using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace InstallWizard.Controls
{
    /// <summary>
    /// Способ отображения страницы мастера настроек, стандартный стиль или пасхальные встречания и проводы
    /// </summary>
    public enum WizardPageStyle
    {
        /// <summary>
        /// Стандартный визуальные стиль
        /// </summary>
        Standard,
        /// <summary>
        /// Стиль встречания
        /// </summary>
        Welcome,
        /// <summary>
        /// Стиль проводов
        /// </summary>
        Finish,
        /// <summary>
        /// Пользовательский компоновщик
        /// </summary>
        Custom
    }
}
