namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    using System;

    /// <summary>
    /// レジストリキーの状態を比較するための ID を提供します。
    /// </summary>
    [Serializable]
    public class RegistryKeyExistsOrNotExistsCondition : AbstractBooleanConditionBase
    {
        /// <summary>
        /// <see cref="RegistryKeyExistsOrNotExistsCondition"/> の新しいインスタンスを初期化します。
        /// </summary>
        public RegistryKeyExistsOrNotExistsCondition()
            : base()
        {
        }

        /// <summary>
        /// 指定したレジストリキーが存在するかどうかを示す値を指定し<see cref="RegistryKeyExistsOrNotExistsCondition"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="registryPath">OS に保存されているレジストリのキー パス。</param>
        /// <param name="isExists">true にした場合はレジストリが存在することの判定になります。false の場合はレジストリが存在しないことを判定します。</param>
        public RegistryKeyExistsOrNotExistsCondition(string registryPath, bool isExists)
            : base()
        {
            this.RegistryPath = registryPath;
            this.Expected = isExists;
        }

        /// <summary>
        /// 条件が満たされている場合は <see cref="Boolean.True"/> を、それ以外の場合は <see cref="Boolean.False"/> を取得します。
        /// </summary>
        public override bool IsTrue
        {
            get
            {
                bool actualExists;
                try
                {
                    // Only an invalid condition surfaces as an exception. Otherwise the key lookup
                    // gives a plain boolean result.
                    actualExists = this.actual.RegistryKeyExists(this.RegistryPath);
                }
                catch (InvalidUpdateConditionException)
                {
                    throw;
                }

                // Setting Expected to false turns this into a "key is absent" test.
                return actualExists == this.Expected;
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
