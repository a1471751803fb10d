namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    using System;

    /// <summary>
    /// OS プラットフォーム ID を比較するための ID を提供します。
    /// </summary>
    [Serializable]
    public class OperatingSystemPlatformIdCondition : AbstractUpdateConditionBase
    {
        /// <summary>
        /// <see cref="OperatingSystemPlatformIdCondition"/> の新しいインスタンスを初期化します。
        /// </summary>
        public OperatingSystemPlatformIdCondition()
            : base()
        {
        }

        /// <summary>
        /// 指定されたプラットフォーム ID を使用して <see cref="OperatingSystemPlatformIdCondition"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="platform">PlatformID 値の列挙体。</param>
        public OperatingSystemPlatformIdCondition(PlatformID platform)
            : base()
        {
            this.Platform = platform;
        }

        /// <summary>
        /// 条件が満たされている場合は <see cref="Boolean.True"/> を、それ以外の場合は <see cref="Boolean.False"/> を取得します。
        /// </summary>
        public override bool IsTrue
        {
            get
            {
                PlatformID osPlatform;
                // If the platform cannot be read, the condition is false, so it never matches by
                // accident on a failed lookup.
                return this.actual.GetOperationgSystemPlatformID(out osPlatform) && osPlatform == this.Platform;
            }
        }

        /// <summary>
        /// 比較するプラットフォーム ID を取得または設定します。
        /// </summary>
        public PlatformID Platform
        {
            get;
            set;
        }
    }
}
