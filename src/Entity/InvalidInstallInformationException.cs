using System;

namespace CaltaTor.MicomTool.Update.Entity
{
    /// <summary>
    /// Thrown when the install information of a product cannot be read as expected.
    /// </summary>
    public class InvalidInstallInformationException : SystemException
    {
        public InvalidInstallInformationException()
        {
        }

        public InvalidInstallInformationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public string MessageBody { get; set; }

        public string MessageTitle { get; set; }
    }
}
