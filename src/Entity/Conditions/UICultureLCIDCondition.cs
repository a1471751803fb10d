namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
	/// <summary>
	/// Compares the locale identifier of the user interface culture with <see cref="BaselineLCID"/>.
	/// </summary>
	[global::System.Serializable]
	public class UICultureLCIDCondition : AbstractArithmeticConditionBase<int>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UICultureLCIDCondition"/> class.
		/// </summary>
		public UICultureLCIDCondition()
		{
		}

		/// <summary>
		/// Gets a value indicating whether the locale identifier of the user interface culture compares with <see cref="BaselineLCID"/> as required.
		/// </summary>
		public override bool IsTrue
		{
			get
			{
				return isTrue(this.actual.UICultureLCID, BaselineLCID, ArithmeticComparisons);
			}
		}

		/// <summary>
		/// Gets or sets the locale identifier to compare with.
		/// </summary>
		public int BaselineLCID { get; set; }
	}
}
