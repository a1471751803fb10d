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
        public FileVersionCondition()
        {
        }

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

        public BasePath BasePath { get; set; }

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

        public string BaselineVersionString { get; set; }
    }
}
