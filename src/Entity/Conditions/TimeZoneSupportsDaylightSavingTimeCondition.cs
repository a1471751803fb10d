using System;

namespace CaltaTor.MicomTool.Update.Entity.Conditions {
    /// <summary>
    /// A class that specifies conditions that is the current time zone was the specified value of whether a support of time of day light saving.
    /// </summary>
    [Serializable]
    public class TimeZoneSupportsDaylightSavingTimeCondition : AbstractBooleanConditionBase {
        /// <summary>
        /// Gets whether or not the support of daylight saving time by the current time zone was the expected value.
        /// </summary>
        public override bool IsTrue {
            get {
                // The value is read fresh each time, so a time zone change between checks alters
                // the result.
                bool actuality = actual.TimeZoneSupportsDaylightSavingTime;
                return actuality == Expected;
            }
        }

        /// <summary>
        /// A constructor to generate a time zone supports daylight saving time condition instance with initializing the specified instance member.
        /// </summary>
        /// <param name="isDaylightSavingTime">
        /// A value of whether the daylight saving time have supported or not.
        /// </param>
        public TimeZoneSupportsDaylightSavingTimeCondition(bool isDaylightSavingTime) {
            // True expects a time zone that observes daylight saving time; false expects one that
            // does not.
            Expected = isDaylightSavingTime;
        }

        /// <summary>
        /// A constructor to generate a time zone supports daylight saving time condition instance by deserialization.
        /// </summary>
        public TimeZoneSupportsDaylightSavingTimeCondition() {
        }
    }
}
