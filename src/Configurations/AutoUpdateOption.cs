using System;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Configurations
{
    /// <summary>
    /// 各カテゴリに対するアップデートの通知を設定する、<see cref="DefaultUpdateCategory" />
    /// に対する一意のオブジェクトであるクラス
    /// </summary>
    [Serializable]
    public class AutoUpdateOption
    {
        #region フィールド & コンスタント

        /// <summary>
        /// <see cref="Action" />のフィールド
        /// </summary>
        private AutoUpdateAction action;

        /// <summary>
        /// <see cref="Category" />のフィールド
        /// </summary>
        private DefaultUpdateCategory category = DefaultUpdateCategory.Others;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 初期値を指定しないコンストラクタ
        /// </summary>
        public AutoUpdateOption()
        {
        }

        /// <summary>
        /// 初期値を指定(<see cref="Category" />、<see cref="AutoUpdateAction.NotifyOnly" />)
        /// するコンストラクタ
        /// </summary>
        /// <param name="category">
        /// 初期値を表す <see cref="DefaultUpdateCategory" />
        /// </param>
        public AutoUpdateOption(DefaultUpdateCategory category)
        {
            this.category = category;
            // A category passed alone always gets NotifyOnly, whatever the category is.
            this.action = this.DefaultAction;
        }

        /// <summary>
        /// 初期値を指定するコンストラクタ
        /// </summary>
        /// <param name="category">
        /// 初期値を表す <see cref="DefaultUpdateCategory" />
        /// </param>
        /// <param name="action">
        /// 初期値を表す <see cref="AutoUpdateAction" />
        /// </param>
        public AutoUpdateOption(
            DefaultUpdateCategory category,
            AutoUpdateAction action)
        {
            this.category = category;
            this.action = action;
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// このオブジェクトが表すカテゴリを取得、または設定します
        /// </summary>
        public DefaultUpdateCategory Category
        {
            get { return this.category; }
            set { this.category = value; }
        }

        /// <summary>
        /// このオブジェクトが表すアップデートの必要性に対するアクションを
        /// 取得、または設定します
        /// </summary>
        public AutoUpdateAction Action
        {
            get { return this.action; }
            set { this.action = value; }
        }

        /// <summary>
        /// いかなるカテゴリにも属しないアップデートのアクションに対する
        /// 初期値、または、<see cref="Category" />に
        /// <see cref="DefaultUpdateCategory.None">DefaultUpdateCategory.None</see>
        /// を設定したときの、このオブジェクトが表すアップデートの必要性に対する
        /// アクションの値を取得します
        /// </summary>
        public AutoUpdateAction DefaultAction
        {
            // This is a constant; it never depends on Category.
            get { return AutoUpdateAction.NotifyOnly; }
        }

        #endregion
        #region メソッド

        /// <summary>
        /// 指定されたカテゴリに対応する、アップデートマネージャー内で固有のカテゴリ名を
        /// 返します
        /// </summary>
        /// <param name="displayedOptionCategoryName">ユーザーに提示するカテゴリを表す値</param>
        /// <returns>
        /// 指定されたユーザーに提示するカテゴリに対応する、アップデートマネージャー内で固有のカテゴリ名
        /// </returns>
        public static string GetOptionCategoryName(string displayedOptionCategoryName)
        {
            // Only the one display name is mapped; every other string, including null and empty,
            // is returned unchanged.
            if (!string.IsNullOrEmpty(displayedOptionCategoryName) && Resources.DefaultDisplayedCategoryMicomTool.Equals(displayedOptionCategoryName, StringComparison.Ordinal))
            {
                return Resources.DefaultCategoryMicomTool;
            }
            else
            {
                return displayedOptionCategoryName;
            }
        }

        /// <summary>
        /// 指定されたアップデートマネージャー内で固有のカテゴリ名に対応する、
        /// ユーザーに提示するカテゴリ名を返します
        /// </summary>
        /// <param name="optionCategoryName">アップデートマネージャー内で固有のカテゴリ名</param>
        /// <returns>
        /// 指定されたカテゴリ名に対応する、ユーザーに提示するカテゴリ名
        /// </returns>
        public static string GetDisplayedOptionCategoryName(string optionCategoryName)
        {
            // This is the inverse of GetOptionCategoryName, so a round trip returns the input.
            if (!string.IsNullOrEmpty(optionCategoryName) && Resources.DefaultCategoryMicomTool.Equals(optionCategoryName, StringComparison.Ordinal))
            {
                return Resources.DefaultDisplayedCategoryMicomTool;
            }
            else
            {
                return optionCategoryName;
            }
        }

        #endregion

    }
}
