/*
 * Condition that checks whether a directory, given as a base-path kind plus a relative path,
 * exists on the running system. It is true when that answer equals Expected. The lookup goes
 * through the actual member inherited from the condition base, and InvalidUpdateConditionException
 * from it reaches the caller unchanged.
 */
using System;
using CaltaTor.MicomTool.Update.Configurations;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// 指定したディレクトリの存在有無を調べる条件を持つクラス
    /// </summary>
    [Serializable]
    public class DirectoryExistsOrNotExistsCondition : AbstractBooleanConditionBase
    {
        #region プロパティ
        /// <summary>
        /// 実行中のシステムのディレクトリを基準位置を取得、または設定します
        /// </summary>
        public BasePath BasePath
        {
            get;
            set;
        }

        /// <summary>
        /// 実行中のシステムのディレクトリを基準位置から相対パスを取得、または設定します
        /// </summary>
        public String RelativePath
        {
            get;
            set;
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 条件を指定しないコンストラクタ
        /// </summary>
        public DirectoryExistsOrNotExistsCondition()
        {
        }

        /// <summary>
        /// 条件を設定するコンストラクタ
        /// </summary>
        /// <param name="basePath">実行中のシステムのディレクトリを基準位置を取得、または設定します</param>
        /// <param name="relativePath">実行中のシステムのディレクトリを基準位置から相対パスを取得、または設定します</param>
        /// <param name="isExists">条件に対する期待値</param>
        public DirectoryExistsOrNotExistsCondition(BasePath basePath, String relativePath, Boolean isExists)
        {
            this.BasePath = basePath;
            this.RelativePath = relativePath;
            this.Expected = isExists;
        }

        #endregion

        #region BooleanCondition メンバ

        /// <summary>
        /// アップデートの必要性に関する条件判定の結果
        /// </summary>
        public override Boolean IsTrue
        {
            get
            {
                Boolean actualExists;

                try
                {
                    // Only InvalidUpdateConditionException is caught, and it is rethrown as is.
                    // Other exceptions also pass through untouched.
                    actualExists = this.actual.DirectoryExists(this.BasePath, this.RelativePath);
                }
                catch (InvalidUpdateConditionException)
                {
                    // 条件の判定に失敗した場合はそのまま呼び出し元に通知する
                    throw;
                }

                // Expected true means the directory must exist, false means it must not. For
                // example, a missing directory with Expected false gives true.
                return actualExists == this.Expected;
            }
        }

        #endregion
    }
}
