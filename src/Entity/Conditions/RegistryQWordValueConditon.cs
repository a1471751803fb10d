/*
 * Defines an update condition that reads an 8-byte integer value from the registry entry at
 * RegistryPath. It compares that value with BaseLineValue using the comparison kind held in
 * ArithmeticComparisons. The parameterless constructor leaves the path and the baseline unset, so
 * both must be assigned before IsTrue is read.
 */
using System;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Messaging;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// パソコンのレジストリの値をQWORD型(8バイト整数)とみなして比較。
    /// </summary>
    [System.Serializable()]
    public class RegistryQWordValueConditon : AbstractArithmeticConditionBase<Int64>
    {
        public RegistryQWordValueConditon()
            : base()
        {
            return;
        }

        /// <summary>
        /// <see cref="RegistryQWordValueConditon"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="registryPath">
        /// 参照するパソコン上のレジストリ。
        /// </param>
        /// <param name="baseLineValue">
        /// 判定基準。
        /// </param>
        /// <param name="qWordComparison">
        /// 数値の比較方法の種類。
        /// </param>
        public RegistryQWordValueConditon(String registryPath, Int64 baseLineValue, UpdateConditionArithmeticComparisons qWordComparison)
        {
            this.RegistryPath = registryPath;
            this.BaseLineValue = baseLineValue;
            this.ArithmeticComparisons = qWordComparison;
            return;
        }

        #region プロパティの定義
        /// <inheritdoc/>
        public override Boolean IsTrue
        {
            get
            {
                Int64 actualValue;

                try
                {
                    // When the value cannot be read, the condition is false whatever the
                    // comparison kind, and actualValue is never compared.
                    if (!actual.GetQWordValue(this.RegistryPath, out actualValue))
                    {
                        return false;
                    }
                }
                catch (InvalidUpdateConditionException)
                {
                    // InvalidUpdateConditionException is rethrown unchanged, so the caller
                    // receives the exception instead of a false result.
                    throw;
                }

                // The base class's isTrue applies the comparison kind, with the read value as the
                // first argument and the baseline as the second.
                return isTrue(actualValue, this.BaseLineValue, this.ArithmeticComparisons);
            }
        }

        /// <summary>
        /// レジストリのキーの情報を取得または設定します。
        /// </summary>
        public String RegistryPath
        {
            get;
            set;
        }

        /// <summary>
        /// 比較対象となる基準の数値を取得または設定します。
        /// </summary>
        public Int64 BaseLineValue
        {
            get;
            set;
        }
        #endregion
    }
}
