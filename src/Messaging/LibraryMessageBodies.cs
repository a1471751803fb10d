/*
 * Gives lazy access to a resource manager that reads the embedded resources named after this class
 * from its own assembly.
 */
namespace CaltaTor.MicomTool.Update.Messaging {
    /// <summary>
    /// The message texts, keyed by the message numbers of <see cref="LibraryMessageNumbers"/>.
    /// </summary>
    internal class LibraryMessageBodies {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Created on first access, then reused.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource's full name, or lookups fail.
                    resourceMan = new global::System.Resources.ResourceManager("CaltaTor.MicomTool.Update.Messaging.LibraryMessageBodies", typeof(LibraryMessageBodies).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
