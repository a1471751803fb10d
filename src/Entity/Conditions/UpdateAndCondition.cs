using System;
using System.Collections.ObjectModel;

namespace CaltaTor.MicomTool.Update.Entity.Conditions {
    /// <summary>
    /// Holds when every one of its conditions holds.
    /// </summary>
    [Serializable]
    public class UpdateAndCondition : AbstractUpdateConditionBase {
        private readonly Collection<AbstractUpdateConditionBase> conditions = new Collection<AbstractUpdateConditionBase>();

        /// <summary>
        /// Gets whether all conditions hold. The check stops at the first false one; an empty
        /// collection gives true.
        /// </summary>
        public override bool IsTrue {
            get {
                foreach (AbstractUpdateConditionBase condition in conditions) {
                    if (!condition.IsTrue) {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Gets the conditions that must all hold.
        /// </summary>
        public Collection<AbstractUpdateConditionBase> Conditions {
            get {
                return conditions;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateAndCondition"/> class.
        /// </summary>
        public UpdateAndCondition() {
        }
    }
}
