/*
 * Base for objects shared over .NET Remoting between the updater and its privileged installer.
 * Deriving from MarshalByRefObject means callers in another process reach an instance through a
 * proxy. The constants name a request channel and a response channel for IPC.
 */
using System;
using System.Security.Principal;


namespace CaltaTor.MicomTool.Update.Controller
{
    public abstract class AbstractPrivilegedInstallBase : MarshalByRefObject
    {
        protected const string REQUEST_CHANNEL_NAME    = @"request.update.cubesuite.example";
        /// <summary>
        /// Each absolute URL is the ipc scheme, then the channel name, then the relative URI, so
        /// editing one of these constants means editing the matching absolute URL as well.
        /// </summary>
        protected const string REQUEST_ABSOLUTE_URL    = @"ipc://request.update.cubesuite.example/request";
        protected const string REQUEST_RELATIVE_URI    = @"request";

        protected const string RESPONSE_CHANNEL_NAME   = @"response.update.cubesuite.example";
        protected const string RESPONSE_ABSOLUTE_URL   = @"ipc://response.update.cubesuite.example/response";
        protected const string RESPONSE_RELATIVE_URI   = @"response";
        

        /// <summary>
        /// Evaluated on every read: builds a principal from the current Windows identity and checks
        /// membership in the built-in Administrators role.
        /// </summary>
        public static bool HasAdministratorPrivileges
        {
            get
            {
                WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                return (principal.IsInRole(WindowsBuiltInRole.Administrator));
            }
        }


        protected AbstractPrivilegedInstallBase()
        {
        }
    }
}
