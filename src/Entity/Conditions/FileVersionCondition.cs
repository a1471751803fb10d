using System;
using CaltaTor.MicomTool.Update.Configurations;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// Compares the file version of the specified file with a baseline; a file without a version never holds.
    /// </summary>
    [Serializable]
    public class FileVersionCondition : AbstractArithmeticConditionBase<Version>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileVersionCondition"/> class.
        /// </summary>
        public FileVersionCondition()
        {
        }

        /// <summary>
        /// Gets a value indicating whether the version of the file compares with <see cref="BaselineVersion"/> as required; a file without a version gives false.
        /// </summary>
        /// <exception cref="InvalidUpdateConditionException">The path is not valid.</exception>
        public override bool IsTrue
        {
            get
            {
                Version actualVersion;
                return this.actual.GetFileVersion(BasePath, RelativePath, out actualVersion)
                    && isTrue(actualVersion, BaselineVersion, ArithmeticComparisons);
            }
        }

        /// <summary>
        /// Gets or sets the folder that <see cref="RelativePath"/> starts from.
        /// </summary>
        public BasePath BasePath { get; set; }

        /// <summary>
        /// Gets or sets the path of the file relative to <see cref="BasePath"/>.
        /// </summary>
        public string RelativePath { get; set; }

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
