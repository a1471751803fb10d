using System;

namespace CaltaTor.MicomTool.Update.Entity.Conditions {
    /// <summary>
    ///     The update condition by operating system version string.
    /// </summary>
    [Serializable]
    public class OperatingSystemVersionStringCondition : AbstractStringConditionBase {
        /// <summary>
        ///     Initializes a new instance of the <see cref="OperatingSystemVersionStringCondition" /> class.
        /// </summary>
        public OperatingSystemVersionStringCondition() {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OperatingSystemVersionStringCondition" /> class
        ///     with the specified base line string and string comparison.
        /// </summary>
        /// <param name="baseLineString">The base line string.</param>
        /// <param name="stringComparison">The string comparison.</param>
        public OperatingSystemVersionStringCondition(string baseLineString, UpdateConditionStringComparison stringComparison) {
            BaseLineString = baseLineString;
            StringComparison = stringComparison;
        }

        /// <summary>
        ///     Gets a value indicating whether the condition is true.
        /// </summary>
        public override bool IsTrue {
            // False when the version string cannot be read, so an unreadable system never matches,
            // whatever the baseline or comparison.
            get {
                string version;
                // The version is compared as a string, not numerically, using the configured
                // comparison against BaseLineString.
                return actual.GetOperationgSystemVersionString(out version) && isTrue(version, BaseLineString, StringComparison);
            }
        }
    }
}
