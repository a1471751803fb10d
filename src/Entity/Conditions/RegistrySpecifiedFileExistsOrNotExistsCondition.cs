/*
 * Boolean update condition that holds when a file exists or is missing, as expected. The file sits
 * at a relative path under a directory that the registry names. The lookup is delegated to the
 * base's actual object, and the condition compares its result with Expected.
 */
using System;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
	/// <summary>
	/// レジストリで指定されたディレクトリに対する指定パスのファイルの存在有無の条件を表すクラスです。
	/// </summary>
	[Serializable]
	public class RegistrySpecifiedFileExistsOrNotExistsCondition :
		AbstractBooleanConditionBase
	{
		public RegistrySpecifiedFileExistsOrNotExistsCondition()
		{ }
		/// <summary>
		/// レジストリのパスと相対パス、ファイルがあるか無いかを指定して
		/// RegistrySpecifiedFileExistsOrNotExistsCondition クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="registryPath">ファイルが存在するかどうかの判断に使うレジストリのパス</param>
		/// <param name="relativePath">指定したレジストリパス直下からの相対パス</param>
		/// <param name="isExists">指定パスにファイルがあれば、trueをセットしてください。</param>
		public RegistrySpecifiedFileExistsOrNotExistsCondition(string registryPath, string relativePath, bool isExists)
		{
			this.RegistryPath = registryPath;
			this.RelativePath = relativePath;
			// isExists becomes Expected: true means the condition holds when the file is there,
			// false when it is absent.
			base.Expected = isExists;
		}

		/// <summary>
		/// ファイルが期待通りの存在状態にあるかどうかを取得します。
		/// </summary>
		public override bool IsTrue
		{
			get
			{
				// レジストリに指定されているディレクトリにファイルがあるかどうか
				bool fact;
				try
				{
					fact = actual.RegistrySpecifiedFileExists(RegistryPath, RelativePath);
				}
				catch (InvalidUpdateConditionException)
				{
					// An invalid-condition error from the lookup reaches the caller unchanged.
					throw;
				}

				// Example: Expected false and the file absent give fact false, so the condition is
				// true.
				return fact == base.Expected;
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
		/// 指定したレジストリパス直下からの相対パスを取得または設定します。
		/// </summary>
		public string RelativePath
		{
			get;
			set;
		}
	}
}
