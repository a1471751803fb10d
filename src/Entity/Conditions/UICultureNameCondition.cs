namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
	/// <summary>
	/// Compares the name of the user interface culture with <see cref="AbstractStringConditionBase.BaseLineString"/>.
	/// </summary>
	[global::System.Serializable]
	public class UICultureNameCondition : AbstractStringConditionBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UICultureNameCondition"/> class.
		/// </summary>
		public UICultureNameCondition()
		{
		}

		/// <summary>
		/// Gets a value indicating whether the name of the user interface culture compares with the baseline string as required.
		/// </summary>
		public override bool IsTrue
		{
			get
			{
				return isTrue(this.actual.UICultureName, BaseLineString, StringComparison);
			}
		}
	}
}
