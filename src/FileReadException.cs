using System;

namespace CaltaTor.MicomTool.Update
{
    /// <summary>
    /// Thrown when a file cannot be read; carries the text to show to the user.
    /// </summary>
    public class FileReadException : SystemException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileReadException"/> class.
        /// </summary>
        public FileReadException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileReadException"/> class with a message and the exception that caused it.
        /// </summary>
        public FileReadException(string message, Exception innerException)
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
