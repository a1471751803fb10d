using System;

namespace CaltaTor.MicomTool.Update.Entity.Conditions {
    /// <summary>
    ///     The update condition by operating system service pack name.
    /// </summary>
    [Serializable]
    public class OperatingSystemServicePackCondition : AbstractStringConditionBase {
        /// <summary>
        ///     Initializes a new instance of the <see cref="OperatingSystemServicePackCondition" /> class.
        /// </summary>
        public OperatingSystemServicePackCondition() {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OperatingSystemServicePackCondition" /> class
        ///     with the specified base line string and string comparison.
        /// </summary>
        /// <param name="baseLineString">String to compare.</param>
        /// <param name="stringComparison">The string comparison.</param>
        public OperatingSystemServicePackCondition(string baseLineString, UpdateConditionStringComparison stringComparison) {
            BaseLineString = baseLineString;
            StringComparison = stringComparison;
        }

        /// <summary>
        ///     Gets a value indicating whether the condition is true.
        /// </summary>
        public override bool IsTrue {
            // False when the service pack name cannot be read, so such a system never satisfies
            // the condition, whatever the baseline.
            get {
                string spName;
                // The name is compared as text against BaseLineString using the configured
                // comparison mode.
                return actual.GetOperationgSystemServicePack(out spName) && isTrue(spName, BaseLineString, StringComparison);
            }
        }
    }
}
