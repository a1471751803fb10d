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
        public FileExistsOrNotExistsCondition()
        {
        }

        public BasePath BasePath { get; set; }

        public String RelativePath { get; set; }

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
