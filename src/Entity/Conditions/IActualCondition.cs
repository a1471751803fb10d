using System;
using CaltaTor.MicomTool.Update.Configurations;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// The facts about this computer that the update conditions are judged on; <see cref="ActualCondition"/> reads them.
    /// </summary>
    public interface IActualCondition
    {
        /// <summary>
        /// Gets the locale identifier of the current culture.
        /// </summary>
        int CultureLCID { get; }

        /// <summary>
        /// Gets the name of the current culture.
        /// </summary>
        string CultureName { get; }

        /// <summary>
        /// Gets the locale identifier of the current user interface culture.
        /// </summary>
        int UICultureLCID { get; }

        /// <summary>
        /// Gets the name of the current user interface culture.
        /// </summary>
        string UICultureName { get; }

        /// <summary>
        /// Gets the identifier of the local time zone.
        /// </summary>
        string TimeZoneId { get; }

        /// <summary>
        /// Gets the base offset of the local time zone from UTC.
        /// </summary>
        TimeSpan TimeZoneBaseUtcOffset { get; }

        /// <summary>
        /// Gets a value indicating whether the local time zone has daylight saving time.
        /// </summary>
        bool TimeZoneSupportsDaylightSavingTime { get; }

        /// <summary>
        /// Returns whether the specified product is installed.
        /// </summary>
        bool InstalledProductExists(string productName);

        /// <summary>
        /// Gets the version of the specified installed product; returns false when it cannot.
        /// </summary>
        bool GetInstalledProductVersion(string productName, out Version productVersion);

        /// <summary>
        /// Returns whether the file at the relative path in the base folder exists.
        /// </summary>
        bool FileExists(BasePath basePath, string relativePath);

        /// <summary>
        /// Gets the version of the file at the relative path in the base folder; returns false when it cannot.
        /// </summary>
        bool GetFileVersion(BasePath basePath, string relativePath, out Version fileVersion);

        /// <summary>
        /// Gets the last write time of the file at the relative path in the base folder; returns false when it cannot.
        /// </summary>
        bool GetFileLastWriteTime(BasePath basePath, string relativePath, out DateTime fileLastWriteTime);

        /// <summary>
        /// Gets the length in bytes of the file at the relative path in the base folder; returns false when it cannot.
        /// </summary>
        bool GetFileLength(BasePath basePath, string relativePath, out long fileLength);

        /// <summary>
        /// Computes the SHA-256 hash of the file at the relative path in the base folder; returns false when it cannot.
        /// </summary>
        bool GetFileHash(BasePath basePath, string relativePath, out byte[] fileHash);

        /// <summary>
        /// Returns whether the directory at the relative path in the base folder exists.
        /// </summary>
        bool DirectoryExists(BasePath basePath, string relativePath);

        /// <summary>
        /// Returns whether the file at the relative path in the folder the registry value names exists.
        /// </summary>
        bool RegistrySpecifiedFileExists(string registryPath, string relativePath);

        /// <summary>
        /// Gets the version of the file at the relative path in the folder the registry value names; returns false when it cannot.
        /// </summary>
        bool GetRegistrySpecifiedFileVersion(string registryPath, string relativePath, out Version fileVersion);

        /// <summary>
        /// Gets the last write time of the file at the relative path in the folder the registry value names; returns false when it cannot.
        /// </summary>
        bool GetRegistrySpecifiedFileLastWriteTime(string registryPath, string relativePath, out DateTime fileLastWriteTime);

        /// <summary>
        /// Gets the length in bytes of the file at the relative path in the folder the registry value names; returns false when it cannot.
        /// </summary>
        bool GetRegistrySpecifiedFileLength(string registryPath, string relativePath, out long fileLength);

        /// <summary>
        /// Computes the SHA-256 hash of the file at the relative path in the folder the registry value names; returns false when it cannot.
        /// </summary>
        bool GetRegistrySpecifiedFileHash(string registryPath, string relativePath, out byte[] fileHash);

        /// <summary>
        /// Returns whether the directory at the relative path in the folder the registry value names exists.
        /// </summary>
        bool RegistrySpecifiedDirectoryExists(string registryPath, string relativePath);

        /// <summary>
        /// Returns whether the specified registry key exists.
        /// </summary>
        bool RegistryKeyExists(string registryPath);

        /// <summary>
        /// Returns whether the specified registry value exists.
        /// </summary>
        bool RegistryValueExists(string registryPath);

        /// <summary>
        /// Gets the specified DWORD registry value; returns false when it cannot.
        /// </summary>
        bool GetDWordValue(string registryPath, out int dWordValue);

        /// <summary>
        /// Gets the specified QWORD registry value; returns false when it cannot.
        /// </summary>
        bool GetQWordValue(string registryPath, out long qWordValue);

        /// <summary>
        /// Gets the specified string registry value; returns false when it cannot.
        /// </summary>
        bool GetStringValue(string registryPath, out string stringValue);

        /// <summary>
        /// Gets the specified expandable string registry value with its environment variables expanded; returns false when it cannot.
        /// </summary>
        bool GetExpandedStringValue(string registryPath, out string expandedStringValue);

        /// <summary>
        /// Gets the specified expandable string registry value without expanding its environment variables; returns false when it cannot.
        /// </summary>
        bool GetUnexpandedStringValue(string registryPath, out string unexpandedStringValue);

        /// <summary>
        /// Gets the platform of the operating system; returns false when it cannot.
        /// </summary>
        bool GetOperationgSystemPlatformID(out PlatformID platformID);

        /// <summary>
        /// Gets the version of the operating system; returns false when it cannot.
        /// </summary>
        bool GetOperationgSystemVersion(out Version operatingSystemVersion);

        /// <summary>
        /// Gets the version string of the operating system; returns false when it cannot.
        /// </summary>
        bool GetOperationgSystemVersionString(out string operatingSystemVersionString);

        /// <summary>
        /// Gets the service pack of the operating system; returns false when it cannot.
        /// </summary>
        bool GetOperationgSystemServicePack(out string operatingSystemServicePack);

        /// <summary>
        /// Gets the value of the environment variable for the specified target; returns false when it is not set.
        /// </summary>
        bool GetEnvironmentVariable(string name, EnvironmentVariableTarget environmentVariableTarget, out string environmentVariable);
    }
}
