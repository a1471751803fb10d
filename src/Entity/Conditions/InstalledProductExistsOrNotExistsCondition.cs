namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
	/// <summary>
	/// （Windows専用）指定したプロダクト名のプロダクトが導入されているか確認する機能を提供する。
	/// 期待値は<see cref="AbstractBooleanConditionBase.Expected"/>プロパティによってTrue又はFalseで指定可能。
	/// </summary>
	[global::System.Serializable]
	public class InstalledProductExistsOrNotExistsCondition : AbstractBooleanConditionBase
	{
		/// <summary>
		/// <see cref="InstalledProductExistsOrNotExistsCondition"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		public InstalledProductExistsOrNotExistsCondition()
		{
		}

		/// <summary>
		/// <see cref="InstalledProductExistsOrNotExistsCondition"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="targetProductName">対象のプロダクト名</param>
		/// <param name="isExists">指定したプロダクト名のプロダクトが<br/>
		/// 　　　　　<paramref name="isExists"/> == Trueの場合：導入されている<br/>
		/// 　　　　　<paramref name="isExists"/> == Falseの場合：導入されていない<br/>
		/// ことを期待する場合にTrueを指定する</param>
		public InstalledProductExistsOrNotExistsCondition(string targetProductName, bool isExists)
		{
			// The product name is checked only when IsTrue is read, not when the condition is
			// built.
			TargetProductName = targetProductName;
			Expected = isExists;
		}

		/// <summary>
		/// 条件が満たされているか否かを表現します。
		/// </summary>
		public override bool IsTrue
		{
			// With Expected false, the condition holds exactly when the product is reported as not
			// installed, so a single flag inverts the check.
			get
			{
				// プロダクトの導入情報を実際の情報から取得する
				var result = this.actual.InstalledProductExists(TargetProductName);

				// 期待値と実際の値を比較する
				return result == Expected;
			}
		}

		/// <summary>
		/// 対象のプロダクト名を取得、設定する
		/// </summary>
		public string TargetProductName { get; set; }
	}
}
