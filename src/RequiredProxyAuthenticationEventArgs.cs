/*
 * Carries a WebAccessException inside EventArgs, so an event can pass it to its handlers.
 */
using System;

namespace CaltaTor.MicomTool.Update
{
    public class RequiredProxyAuthenticationEventArgs: EventArgs
    {
        /// <summary>
        /// Stores the exception as given, without a null check.
        /// </summary>
        public RequiredProxyAuthenticationEventArgs(WebAccessException request)
        {
            this.Request = request;
        }

        public WebAccessException Request {get; set; }

    }

}
