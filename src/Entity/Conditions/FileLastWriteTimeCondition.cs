using System;
using CaltaTor.MicomTool.Update.Configurations;

namespace CaltaTor.MicomTool.Update.Entity.Conditions {
    /// <summary>
    /// A class that specifies conditions that the file last update time was As time baseline.
    /// </summary>
    [Serializable]
    public class FileLastWriteTimeCondition : AbstractArithmeticConditionBase<DateTime> {
        /// <summary>
        /// Gets or sets the basic folder that defines file path.
        /// </summary>
        public BasePath BasePath { get; set; }

        /// <summary>
        /// Gets or sets the relative path from the basic folder to the file to be executed.
        /// </summary>
        public string RelativePath { get; set; }

        /// <summary>
        /// Gets or sets As time baseline.
        /// </summary>
        public DateTime BaselineTime { get; set; }

        /// <summary>
        /// Gets whether or not the targeted file last update time was As time baseline and the specified comparison operation is true.
        /// </summary>
        /// <exception cref="InvalidUpdateConditionException">
        /// At least one relative or absolute path specified is empty string or a null reference(Nothing in Visual Basic), or
        /// the value of FileSystemOperator.BasePath is not defined.
        /// </exception>
        /// <seealso cref="FileSystemOperator"/>
        public override bool IsTrue {
            get {
                DateTime t;
                try {
                    // A false result means the file time could not be read, for example because
                    // the file is missing; the condition then counts as false rather than being
                    // compared.
                    if (!actual.GetFileLastWriteTime(BasePath, RelativePath, out t)) {
                        return false;
                    }
                } catch (InvalidUpdateConditionException) {
                    // Invalid path settings are passed on to the caller so that broken condition
                    // data is not mistaken for an unmet condition.
                    throw;
                }
                // The file time is the left operand and the baseline the right one, so a "greater"
                // comparison means the file was written after the baseline.
                return isTrue(t, BaselineTime, ArithmeticComparisons);
            }
        }

        /// <summary>
        /// A constructor to generate a file last update time condition instance with initializing the specified instance member.
        /// </summary>
        /// <param name="basePath">
        /// The basic folder information.
        /// </param>
        /// <param name="relativePath">
        /// The relative path from the basic folder.
        /// </param>
        /// <param name="baselineTime">
        /// The time baseline.
        /// </param>
        /// <param name="dateTimeComparisons">
        /// The comparison operation.
        /// </param>
        public FileLastWriteTimeCondition(BasePath basePath, string relativePath, DateTime baselineTime, UpdateConditionArithmeticComparisons dateTimeComparisons) {
            BasePath = basePath;
            RelativePath = relativePath;
            BaselineTime = baselineTime;
            ArithmeticComparisons = dateTimeComparisons;
        }

        /// <summary>
        /// A constructor to generate a file last update time condition instance by deserialization.
        /// </summary>
        public FileLastWriteTimeCondition() {
        }
    }
}
