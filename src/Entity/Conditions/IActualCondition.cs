using System;
using CaltaTor.MicomTool.Update.Configurations;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// The facts about this computer that the update conditions are judged on; <see cref="ActualCondition"/> reads them.
    /// </summary>
    public interface IActualCondition
    {
        int CultureLCID { get; }

        string CultureName { get; }

        int UICultureLCID { get; }

        string UICultureName { get; }

        string TimeZoneId { get; }

        TimeSpan TimeZoneBaseUtcOffset { get; }

        bool TimeZoneSupportsDaylightSavingTime { get; }

        bool InstalledProductExists(string productName);

        bool GetInstalledProductVersion(string productName, out Version productVersion);

        bool FileExists(BasePath basePath, string relativePath);

        bool GetFileVersion(BasePath basePath, string relativePath, out Version fileVersion);

        bool GetFileLastWriteTime(BasePath basePath, string relativePath, out DateTime fileLastWriteTime);

        bool GetFileLength(BasePath basePath, string relativePath, out long fileLength);

        bool GetFileHash(BasePath basePath, string relativePath, out byte[] fileHash);

        bool DirectoryExists(BasePath basePath, string relativePath);

        bool RegistrySpecifiedFileExists(string registryPath, string relativePath);

        bool GetRegistrySpecifiedFileVersion(string registryPath, string relativePath, out Version fileVersion);

        bool GetRegistrySpecifiedFileLastWriteTime(string registryPath, string relativePath, out DateTime fileLastWriteTime);

        bool GetRegistrySpecifiedFileLength(string registryPath, string relativePath, out long fileLength);

        bool GetRegistrySpecifiedFileHash(string registryPath, string relativePath, out byte[] fileHash);

        bool RegistrySpecifiedDirectoryExists(string registryPath, string relativePath);

        bool RegistryKeyExists(string registryPath);

        bool RegistryValueExists(string registryPath);

        bool GetDWordValue(string registryPath, out int dWordValue);

        bool GetQWordValue(string registryPath, out long qWordValue);

        bool GetStringValue(string registryPath, out string stringValue);

        bool GetExpandedStringValue(string registryPath, out string expandedStringValue);

        bool GetUnexpandedStringValue(string registryPath, out string unexpandedStringValue);

        bool GetOperationgSystemPlatformID(out PlatformID platformID);

        bool GetOperationgSystemVersion(out Version operatingSystemVersion);

        bool GetOperationgSystemVersionString(out string operatingSystemVersionString);

        bool GetOperationgSystemServicePack(out string operatingSystemServicePack);

        bool GetEnvironmentVariable(string name, EnvironmentVariableTarget environmentVariableTarget, out string environmentVariable);
    }
}
