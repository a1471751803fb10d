using System;

namespace CaltaTor.MicomTool.Update
{
    /// <summary>
    /// Thrown when a file cannot be written; carries the text to show to the user.
    /// </summary>
    public class FileModifyException : SystemException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileModifyException"/> class.
        /// </summary>
        public FileModifyException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileModifyException"/> class with a message and the exception that caused it.
        /// </summary>
        public FileModifyException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Gets or sets the body of the message to show to the user.
        /// </summary>
        public string MessageBody { get; set; }

        /// <summary>
        /// Gets or sets the title of the message to show to the user.
        /// </summary>
        public string MessageTitle { get; set; }
    }
}
