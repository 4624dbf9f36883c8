/*
 * Supplies credentials that return null for every URI and authentication type.
 */
using System;
using System.Net;

namespace Installer.Core
{
    internal class DefaultCredentials : ICredentials
    {
        NetworkCredential ICredentials.GetCredential(Uri uri, string authType)
        {
            return null;
        }
    }
}
