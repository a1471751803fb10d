using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace CaltaTor.MicomTool.Update.Entity.Conditions {
    /// <summary>
    /// A class that specify the OR conditional expression.
    /// </summary>
    [Serializable]
    public class UpdateOrCondition : AbstractUpdateConditionBase {
        private Collection<AbstractUpdateConditionBase> conditions = new Collection<AbstractUpdateConditionBase>();

        /// <summary>
        /// Gets whether or not at there is any true condition in the conditions.
        /// </summary>
        /// <exception cref="InvalidInstallInformationException">
        /// The one to inspect of the unit conditions is are writing failure file information update condition.
        /// </exception>
        /// <exception cref="InvalidUpdateConditionException">
        /// At least one of unit conditional expressions has invalid data, because the relative or absolute path specified by 
        /// the absolute path specified for the Path property is an empty string or a null reference(Nothing in Visual Basic) character, or
        /// the Prefix property is an empty string or a null reference(Nothing in Visual Basic) character.
        /// </exception>
        /// <seealso cref="ConditionGroupingItem.ConditionKind "/>
        public override bool IsTrue {
            get {
                // Conditions are checked in order and the check stops at the first true one, so
                // later conditions are not evaluated and their invalid data goes unnoticed. An
                // empty collection gives false.
                foreach (AbstractUpdateConditionBase condition in conditions) {
                    try {
                        if (condition.IsTrue) {
                            return true;
                        }
                    }
                    catch (InvalidInstallInformationException) {
                        // Bad condition data is passed on instead of being treated as false, so
                        // one broken condition cannot quietly make the OR fail.
                        throw;
                    }
                    catch (InvalidUpdateConditionException) {
                        throw;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the collection of conditional expression which is the target of OR condition.
        /// </summary>
        public Collection<AbstractUpdateConditionBase> Conditions {
            get {
                return conditions;
            }
        }

        /// <summary>
        /// A constructor to specify the conditions to be targeted by the initialize instance.
        /// </summary>
        /// <param name="conditions">Specify the conditions to be targeted by OR condition.</param>
        public UpdateOrCondition(IList<AbstractUpdateConditionBase> conditions) {
            // The given list is copied, so later changes to the caller's list do not affect this
            // condition; a null list throws.
            this.conditions = new Collection<AbstractUpdateConditionBase>(conditions);
        }

        /// <summary>
        /// A constructor to generate a conditional expression instance by deserialization.
        /// </summary>
        public UpdateOrCondition() {
        }
    }
}
