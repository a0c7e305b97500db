/*
 * Static, process-wide slots for the redirect URL, client credentials, user login and a string
 * dictionary, with no defaults set here.
 */
using System;
using System.Collections.Generic;

namespace IXDELIO.SDK 
{
    public static class SDKGlobals
    {
        public static Uri AuthenticationRedirectUrl { get; set; }
        public static string ClientId { get; set; } 
        public static string ClientSecret { get; set; }
        public static string Username { get; set; }
        public static string Password { get; set; }
        /// <summary>
        /// Null until a caller assigns a dictionary.
        /// </summary>
        public static Dictionary<string, string> Data { get; set; }
    }
}
