/*
 * Condition that reads a registry string value through the actual object's
 * GetUnexpandedStringValue and compares it with BaseLineString using StringComparison. Its inputs
 * come either from the parameterized constructor or from the properties after the parameterless
 * constructor.
 */
namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    using System;

    /// <summary>
    /// 環境変数を保つ文字列型のレジストリ値を比較するための ID を提供します。
    /// </summary>
    [Serializable]
    public class RegistryUnexpandedStringValueConditon : AbstractStringConditionBase
    {
        /// <summary>
        /// <see cref="RegistryUnexpandedStringValueConditon"/> の新しいインスタンスを初期化します。
        /// </summary>
        public RegistryUnexpandedStringValueConditon()
            : base()
        {
        }

        /// <summary>
        /// 環境変数を含んだまま比較するための文字列と比較の方法を指定し<see cref="RegistryUnexpandedStringValueConditon"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="registryPath">OS に保存されているレジストリのキー パス。</param>
        /// <param name="baseLineString">環境変数を含んだ文字列型レジストリ値を比較するための文字列</param>
        /// <param name="stringComparison">文字列を比較するときに使用するメソッド</param>
        public RegistryUnexpandedStringValueConditon(string registryPath, string baseLineString, UpdateConditionStringComparison stringComparison)
            : base()
        {
            this.RegistryPath = registryPath;
            this.BaseLineString = baseLineString;
            this.StringComparison = stringComparison;
        }

        /// <summary>
        /// 条件が満たされている場合は <see cref="Boolean.True"/> を、それ以外の場合は <see cref="Boolean.False"/> を取得します。
        /// </summary>
        public override bool IsTrue
        {
            get
            {
                string actualValue;
                try
                {
                    // A value that cannot be read makes the condition false at once, without
                    // consulting the baseline or the comparison method.
                    if (!this.actual.GetUnexpandedStringValue(this.RegistryPath, out actualValue))
                    {
                        return false;
                    }
                }
                catch (InvalidUpdateConditionException)
                {
                    // InvalidUpdateConditionException passes through unchanged, so a broken
                    // condition surfaces as an error rather than as false.
                    throw;
                }

                // Only a successfully read value reaches the base class helper, together with the
                // baseline and the comparison choice.
                return isTrue(actualValue, this.BaseLineString, this.StringComparison);
            }
        }

        /// <summary>
        /// OS に保存されているレジストリのキー パス。
        /// </summary>
        public string RegistryPath
        {
            get;
            set;
        }
    }
}
