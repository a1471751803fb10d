using System;
using System.Net;

namespace CaltaTor.MicomTool.Update
{
	/// <summary>
	/// インターネットリソースへの要求における一部のネットワーク プロトコル用の認証情報を提供します。
	/// </summary>
	/// <remarks>
	/// http://msdn.microsoft.com/en-us/library/system.net.networkcredential(VS.80).aspx
	/// </remarks>
	public class WebProxyCredential
		: ICredentials, IDisposable
	{
		private string userName;
		private System.Security.SecureString password;
		private NetworkCredential credential;

		private AuthenticationSchemes scheme;

		/// <summary>
		/// 認証スキームとユーザー名とパスワードを使用して、WebProxyCredential クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="authScheme">使用する認証スキーマ。http://msdn.microsoft.com/ja-jp/library/system.net.authenticationschemes.aspx を参照してください。</param>
		/// <param name="userName">ネットワーク リソースにアクセスするための authenticationType で指定された認証の種類でユーザーを識別するユーザー名を含む文字列インスタンス。</param>
		/// <param name="password">ネットワーク リソースにアクセスするための authenticationType で指定された認証の種類でユーザー名の認証時に使用されるパスワードを保持する文字列インスタンス。</param>
		public WebProxyCredential(AuthenticationSchemes authScheme, string userName, System.Security.SecureString password)
		{
			this.scheme = authScheme;
			this.userName = userName;
			this.password = password;
		}

		#region ICredentials メンバ

		/// <summary>
		/// uri および authType パラメーターによって指定された認証 API に、 System.Net.NetworkCredential インスタンスを返します。
		/// </summary>
		/// <param name="uri">認証が要求されているインターネット リソースの URI。uri が次のどれかと一致した場合認証情報が返されます。
		/// プレフィックス（https://contoso.com/payroll/、http://contoso.com:8080/、http://contoso.com/payroll/tips/new.aspx、http://contoso.com/payroll/tips/production.aspx など)
		/// レルム。
		/// 認証プロトコル（Basic、Digest、NTLM、Kerberos、または Negotiate など）
		/// </param>
		/// <param name="authType">認証スキームを示す文字列。Basic、Digest、NTLM および Kerberos が含まれます。詳細については、System.Net.IAuthenticationModule および System.Net.AuthenticationManager クラスを参照してください。</param>
		/// <returns>System.Net.NetworkCredential インスタンス、uri と authType に適用される認証情報。
		/// </returns>
		public NetworkCredential GetCredential(Uri uri, string authType)
		{
			// Credentials are returned only when authType matches the scheme name, ignoring case.
			// For example, "ntlm" matches Ntlm; any other scheme gets null.
			if (authType.Equals(this.scheme.ToString(), StringComparison.OrdinalIgnoreCase))
			{
				// The NetworkCredential is created lazily once and reused for later challenges
				// until Dispose.
				if (credential == null)
				{
					// Passes the SecureString password as the credential's SecurePassword.
					credential = new NetworkCredential(this.userName, this.password);
				}

				return credential;
			}
			return null;
		}
		#endregion

		#region IDisposable メンバ

		/// <summary>
		/// このインスタンスを破棄します。
		/// </summary>
		public void Dispose()
		{
			// The credential's SecurePassword and the password field are disposed separately.
			// After Dispose the credential is rebuilt on the next matching GetCredential.
			if (this.credential != null)
			{
				this.credential.SecurePassword.Dispose();
				this.credential = null;
			}
			if (this.password != null)
			{
				// The password field is disposed but not set to null, so any later call still sees
				// this same instance.
				this.password.Dispose();
			}
		}

		#endregion
	}
}
