using System;
using CaltaTor.MicomTool.Update.Configurations;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// Holds when the specified file exists, or when it does not if <see cref="AbstractBooleanConditionBase.Expected"/> is false.
    /// </summary>
    [Serializable]
    public class FileExistsOrNotExistsCondition : AbstractBooleanConditionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileExistsOrNotExistsCondition"/> class.
        /// </summary>
        public FileExistsOrNotExistsCondition()
        {
        }

        /// <summary>
        /// Gets or sets the folder that <see cref="RelativePath"/> starts from.
        /// </summary>
        public BasePath BasePath { get; set; }

        /// <summary>
        /// Gets or sets the path of the file relative to <see cref="BasePath"/>.
        /// </summary>
        public String RelativePath { get; set; }

        /// <summary>
        /// Gets a value indicating whether the file exists as <see cref="AbstractBooleanConditionBase.Expected"/> says.
        /// </summary>
        /// <exception cref="InvalidUpdateConditionException">The path is not valid.</exception>
        public override Boolean IsTrue
        {
            get
            {
                return this.actual.FileExists(this.BasePath, this.RelativePath) == this.Expected;
            }
        }
    }
}
