using System;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// Compares the version of the operating system with a baseline.
    /// </summary>
    [Serializable]
    public class OperatingSystemVersionCondition : AbstractArithmeticConditionBase<Version>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OperatingSystemVersionCondition"/> class.
        /// </summary>
        public OperatingSystemVersionCondition()
        {
        }

        /// <summary>
        /// Gets a value indicating whether the version of the operating system compares with <see cref="BaselineVersion"/> as required.
        /// </summary>
        public override bool IsTrue
        {
            get
            {
                Version actualVersion;
                return this.actual.GetOperationgSystemVersion(out actualVersion)
                    && isTrue(actualVersion, BaselineVersion, ArithmeticComparisons);
            }
        }

        /// <summary>
        /// Gets the baseline; a string that is not a version gives 0.0.
        /// </summary>
        public Version BaselineVersion
        {
            get
            {
                Version version;
                return Version.TryParse(BaselineVersionString, out version) ? version : new Version();
            }
        }

        /// <summary>
        /// Gets or sets the baseline version as text.
        /// </summary>
        public string BaselineVersionString { get; set; }
    }
}
