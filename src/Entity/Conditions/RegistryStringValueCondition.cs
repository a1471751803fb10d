namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    using System;

    /// <summary>
    /// レジストリ文字列値を比較するための ID を提供します。
    /// </summary>
    [Serializable]
    public class RegistryStringValueCondition : AbstractStringConditionBase
    {
        /// <summary>
        /// <see cref="RegistryStringValueCondition"/> の新しいインスタンスを初期化します。
        /// </summary>
        public RegistryStringValueCondition()
            : base()
        {
        }

        /// <summary>
        /// 与えらえた比較の方法を使用し<see cref="RegistryStringValueCondition"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="registryPath">OS に保存されているレジストリのキー パス。</param>
        /// <param name="baseLineString">評価対象を比較するための文字列</param>
        /// <param name="stringComparison">文字列を比較するときに使用するメソッド</param>
        public RegistryStringValueCondition(string registryPath, string baseLineString, UpdateConditionStringComparison stringComparison)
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
                    // A missing or unreadable value makes the condition false rather than
                    // comparing against null.
                    if (!this.actual.GetStringValue(this.RegistryPath, out actualValue))
                    {
                        return false;
                    }
                }
                catch (InvalidUpdateConditionException)
                {
                    // A condition that cannot be evaluated is rethrown unchanged, so callers see
                    // it as invalid rather than as false.
                    throw;
                }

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
