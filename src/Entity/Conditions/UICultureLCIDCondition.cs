namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
	/// <summary>
	/// Compares the locale identifier of the user interface culture with <see cref="BaselineLCID"/>.
	/// </summary>
	[global::System.Serializable]
	public class UICultureLCIDCondition : AbstractArithmeticConditionBase<int>
	{
		public UICultureLCIDCondition()
		{
		}

		public override bool IsTrue
		{
			get
			{
				return isTrue(this.actual.UICultureLCID, BaselineLCID, ArithmeticComparisons);
			}
		}

		public int BaselineLCID { get; set; }
	}
}
