using CaltaTor.MicomTool.Update.Configurations;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
	/// <summary>
	/// 指定された<see cref="BasePath"/>で指定されたディレクトリパスに対して、相対パス指定された<see cref="RelativePath"/>のファイルのサイズを取得し、
	/// <see cref="BaselineLength"/>で指定されたサイズとファイルのサイズのサイズ比較機能を持つ。
	/// 数値演算の期待値は<see cref="AbstractArithmeticConditionBase{TActual}.ArithmeticComparisons"/>プロパティで指定されたルールに基づき、
	/// 数値演算の期待値と比較する機能を提供する。
	/// <para>※ご利用にあたって注意点あり</para>
	/// <para>　ファイルが存在しない場合はFalse扱いとする。</para>
	/// </summary>
	[global::System.Serializable]
	public class FileLengthCondition : AbstractArithmeticConditionBase<long>
	{
		/// <summary>
		/// <see cref="FileLengthCondition"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		public FileLengthCondition()
		{
		}

		/// <summary>
		/// <see cref="FileLengthCondition"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="basePath">ファイルのある場所のベースパス</param>
		/// <param name="relativePath"><paramref name="basePath"/>から相対したファイルパス</param>
		/// <param name="baselineLength">基準となるサイズ</param>
		/// <param name="longComparisons">サイズを比較する方法</param>
		public FileLengthCondition(BasePath basePath, string relativePath, long baselineLength, UpdateConditionArithmeticComparisons longComparisons)
		{
			// BasePath and RelativePath are combined by the actual-information provider; the path
			// is never resolved here.
			BasePath = basePath;
			RelativePath = relativePath;
			BaselineLength = baselineLength;
			ArithmeticComparisons = longComparisons;
		}

		/// <summary>
		/// 条件が満たされているか否かを表現します。
		/// </summary>
		public override bool IsTrue
		{
			// A missing file gives false whatever comparison rule is set, so even a "less than"
			// rule is not met when the file is absent.
			get
			{
				long actualFileLength;
				// Only a false return from GetFileLength means "no file"; a bad condition
				// definition comes out as an exception and is not treated as false.
				try
				{
					// 指定ファイルの長さを実際の情報から取得する
					if (!this.actual.GetFileLength(BasePath, RelativePath, out actualFileLength)) {
						// ファイルがない場合は、想定通りではないのでfalse値を返す
						return false;
					}
				}
				catch (InvalidUpdateConditionException)
				{
					// 更新条件定義の不正は閉塞させずに上位まで通知を行う
					throw;
				}

				// 数値演算の期待値と実際の値を比較した結果を返す
				return isTrue(actualFileLength, BaselineLength, ArithmeticComparisons);
			}
		}

		/// <summary>
		/// ファイルのある場所のベースパスを取得、設定する
		/// </summary>
		public CaltaTor.MicomTool.Update.Configurations.BasePath BasePath { get; set; }

		/// <summary>
		/// <see cref="BasePath"/>から相対したファイルパスを取得、設定する
		/// </summary>
		public string RelativePath { get; set; }

		/// <summary>
		/// 基準となるサイズを取得、設定する
		/// </summary>
		public long BaselineLength { get; set; }
	}
}
