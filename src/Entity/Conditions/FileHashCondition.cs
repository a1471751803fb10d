using System;
using System.Collections.ObjectModel;
using CaltaTor.MicomTool.Update.Configurations;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// Holds when the SHA-256 hash of the specified file matches, or when it does not if
    /// <see cref="AbstractBooleanConditionBase.Expected"/> is false. A missing file never holds.
    /// </summary>
    [Serializable]
    public class FileHashCondition : AbstractBooleanConditionBase
    {
        private readonly Collection<Byte> sha256Hash = new Collection<Byte>();

        /// <summary>
        /// Initializes a new instance of the <see cref="FileHashCondition"/> class.
        /// </summary>
        public FileHashCondition()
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
        /// Gets the 32 bytes of the expected SHA-256 hash.
        /// </summary>
        public Collection<Byte> SHA256Hash
        {
            get { return this.sha256Hash; }
        }

        /// <summary>
        /// Gets a value indicating whether the hash of the file matches as <see cref="AbstractBooleanConditionBase.Expected"/> says; a missing file gives false.
        /// </summary>
        /// <exception cref="InvalidUpdateConditionException">The path is not valid.</exception>
        public override bool IsTrue
        {
            get
            {
                Byte[] fileHash;
                if (this.sha256Hash.Count != 32 || !this.actual.GetFileHash(this.BasePath, this.RelativePath, out fileHash))
                {
                    return false;
                }
                for (Int32 i = 0; i < 32; i++)
                {
                    if (fileHash[i] != this.sha256Hash[i])
                    {
                        return !this.Expected;
                    }
                }
                return this.Expected;
            }
        }
    }
}
