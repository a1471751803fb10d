/*
 * Condition that compares the system's time zone id, read through the inherited actual member,
 * with BaseLineString using the configured comparison mode.
 */
using System;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// システムで設定されているタイム ゾーンのID をチェックする条件を持つクラス
    /// </summary>
    [Serializable]
    public class TimeZoneIdCondition : AbstractStringConditionBase
    {
        #region コンストラクタ

        /// <summary>
        /// 条件を指定しないコンストラクタ
        /// </summary>
        public TimeZoneIdCondition()
        {

        }

        /// <summary>
        /// 条件を設定するコンストラクタ
        /// </summary>
        /// <param name="baseLineString">比較先のタイム ゾーンID</param>
        /// <param name="stringComparison">文字列を比較する方法</param>
        public TimeZoneIdCondition(String baseLineString, UpdateConditionStringComparison stringComparison)
        {
            this.BaseLineString = baseLineString;
            this.StringComparison = stringComparison;
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// アップデートの必要性に関する条件判定の結果
        /// </summary>
        public override Boolean IsTrue
        {
            get
            {
                // All comparison logic lives in the base isTrue, including returning false when
                // either string is null.
                return isTrue(this.actual.TimeZoneId, this.BaseLineString, this.StringComparison);
            }
        }
        #endregion
    }
}
