using System;
using System.Globalization;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Messaging {
    /// <summary>
    /// A static class to manage the messages inside the libraries.
    /// </summary>
    public static class LibraryMessage {
        /// <summary>
        /// The message number is argument 1 and the body argument 0, so "E001" with body "Failed"
        /// gives "E001:Failed".
        /// </summary>
        private const string INLINE_MESSAGE_FORMAT = "{1}:{0}";

        /// <summary>
        /// Gets the message body of the specified numeric.
        /// </summary>
        /// <param name="messageNumber">
        /// The message number.
        /// </param>
        /// <returns>
        /// A messae body without a title.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// messageNumber is a null reference(Nothing in Visual Basic).
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The resource of the specified number could not found.
        /// </exception>
        public static string GetMessageBody(string messageNumber) {
            string messageBody = null;
            try {
                // ResourceManager looks the string up using the current UI culture.
                messageBody = LibraryMessageBodies.ResourceManager.GetString(messageNumber);
            }
            catch(ArgumentNullException) {
                throw;
            }
            catch(InvalidOperationException e) {
                // A missing or unreadable resource is reported as an ArgumentException on
                // messageNumber, so callers need to handle only argument errors.
                throw InternalError.CreateArgumentException("messageNumber", e);
            }
            // GetString returns null for an unknown name instead of throwing; it is turned into an
            // ArgumentException so a null body never reaches the caller.
            if(messageBody == null) {
                throw InternalError.CreateArgumentException("messageNumber", null);
            }
            return messageBody;
        }

        /// <summary>
        /// Gets the message body of specified numberic parameters with embedding the string parameter.
        /// </summary>
        /// <param name="messageNumber">
        /// A numeric that is mapped to the message resource.
        /// </param>
        /// <param name="parameters">
        /// Embedding parameters.
        /// </param>
        /// <returns>
        /// A messae body embedded the parameter.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// messageNumber is a null reference(Nothing in Visual Basic).
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// parameters is a null reference(Nothing in Visual Basic).
        /// </exception>
        public static string GetMessageBody(string messageNumber, params string[] parameters) {
            string message = null;
            try {
                // A null parameters array ends up as ArgumentNullException from string.Format.
                message = string.Format(CultureInfo.CurrentUICulture, GetMessageBody(messageNumber), parameters);
            }
            catch(ArgumentNullException) {
                throw;
            }
            catch(ArgumentException) {
                throw;
            }
            catch(FormatException e) {
                // A body whose placeholders need more arguments than were given throws
                // FormatException here, and it is reported as an ArgumentException on parameters.
                throw InternalError.CreateArgumentException("parameters", e);
            }
            return message;
        }

        /// <summary>
        /// Gets the message tile corresponding to the specified numeric.
        /// </summary>
        /// <param name="messageNumber">
        /// The message number.
        /// </param>
        /// <returns>
        /// The message title chosen by the first character of the message number, or the message number itself if that character is not known.
        /// </returns>
        public static string GetMessageTitle(string messageNumber) {
            if (string.IsNullOrEmpty(messageNumber)) {
                return messageNumber;
            }
            // Only the first character picks the title, case-sensitively: "e001" falls through to
            // the default and the number itself is returned.
            switch(messageNumber[0]) {
                case 'E':
                    return string.Format(CultureInfo.CurrentUICulture, Resources.MessageBoxTitleError, messageNumber);
                case 'W':
                    return string.Format(CultureInfo.CurrentUICulture, Resources.MessageBoxTitleWarning, messageNumber);
                case 'Q':
                    return string.Format(CultureInfo.CurrentUICulture, Resources.MessageBoxTitleQuestion, messageNumber);
                case 'M':
                    return string.Format(CultureInfo.CurrentUICulture, Resources.MessageBoxTitleInformation, messageNumber);
                default:
                    return messageNumber;
            }
        }

        /// <summary>
        /// A method that combines the message identifier and message body that corresponds to the specified message identifier.
        /// </summary>
        /// <param name="messageNumber">
        /// The message identifier.
        /// </param>
        /// <returns>
        /// The message format which is the combined message identifier and message body that corresponds to the specified message identifier.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// messageNumber is a null reference(Nothing in Visual Basic).
        /// </exception>
        public static string GetInlineMessage(string messageNumber) {
            try {
                return string.Format(CultureInfo.CurrentUICulture, INLINE_MESSAGE_FORMAT, GetMessageBody(messageNumber), messageNumber);
            }
            catch(ArgumentNullException) {
                throw;
            }
            catch (ArgumentException) {
                throw;
            }
        }

        /// <summary>
        /// Gets the message body of specified message identifier with embedding the parameter to the message format which is the combined message identifier and the message.
        /// </summary>
        /// <param name="messageNumber">
        /// The message identifier.
        /// </param>
        /// <param name="parameters">
        /// Embedding parameters array.
        /// </param>
        /// <returns>
        /// A messae body embedded the parameters.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// messageNumber is a null reference(Nothing in Visual Basic).
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// parameters is a null reference(Nothing in Visual Basic).
        /// </exception>
        public static string GetInlineMessage(string messageNumber, params string[] parameters) {
            string message = null;
            try {
                // The parameters are put into the body first, then the body is wrapped with the
                // number. Braces in the inserted text are not read again as placeholders, because
                // the body goes in as an argument, not as the format.
                message = string.Format(CultureInfo.CurrentUICulture, INLINE_MESSAGE_FORMAT, GetMessageBody(messageNumber, parameters), messageNumber);
            }
            catch(ArgumentNullException) {
                throw;
            }
            catch(ArgumentException) {
                throw;
            }
            catch(FormatException e) {
                throw InternalError.CreateArgumentException("parameters", e);
            }
            return message;
        }
    }
}
