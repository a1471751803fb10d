namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
	/// <summary>
	/// Compares the name of the user interface culture with <see cref="AbstractStringConditionBase.BaseLineString"/>.
	/// </summary>
	[global::System.Serializable]
	public class UICultureNameCondition : AbstractStringConditionBase
	{
		public UICultureNameCondition()
		{
		}

		public override bool IsTrue
		{
			get
			{
				return isTrue(this.actual.UICultureName, BaseLineString, StringComparison);
			}
		}
	}
}
