using System;

namespace CaltaTor.MicomTool.Update.Entity {
    /// <summary>
    /// Represents data for the ReceivedUpdateEntityCollection.FailedToReceive event.
    /// </summary>
    public class ReceivedUpdateEntityCollectionFailedToReceiveEventArgs : EventArgs {
        private string messageBody;
        private string messageTitle;
        private string inlineMessage;

        /// <summary>
        /// Constructs an instance of the ReceivedUpdateEntityCollectionFailedToReceiveEventArgs class.
        /// </summary>
        public ReceivedUpdateEntityCollectionFailedToReceiveEventArgs() {
        }

        /// <summary>
        /// Gets or sets the message body corresponding to the ErrorCode to store.
        /// </summary>
        public string MessageBody {
            get {
                return messageBody;
            }
            set {
                messageBody = value;
            }
        }

        /// <summary>
        /// Gets or sets the message title corresponding to the ErrorCode to store.
        /// </summary>
        public string MessageTitle {
            get {
                return messageTitle;
            }
            set {
                messageTitle = value;
            }
        }

        /// <summary>
        /// Gets or sets the message to show corresponding to the ErrorCode to store.
        /// </summary>
        public string InlineMessage {
            get {
                return inlineMessage;
            }
            set {
                inlineMessage = value;
            }
        }
    }
}
