namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
	/// <summary>
	/// OS言語カルチャ名文字列を取得し、
	/// <see cref="AbstractStringConditionBase.BaseLineString"/>で指定されたカルチャ名文字列と<see cref="AbstractStringConditionBase.StringComparison"/>のルールに
	/// 基づいて文字列の比較を行う機能を持つ。
	/// 文字列の比較は<see cref="AbstractStringConditionBase.StringComparison"/>プロパティに指定された
	/// <see cref="UpdateConditionStringComparison"/>列挙型に定義されるルールに基づいて文字列の比較を行う機能を提供する。
	/// </summary>
	[global::System.Serializable]
	public class CultureNameCondition : AbstractStringConditionBase
	{
		/// <summary>
		/// <see cref="CultureNameCondition"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		public CultureNameCondition()
		{
		}

		/// <summary>
		/// <see cref="CultureNameCondition"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="baseLineString">判定の基準とする文字列</param>
		/// <param name="stringComparison">文字列比較方法（大文字小文字の区別等）</param>
		public CultureNameCondition(string baseLineString, UpdateConditionStringComparison stringComparison)
		{
			// The comparison rule decides case handling; the baseline string is stored exactly as
			// given.
			BaseLineString = baseLineString;
			StringComparison = stringComparison;
		}

		/// <summary>
		/// 条件が満たされているか否かを表現します。
		/// </summary>
		public override bool IsTrue
		{
			get
			{
				// The OS culture name is read at every evaluation, so a change in the OS language
				// is seen on the next check without rebuilding the condition.
				return isTrue(this.actual.CultureName, BaseLineString, StringComparison);
			}
		}
	}
}
