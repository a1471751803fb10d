/*
 * Base for update conditions whose check yields a yes or no answer that derived types compare with
 * Expected. The XmlInclude list tells XmlSerializer which derived condition types may appear when
 * a condition is read or written through this base type.
 */
using System;
using System.Xml.Serialization;
using CaltaTor.MicomTool.Update.Configurations;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// 真理値を返す値から条件判定を行う抽象クラス
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(RegistrySpecifiedFileHashCondition))]
    [XmlInclude(typeof(RegistrySpecifiedFileExistsOrNotExistsCondition))]
    [XmlInclude(typeof(RegistryValueExistsOrNotExistsCondition))]
    [XmlInclude(typeof(TimeZoneSupportsDaylightSavingTimeCondition))]
    [XmlInclude(typeof(InstalledProductExistsOrNotExistsCondition))]
    [XmlInclude(typeof(DirectoryExistsOrNotExistsCondition))]
    [XmlInclude(typeof(RegistryKeyExistsOrNotExistsCondition))]
    [XmlInclude(typeof(RegistrySpecifiedDirectoryExistsOrNotExistsCondition))]
    [XmlInclude(typeof(FileExistsOrNotExistsCondition))]
    [XmlInclude(typeof(FileHashCondition))]
    public abstract class AbstractBooleanConditionBase : AbstractUpdateConditionBase
    {
        #region プロパティ

        /// <summary>
        /// 条件に対する期待値
        /// </summary>
        public Boolean Expected
        {
            // Defaults to false when it is never set or is missing from serialized data.
            get;
            set;
        }
        #endregion
    }
}
