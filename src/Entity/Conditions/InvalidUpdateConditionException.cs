/*
 * Exception for update-condition failures that carries a display title and body separately from
 * the base exception message.
 */
using System;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    public class InvalidUpdateConditionException : SystemException
    {
        public InvalidUpdateConditionException()
        {
        }

        public InvalidUpdateConditionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Neither constructor sets this or MessageTitle, so both stay null until assigned.
        /// </summary>
        public string MessageBody { get; set; }

        public string MessageTitle { get; set; }
    }
}
