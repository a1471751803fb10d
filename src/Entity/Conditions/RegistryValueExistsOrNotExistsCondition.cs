using System;

namespace CaltaTor.MicomTool.Update.Entity.Conditions {
    /// <summary>
    /// A class that specifies conditions that the specified registry value exists or not.
    /// </summary>
    [Serializable]
    public class RegistryValueExistsOrNotExistsCondition : AbstractBooleanConditionBase {
        /// <summary>
        /// Gets or sets the registry path of the value to be checked.
        /// </summary>
        public string RegistryPath { get; set; }

        /// <summary>
        /// Gets whether or not the existence of the registry value corresponding to the specified path was the expected value.
        /// </summary>
        /// <exception cref="InvalidUpdateConditionException">
        /// The value of RegistryPath property is not a valid registry path.
        /// </exception>
        public override bool IsTrue {
            get {
                bool exists;
                try {
                    // Only the existence of the value is checked, never its data; a malformed path
                    // throws instead of counting as missing.
                    exists = actual.RegistryValueExists(RegistryPath);
                }
                catch (InvalidUpdateConditionException) {
                    throw;
                }
                // Comparing against Expected lets one class cover both "exists" and "does not
                // exist" conditions.
                return exists == Expected;
            }
        }

        /// <summary>
        /// A constructor to generate a registry value existence condition instance with initializing the specified instance member.
        /// </summary>
        /// <param name="registryPath">
        /// The registry path of the value to be checked.
        /// </param>
        /// <param name="isExists">
        /// A value of whether the registry value is expected to exist or not.
        /// </param>
        public RegistryValueExistsOrNotExistsCondition(string registryPath, bool isExists) {
            RegistryPath = registryPath;
            Expected = isExists;
        }

        /// <summary>
        /// A constructor to generate a registry value existence condition instance by deserialization.
        /// </summary>
        public RegistryValueExistsOrNotExistsCondition() {
        }
    }
}
