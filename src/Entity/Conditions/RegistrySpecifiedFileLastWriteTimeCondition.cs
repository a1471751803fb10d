/*
 * Evaluates to true when a file's last-write time compares to BaselineTime as
 * ArithmeticComparisons requires. The file is found from a folder path read from the registry plus
 * a relative path. IsTrue asks the shared actual helper for the time and hands it to the base
 * class isTrue. The public parameterless constructor and the settable properties let the XML
 * serializer rebuild the condition.
 */
using System;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// 指定したレジストリに登録されたフォルダと
    /// そこからの相対パスで指定したファイルの最終書込日時を比較して
    /// 結果を真偽値に変換する処理を表します。
    /// </summary>
    [Serializable()]
    public class RegistrySpecifiedFileLastWriteTimeCondition :
        AbstractArithmeticConditionBase<DateTime>
    {
        #region コンストラクタ

        /// <summary>
        /// RegistrySpecifiedFileLastWriteTimeCondition
        /// クラスのインスタンスを初期化します。
        /// </summary>
        public RegistrySpecifiedFileLastWriteTimeCondition()
        {
        }

        /// <summary>
        /// RegistrySpecifiedFileLastWriteTimeCondition
        /// クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="registryPath">フォルダのパスが登録されたレジストリ パスを格納する文字列。</param>
        /// <param name="relativePath">フォルダからの相対パスを格納する文字列。</param>
        /// <param name="baselineTime">基準となる最終書込日時。</param>
        /// <param name="dateTimeComparisons">最終書込日時の比較形式。</param>
        public RegistrySpecifiedFileLastWriteTimeCondition(
            string registryPath, string relativePath, DateTime baselineTime,
            UpdateConditionArithmeticComparisons dateTimeComparisons)
        {
            RegistryPath = registryPath;
            RelativePath = relativePath;
            BaselineTime = baselineTime;
            // ArithmeticComparisons is inherited from the base class and is the flag set that
            // isTrue reads.
            ArithmeticComparisons = dateTimeComparisons;
        }

        #endregion

        #region AbstractUpdateConditionBase のオーバーライド

        /// <summary>
        /// インスタンス状態を取得します。
        /// </summary>
        public override bool IsTrue
        {
            get
            {
                DateTime target;
                try
                {
                    // If the lookup reports failure, the condition is false and no comparison is
                    // made, so the unassigned default in target is never compared.
                    if (!this.actual.GetRegistrySpecifiedFileLastWriteTime(
                        RegistryPath, RelativePath, out target))
                    {
                        return false;
                    }
                }
                catch (InvalidUpdateConditionException)
                {
                    // InvalidUpdateConditionException passes unchanged to whoever evaluates
                    // IsTrue; nothing else is caught, so other exceptions propagate too.
                    throw;
                }
                // Example: with BaselineTime at noon and the flag LessThan, a file written at
                // 11:00 gives a negative comparison, so the condition is true.
                return isTrue(target, BaselineTime, ArithmeticComparisons);
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// フォルダのパスが登録されたレジストリ パスを格納する文字列を
        /// 取得、また設定します。
        /// </summary>
        public string RegistryPath { get; set; }

        /// <summary>
        /// フォルダからの相対パスを格納する文字列を取得、また設定します。
        /// </summary>
        public string RelativePath { get; set; }

        /// <summary>
        /// 基準となる最終書込日時を取得、また設定します。
        /// </summary>
        public DateTime BaselineTime { get; set; }

        #endregion
    }
}
