/*
 * Arithmetic update condition that compares the length of a file with BaselineLength. The file is
 * found by a relative path under a directory that the registry names. It uses the comparison held
 * by the base. When the lookup reports that the registry path is not registered, the condition is
 * false.
 */
using System;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
	/// <summary>
	/// レジストリで指定されたディレクトリ内にある指定ファイルの長さを指定値と比較した結果を返すクラスです。
	/// </summary>
	[Serializable]
	public class RegistrySpecifiedFileLengthCondition :
		AbstractArithmeticConditionBase<long>
	{
		public RegistrySpecifiedFileLengthCondition()
		{ }
		/// <summary>
		/// レジストリのパスとファイルの相対パスを指定して RegistrySpecifiedFileLengthCondition クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="registryPath">指定するレジストリのパス</param>
		/// <param name="relativePath">指定したレジストリパス直下からの相対パス</param>
		/// <param name="baselineLength">比較するファイルの長さ</param>
		/// <param name="longComparisons">比較に使用する比較演算子</param>
		public RegistrySpecifiedFileLengthCondition(string registryPath, string relativePath, long baselineLength, UpdateConditionArithmeticComparisons longComparisons)
		{
			this.RegistryPath = registryPath;
			this.RelativePath = relativePath;
			this.BaselineLength = baselineLength;
			// The comparison is held by the base and applied in IsTrue through isTrue.
			base.ArithmeticComparisons = longComparisons;
		}

		/// <summary>
		/// 指定ディレクトリ内の条件に満たされているかどうかを示す値を返します。
		/// </summary>
		public override bool IsTrue
		{
			// The actual length is passed to isTrue before the baseline.
			get
			{
				// 指定パスにあるファイルの長さを返す。
				long actualLength;
				try
				{
					// レジストリにパスが登録されていない場合はfalseを返す
					if (false == actual.GetRegistrySpecifiedFileLength(RegistryPath, RelativePath, out actualLength))
					{
						// No comparison is made in this case, so the condition is false whatever
						// comparison is set.
						return false;
					}
				}
				catch (InvalidUpdateConditionException)
				{
					// An invalid-condition error from the lookup reaches the caller unchanged.
					throw;
				}

				// 指定ファイルの長さを比較する。
				return isTrue(actualLength, BaselineLength, base.ArithmeticComparisons);
			}
		}

		/// <summary>
		/// 指定するレジストリのパスを取得または設定します。
		/// </summary>
		public string RegistryPath
		{
			get;
			set;
		}
		/// <summary>
		/// 指定したレジストリパス直下からの、比較するファイルパスを取得または設定します。
		/// </summary>
		public string RelativePath
		{
			get;
			set;
		}
		/// <summary>
		/// 比較するファイルの長さを取得または設定します。
		/// </summary>
		public long BaselineLength
		{
			// Compared with the actual file length in bytes, as returned by the lookup.
			get;
			set;
		}
	}
}
