using System;

namespace CaltaTor.MicomTool.Update.Entity.Conditions {
    /// <summary>
    /// A class that specifies condtions that designated environment variabole exists.
    /// </summary>
    [Serializable]
    public class EnvironmentVariableConditon : AbstractStringConditionBase {
        /// <summary>
        /// Gets or sets the environment variable name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the one of the EnvironmentVariableTarget values that specifies a location to do query or set the environment variable.
        /// </summary>
        public EnvironmentVariableTarget Target { get; set; }

        /// <summary>
        /// Gets whether or not the environment variable corresponding to the specified name was the same as the value of the BaseLineString property 
        /// and the specified comparison operation is true.
        /// </summary>
        /// <exception cref="InvalidUpdateConditionException">
        /// At least one relative or absolute path specified is empty string or a null reference(Nothing in Visual Basic), or
        /// the value of FileSystemOperator.BasePath is not defined.
        /// </exception>
        /// <seealso cref="FileSystemOperator"/>
        public override bool IsTrue {
            get {
                string value;
                try {
                    // A false result means the variable is not set in the given target, and the
                    // condition is false whatever the comparison.
                    if (!actual.GetEnvironmentVariable(Name, Target, out value)) {
                        return false;
                    }
                }
                catch(InvalidUpdateConditionException) {
                    throw;
                }
                // The actual value is the left operand and BaseLineString the right one.
                return isTrue(value, BaseLineString, StringComparison);
            }
        }

        /// <summary>
        /// A constructor to generate an environment variabole condition instance with initializing the specified instance member.
        /// </summary>
        /// <param name="name">
        /// The environment variable name.
        /// </param>
        /// <param name="target">
        /// The location to do query or set the environment variable.
        /// </param>
        /// <param name="baseLineString">
        /// The base line string.
        /// </param>
        /// <param name="stringComparison">
        /// The comparison operation.
        /// </param>
        public EnvironmentVariableConditon(string name, EnvironmentVariableTarget target, string baseLineString, UpdateConditionStringComparison stringComparison) {
            Name = name;
            Target = target;
            BaseLineString = baseLineString;
            StringComparison = stringComparison;
        }

        /// <summary>
        /// A constructor to generate an environment variabole condition instance by deserialization.
        /// </summary>
        public EnvironmentVariableConditon() {
        }
    }
}
