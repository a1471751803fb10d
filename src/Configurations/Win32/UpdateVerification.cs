using System;
using System.Collections.ObjectModel;
using System.Security.Cryptography.X509Certificates;
using Mono.Security.Authenticode;

namespace CaltaTor.MicomTool.Update.Configurations.Win32
{
    /// <summary>
    /// Checks the Authenticode signature of an installer.
    /// </summary>
    public static class UpdateVerification
    {
        /// <summary>
        /// <see cref="AuthenticodeDeformatter.Reason"/> of a valid signature that chains to a trusted root.
        /// </summary>
        private const int VALID_AND_TRUSTED = 0;

        /// <summary>
        /// Returns whether the file carries a valid signature that chains to a trusted root and
        /// whose signer's organisation is one of the specified names.
        /// </summary>
        /// <param name="filePath">The file to check.</param>
        /// <param name="trustedOrganizationNames">The organisations whose signatures are trusted.</param>
        public static bool IsTrusted(string filePath, Collection<string> trustedOrganizationNames)
        {
            if (string.IsNullOrEmpty(filePath) || trustedOrganizationNames == null)
            {
                return false;
            }

            AuthenticodeDeformatter deformatter;
            try
            {
                deformatter = new AuthenticodeDeformatter(filePath);
            }
            catch (Exception)
            {
                // A missing, unreadable or malformed file carries no valid signature.
                return false;
            }
            if (deformatter.Reason != VALID_AND_TRUSTED || deformatter.SigningCertificate == null)
            {
                return false;
            }

            X500DistinguishedName subject = new X509Certificate2(deformatter.SigningCertificate.RawData).SubjectName;
            foreach (string part in subject.Decode(X500DistinguishedNameFlags.UseNewLines).Split('\n'))
            {
                string field = part.Trim();
                if (field.StartsWith("O=", StringComparison.Ordinal)
                    && trustedOrganizationNames.Contains(field.Substring(2).Trim('"')))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
