namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
	/// <summary>
	/// OS言語LCIDを取得し、
	/// <see cref="BaselineLCID"/>で指定されたOS言語LCIDと<see cref="AbstractArithmeticConditionBase{TActual}.ArithmeticComparisons"/>で指定されたルールに
	/// 基づいて数値の比較を行う機能を持つ。
	/// 数値演算の期待値は<see cref="AbstractArithmeticConditionBase{TActual}.ArithmeticComparisons"/>プロパティで指定されたルールに基づき、
	/// 数値演算の期待値と比較する機能を提供する。
	/// </summary>
	[global::System.Serializable]
	public class CultureLCIDCondition : AbstractArithmeticConditionBase<int>
	{
		/// <summary>
		/// <see cref="CultureLCIDCondition"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		public CultureLCIDCondition()
		{
		}

		/// <summary>
		/// <see cref="CultureLCIDCondition"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="baselineLCID">比較の基準となるLCID</param>
		/// <param name="intComparisons"><paramref name="baselineLCID"/>を比較する方法</param>
		public CultureLCIDCondition(int baselineLCID, UpdateConditionArithmeticComparisons intComparisons)
		{
			// The LCID is compared as a number, so a rule such as "equal" needs the exact LCID
			// value, not a culture name.
			BaselineLCID = baselineLCID;
			ArithmeticComparisons = intComparisons;
		}

		/// <summary>
		/// 条件が満たされているか否かを表現します。
		/// </summary>
		public override bool IsTrue
		{
			get
			{
				// The current OS LCID is the left operand and BaselineLCID the right one, so an
				// ordered rule such as "greater than" reads as actual compared with baseline.
				return isTrue(this.actual.CultureLCID, BaselineLCID, ArithmeticComparisons);
			}
		}

		/// <summary>
		/// 比較の基準となるLCIDを取得、設定する
		/// </summary>
		public int BaselineLCID { get; set; }
	}
}
