using System;
using System.Xml.Serialization;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// 端末の状態を調査して、真偽値に変換する処理を実装するための基本クラスを表します。
    /// </summary>
    [Serializable()]
    [XmlInclude(typeof(OperatingSystemPlatformIdCondition))]
    [XmlInclude(typeof(AbstractArithmeticConditionBase<long>))]
    [XmlInclude(typeof(AbstractArithmeticConditionBase<int>))]
    [XmlInclude(typeof(AbstractArithmeticConditionBase<DateTime>))]
    [XmlInclude(typeof(AbstractArithmeticConditionBase<Version>))]
    [XmlInclude(typeof(AbstractArithmeticConditionBase<TimeSpan>))]
    [XmlInclude(typeof(AbstractStringConditionBase))]
    [XmlInclude(typeof(AbstractBooleanConditionBase))]
    [XmlInclude(typeof(UpdateOrCondition))]
    [XmlInclude(typeof(UpdateAndCondition))]
    public abstract class AbstractUpdateConditionBase
    {
        #region フィールド

        /// <summary>
        /// 環境の状態を演算する処理を取得します。
        /// </summary>
        protected readonly IActualCondition actual = new ActualCondition();

        #endregion

        #region プロパティ

        /// <summary>
        /// インスタンス状態を取得します。
        /// </summary>
        public abstract bool IsTrue { get; }

        #endregion
    }
}
