using System;

namespace CaltaTor.MicomTool.Update
{
    /// <summary>
    /// Thrown when a file cannot be written; carries the text to show to the user.
    /// </summary>
    public class FileModifyException : SystemException
    {
        public FileModifyException()
        {
        }

        public FileModifyException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public string MessageBody { get; set; }

        public string MessageTitle { get; set; }
    }
}
