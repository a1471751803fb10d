namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
	/// <summary>
	/// （Windows専用）指定された<see cref="RegistryPath"/>から取得できるディレクトリのパスに対して、相対パス指定された<see cref="RelativePath"/>のディレクトリが存在するか・しないかを比較する機能を持つ。
	/// 期待値は<see cref="AbstractBooleanConditionBase.Expected"/>プロパティによってTrue又はFalseで指定可能。
	/// </summary>
	[global::System.Serializable]
	public class RegistrySpecifiedDirectoryExistsOrNotExistsCondition : AbstractBooleanConditionBase
	{
		/// <summary>
		/// <see cref="RegistrySpecifiedDirectoryExistsOrNotExistsCondition"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		public RegistrySpecifiedDirectoryExistsOrNotExistsCondition()
		{
		}

		/// <summary>
		/// <see cref="RegistrySpecifiedDirectoryExistsOrNotExistsCondition"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="registryPath">レジストリに設定されたLive Update対象のディレクトリパスとなるレジストリのパス</param>
		/// <param name="relativePath"><paramref name="registryPath"/>から取得できるディレクトリパスから相対したディレクトリパス</param>
		/// <param name="isExists">指定したディレクトリが<br/>
		/// 　　　　　<paramref name="isExists"/> == Trueの場合：存在する<br/>
		/// 　　　　　<paramref name="isExists"/> == Falseの場合：存在しない<br/>
		/// ことを期待する場合にTrueを指定する</param>
		public RegistrySpecifiedDirectoryExistsOrNotExistsCondition(string registryPath, string relativePath, bool isExists)
		{
			// Only the registry key path is stored here; the directory it names is looked up each
			// time IsTrue is read, so later registry changes are seen.
			RegistryPath = registryPath;
			RelativePath = relativePath;
			// True expects the directory to exist and false expects it to be absent, so one class
			// covers both checks.
			Expected = isExists;
		}

		/// <summary>
		/// 条件が満たされているか否かを表現します。
		/// </summary>
		public override bool IsTrue
		{
			get
			{
				// Only InvalidUpdateConditionException is caught and rethrown; any other exception
				// from the lookup also reaches the caller, as there is no other handler.
				try
				{
					// 指定ディレクトリの存在情報を実際の情報から取得する
					var result = this.actual.RegistrySpecifiedDirectoryExists(RegistryPath, RelativePath);

					// 期待値と実際の値を比較する
					return result == Expected;
				}
				catch (InvalidUpdateConditionException)
				{
					// 更新条件定義の不正は閉塞させずに上位まで通知を行う
					throw;
				}
			}
		}

		/// <summary>
		/// ディレクトリパスを保存したレジストリのパスを取得、設定する
		/// </summary>
		public string RegistryPath { get; set; }

		/// <summary>
		/// <see cref="RegistryPath"/>から取得できるディレクトリパスから相対したディレクトリパスを取得、設定する<br/>
		/// ※ <see cref="RegistryPath"/>から取得できるディレクトリパス配下のファイルのパスを取得、設定する
		/// </summary>
		public string RelativePath { get; set; }
	}
}
