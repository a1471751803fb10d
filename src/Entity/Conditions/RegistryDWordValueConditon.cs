using System;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// Represents the condition with a value of registry which value-kind is <c>REG_DWORD</c>.
    /// </summary>
    [Serializable]
    public class RegistryDWordValueConditon : AbstractArithmeticConditionBase<int>
    {
        #region Constructor
        public RegistryDWordValueConditon()
        {
        }

        /// <summary>
        /// Initializes a new instance of the RegistryDWordValueConditon class and sets members of the RegistryPath with registryPath, BaseLineValue with baseLineValue, and ArithmeticComparisons with dWordComparison.
        /// </summary>
        /// <param name="registryPath">The path to value in registry.</param>
        /// <param name="baseLineValue">Condition value.</param>
        /// <param name="dWordComparison">The comparison operator</param>
        public RegistryDWordValueConditon(string registryPath, int baseLineValue, UpdateConditionArithmeticComparisons dWordComparison)
        {
            this.RegistryPath = registryPath;
            this.BaseLineValue = baseLineValue;
            this.ArithmeticComparisons = dWordComparison;
        }
        #endregion

        #region Override
        public override bool IsTrue
        {
            get
            {
                int value;
                try
                {
                    // A missing or unreadable value makes the condition false instead of raising
                    // an error.
                    if (!this.actual.GetDWordValue(this.RegistryPath, out value))
                    {
                        return false;
                    }
                }
                catch (InvalidUpdateConditionException)
                {
                    // InvalidUpdateConditionException is rethrown unchanged, and any other
                    // exception also propagates to the caller.
                    throw;
                }

                // The value read from the registry is the left operand, compared with
                // BaseLineValue using the configured operator.
                return isTrue(value, this.BaseLineValue, ArithmeticComparisons);
            }
        }
        #endregion

        #region Property
        /// <summary>
        /// Gets the path of the registry.
        /// <example>
        /// Registry Path
        /// <code>
        /// HKEY_LOCAL_MACHINE\StringValueConditionUtilityForTest\TestSubKey1
        /// </code>
        /// Name
        /// <code>
        /// DWord
        /// </code>
        /// </example>
        /// </summary>
        public string RegistryPath { get; set; }

        /// <summary>
        /// Gets the condition value described in installer.
        /// </summary>
        public int BaseLineValue { get; set; }
        #endregion
    }
}
