using System;

using CaltaTor.MicomTool.Update.Messaging;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Gui.Forms.Pages
{
    /// <summary>
    /// ホームページです。
    /// </summary>
    public class HomePage : AbstractMainFramePageBase
    {
        public HomePage() : base()
        {
        }

        #region パブリックメソッド

        /// <summary>
        /// <see cref="HomePage"/>を表示します。
        /// </summary>
        public void Show()
        {
            try
            {
                // 表示内容を設定
                // SetTitle and SetBody exceptions propagate unchanged to the caller.
                this.SetTitle(Resources.HomePageTitle);
                this.SetBody(Resources.HomePageDivMain);
            }
            catch (InvalidOperationException)
            {
                throw;
            }
        }

        #endregion
    }
}
