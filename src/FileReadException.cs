using System;

namespace CaltaTor.MicomTool.Update
{
    /// <summary>
    /// Thrown when a file cannot be read; carries the text to show to the user.
    /// </summary>
    public class FileReadException : SystemException
    {
        public FileReadException()
        {
        }

        public FileReadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public string MessageBody { get; set; }

        public string MessageTitle { get; set; }
    }
}
