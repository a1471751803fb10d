using System;

namespace CaltaTor.MicomTool.Update.Entity
{
    /// <summary>
    /// Thrown when the install information of a product cannot be read as expected.
    /// </summary>
    public class InvalidInstallInformationException : SystemException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidInstallInformationException"/> class.
        /// </summary>
        public InvalidInstallInformationException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidInstallInformationException"/> class with a message and the exception that caused it.
        /// </summary>
        public InvalidInstallInformationException(string message, Exception innerException)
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
