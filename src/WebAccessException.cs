/*
 * Exception type that turns WebException failures into messages for the update client.
 * ConvertFromWebException picks a library message number from the WebExceptionStatus, while
 * protocol errors and Success go to convertFromHttpWebResponse, which sorts by HTTP status code.
 * For 407 it reads the Proxy-Authenticate headers through tryParseProxyAuthenticateHeader, which
 * uses tryParseProxyAuthenticateHeaderScheme to recognize each scheme and getRealm to pull the
 * quoted realm. It then fills RequiredProxyAuthentication and RequiredProxyHost so a caller can
 * ask for proxy credentials. The message-number constructor fills MessageBody and MessageTitle
 * from LibraryMessage; the other constructors leave them null.
 */
namespace CaltaTor.MicomTool.Update
{
    using System;
    using System.Net;
    using System.Text;
    using CaltaTor.MicomTool.Update.Messaging;

    /// <summary>
    /// アップデータで発生したインターネット接続エラーを表します。
    /// </summary>
    public class WebAccessException : SystemException
    {
        /// <summary>
        /// <see cref="WebAccessException"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public WebAccessException()
            : base()
        {
            // None means no proxy authentication is required; in this class only the 407 path in
            // convertFromHttpWebResponse sets another scheme.
            this.RequiredProxyAuthentication = AuthenticationSchemes.None;
        }

        /// <summary>
        /// 指定されたエラー メッセージと、この例外の原因となった内部例外へ参照を保持する、<see cref="WebAccessException"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="message">エラーの内容を説明する引数コンテナ、エラー メッセージ文字列、エラー メッセージ識別子の<see cref="string"/> オブジェクト。</param>
        /// <param name="innerException">現在の例外を生じさせた <see cref="Exception"/> オブジェクト。内部例外が指定されていない場合は null。</param>
        public WebAccessException(string message, Exception innerException)
            : base(message, innerException)
        {
            // MessageBody and MessageTitle stay null with this constructor; the 407 path sets them
            // afterwards.
            this.RequiredProxyAuthentication = AuthenticationSchemes.None;
        }

        /// <summary>
        /// 指定されたメッセージ番号とパラメータ、識別子と、この例外の原因となった内部例外へ参照を保持する、<see cref="WebAccessException"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="messageNumber">エラーの内容を説明する文字列、エラー メッセージ文字列、エラー メッセージ識別子を示す文字列を示す<see cref="string"/> オブジェクト。</param>
        /// <param name="parameters">件名と本文へ挿入する引数 <see cref="string"/> 配列。</param>
        /// <param name="innerException">現在の例外を生じさせた <see cref="Exception"/> オブジェクト。内部例外が指定されていない場合は null。</param>
        public WebAccessException(string messageNumber, string[] parameters, Exception innerException)
            : base(LibraryMessage.GetInlineMessage(messageNumber, parameters), innerException)
        {
            // メッセージ情報を解決
            this.MessageBody = LibraryMessage.GetMessageBody(messageNumber, parameters);
            // The title is looked up by number alone, while the inline message and the body also
            // take the parameters.
            this.MessageTitle = LibraryMessage.GetMessageTitle(messageNumber);
            this.RequiredProxyAuthentication = AuthenticationSchemes.None;
        }

        /// <summary>
        /// 指定された <see cref="WebException"/> オブジェクトから <see cref="WebAccessException"/> オブジェクトを初期化します。
        /// </summary>
        /// <param name="webException"><see cref="WebException"/> オブジェクト。</param>
        /// <param name="canceled">ダウンロード操作が取消可能な状態にあるとき、true。</param>
        /// <returns> エラー メッセージから変換した <see cref="WebAccessException"/> オブジェクトを返します。</returns>
        public static WebAccessException ConvertFromWebException(WebException webException, bool canceled)
        {
            // Each status maps to its own message number with an empty parameter array, except the
            // two response-based cases and RequestCanceled.
            switch (webException.Status)
            {
                case WebExceptionStatus.ProtocolError:
                    // The cast turns a missing or non-HTTP response into null, which
                    // convertFromHttpWebResponse reports with its own message.
                    return convertFromHttpWebResponse(webException.Response as HttpWebResponse, webException);

                case WebExceptionStatus.NameResolutionFailure:
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionNameResolutionFailure, new string[0], webException);

                case WebExceptionStatus.ConnectFailure:
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionConnectFailure, new string[0], webException);

                case WebExceptionStatus.ReceiveFailure:
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionReceiveFailure, new string[0], webException);

                case WebExceptionStatus.SendFailure:
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionSendFailure, new string[0], webException);

                case WebExceptionStatus.PipelineFailure:
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionPipelineFailure, new string[0], webException);

                case WebExceptionStatus.RequestCanceled:
                    // The canceled flag picks between the ordinary cancel message and the
                    // unclassified-cancel message.
                    return new WebAccessException(canceled ? LibraryMessageNumbers.WebExceptionRequestCanceled : LibraryMessageNumbers.WebExceptionRequestUnclassifiedCancel, new string[0], webException);

                case WebExceptionStatus.ConnectionClosed:
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionConnectionClosed, new string[0], webException);

                case WebExceptionStatus.TrustFailure:
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionTrustFailure, new string[0], webException);

                case WebExceptionStatus.SecureChannelFailure:
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionSecureChannelFailure, new string[0], webException);

                case WebExceptionStatus.ServerProtocolViolation:
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionServerProtocolViolation, new string[0], webException);

                case WebExceptionStatus.KeepAliveFailure:
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionKeepAliveFailure, new string[0], webException);

                case WebExceptionStatus.Pending:
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionPending, new string[0], webException);

                case WebExceptionStatus.Timeout:
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionTimeout, new string[0], webException);

                case WebExceptionStatus.ProxyNameResolutionFailure:
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionProxyNameResolutionFailure, new string[0], webException);

                case WebExceptionStatus.MessageLengthLimitExceeded:
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionMessageLengthLimitExceeded, new string[0], webException);

                case WebExceptionStatus.CacheEntryNotFound:
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionCacheEntryNotFound, new string[0], webException);

                case WebExceptionStatus.RequestProhibitedByCachePolicy:
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionRequestProhibitedByCachePolicy, new string[0], webException);

                case WebExceptionStatus.RequestProhibitedByProxy:
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionRequestProhibitedByProxy, new string[0], webException);

                // Routed to the response parser so an available HttpWebResponse is still
                // classified; a null Response gets the null-response message.
                case WebExceptionStatus.Success:
                    //マニュアル：status::successの場合はresponseプロパティの値が保証されないとある
                    return convertFromHttpWebResponse(webException.Response as HttpWebResponse, webException);

                case WebExceptionStatus.UnknownError:
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionUnknownError, new string[0], webException);

                // Any status not listed above gets a generic message rather than an exception.
                default:
                    // NOTE: ありえない
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionDefault, new string[0], webException);
            }
        }

        /// <summary>
        /// 現在の例外が発生する状況とその原因である <see cref="WebExceptionStatus.ProtocolError"/> に関する情報、
        /// 及びレスポンスヘッダについてのメッセージを取得または設定します。
        /// </summary>
        public string MessageBody
        {
            get;
            set;
        }

        /// <summary>
        /// UI 等に表示する、短いメッセージを取得または設定します。
        /// </summary>
        public string MessageTitle
        {
            get;
            set;
        }

        /// <summary>
        /// プロキシサーバへのアクセスに必要な認証スキームを取得または設定します。
        /// </summary>
        public AuthenticationSchemes RequiredProxyAuthentication
        {
            get;
            set;
        }

        /// <summary>
        /// プロキシサーバのホストを取得または設定します。
        /// </summary>
        public string RequiredProxyHost
        {
            get;
            set;
        }

        /// <summary>
        /// 指定された <see cref="HttpWebResponse"/> オブジェクトから <see cref="WebAccessException"/> オブジェクトを初期化します。
        /// </summary>
        /// <param name="response"><see cref="HttpWebResponse"/> オブジェクト。</param>
        /// <param name="webException">変換元の <see cref="WebException"/> オブジェクト。</param>
        /// <returns> エラー メッセージから変換した <see cref="WebAccessException"/> オブジェクトを返します。</returns>
        private static WebAccessException convertFromHttpWebResponse(HttpWebResponse response, WebException webException)
        {
            // Null covers both a missing response and one that is not an HttpWebResponse.
            if (response == null)
            {
                return new WebAccessException(LibraryMessageNumbers.WebExceptionProtocolErrorNull, new string[0], webException);
            }

            // Casting the enum gives the numeric HTTP code so ranges can be tested directly; for
            // example, HttpStatusCode.NotFound becomes 404.
            int statusCode = (int)response.StatusCode;

            // A 2xx code reaching here is still reported as a failure, with its own message.
            if (200 <= statusCode && statusCode < 300)
            {
                // 操作は正常に受け付けられましたが、理解または実行されませんでした。
                return new WebAccessException(LibraryMessageNumbers.WebExceptionProtocolError200, new string[0], webException);
            }

            // Only 300 to 303 and 307 count as redirects; 304, 305 and 308 fall through to the
            // generic message, which carries the code as its parameter.
            if ((300 <= statusCode && statusCode <= 303) || statusCode == 307)
            {
                // クライアントはリダイレクトを取得しました
                return new WebAccessException(LibraryMessageNumbers.WebExceptionProtocolErrorRedirect, new string[0], webException);
            }

            //システムメンテナンス等
            if (statusCode == 503)
            {
                // 503 is singled out; other 5xx codes, for example 500, reach the generic message
                // with "500" as parameter.
                return new WebAccessException(LibraryMessageNumbers.WebExceptionProtocolError503, new string[0], webException);
            }

            // Only 407 yields proxy details; every other code is reported by number alone.
            if (statusCode == 407)
            {
                // 407 Proxy Authentication Required
                // The response comes from the destination's address; the proxy that asks is the
                // one the request went through.
                string proxyHost = WebRequest.DefaultWebProxy.GetProxy(response.ResponseUri).Host;
                // Filled by tryParseProxyAuthenticateHeader; proxyAuthenticate holds the joined
                // raw header text that the unsupported-scheme message shows.
                string proxyAuthenticate;
                AuthenticationSchemes scheme;
                string realm;

                // プロキシの認証要求を取得
                if (tryParseProxyAuthenticateHeader(response.Headers.GetValues("Proxy-Authenticate"), out proxyAuthenticate, out scheme, out realm))
                {
                    // 認証を要求するプロキシの情報があった
                    WebAccessException ex = new WebAccessException(webException.Message, webException);
                    // The exception keeps the original WebException's message, so only the title
                    // and body come from the resource strings.
                    ex.MessageTitle = CaltaTor.MicomTool.Update.Properties.Resources.ProxyAuthenticationTitle;
                    // The scheme chosen from the headers; when several are offered, the one ranked
                    // highest in tryParseProxyAuthenticateHeader wins.
                    ex.RequiredProxyAuthentication = scheme;
                    ex.RequiredProxyHost = proxyHost;

                    // 認証情報の入力を促す情報をアップデータクライアントで表示
                    if (string.IsNullOrEmpty(realm))
                    {
                        // Without a realm, the message names only the proxy host.
                        ex.MessageBody = string.Format(CaltaTor.MicomTool.Update.Properties.Resources.ProxyAuthenticationMessageWithoutRealm, proxyHost);
                    }
                    else
                    {
                        // Both host and realm are inserted; the realm is the unescaped text
                        // returned by getRealm.
                        ex.MessageBody = string.Format(CaltaTor.MicomTool.Update.Properties.Resources.ProxyAuthenticationMessageWithRealm, proxyHost, realm);
                    }

                    // Basic 認証
                    if (scheme == AuthenticationSchemes.Basic)
                    {
                        // Basic 認証はBase64でエンコードされていて、ユーザー名とパスワードが平文で送信されてしまう
                        ex.MessageBody = ex.MessageBody + System.Environment.NewLine + System.Environment.NewLine + CaltaTor.MicomTool.Update.Properties.Resources.ProxyAuthenticationMessageWarning;
                    }

                    // Callers can tell this case apart because RequiredProxyAuthentication is not
                    // None here.
                    return ex;
                }
                else
                {
                    // サポートしていない認証スキームが指定された
                    return new WebAccessException(LibraryMessageNumbers.WebExceptionUnknownProxyAuthenticationScheme, new string[] { proxyHost, proxyAuthenticate }, webException);
                }
            }

            // クライアント起因のプロトコルエラー（HTTPエラー）の場合
            return new WebAccessException(LibraryMessageNumbers.WebExceptionProtocolError, new string[] { statusCode.ToString() }, webException);
        }

        /// <summary>
        /// サーバーから受信した 'Proxy-Authenticate' HTTP ヘッダから認証スキームとレスポンスヘッダについてのメッセージを取得します。
        /// </summary>
        /// <param name="headers">サーバーから受信した HTTP ヘッダの配列。</param>
        /// <param name="proxyAuthenticate">サーバーから受信した HTTP ヘッダの組み合わせた値。</param>
        /// <param name="scheme">サーバーがサポートしている認証スキームの組み合わせた値。</param>
        /// <param name="realm">認証ユーザ名を要求するのに役立つレルム名。</param>
        /// <returns>ヘッダを読み取れた場合は true。</returns>
        private static bool tryParseProxyAuthenticateHeader(string[] headers, out string proxyAuthenticate, out AuthenticationSchemes scheme, out string realm)
        {
            // サーバーから受信した認証に関するヘッダをすべて結合
            proxyAuthenticate = headers != null ? string.Join(", ", headers) : string.Empty;

            // If no header is recognized, these defaults are returned, realm stays null, and the
            // false result leads the caller to the unsupported-scheme message.
            scheme = AuthenticationSchemes.None;
            realm = null;

            // When GetValues returns null because the header is absent, the loop is skipped and
            // the method returns false with an empty joined string.
            if (headers != null)
            {
                string headerWithoutScheme;
                // Headers are processed in order, and a later header replaces the choice only if
                // its scheme ranks high enough, in the order Basic, Digest, NTLM, Negotiate; for
                // example, Basic realm="a" followed by NTLM gives Ntlm with an empty realm, since
                // the NTLM header has no realm.
                foreach (string header in headers)
                {
                    if (tryParseProxyAuthenticateHeaderScheme(header, "Basic", out headerWithoutScheme))
                    {
                        // A repeated Basic header replaces the realm taken from the earlier one.
                        if (scheme == AuthenticationSchemes.None || scheme == AuthenticationSchemes.Basic)
                        {
                            scheme = AuthenticationSchemes.Basic;
                            realm = getRealm(headerWithoutScheme);
                        }
                    }
                    else if (tryParseProxyAuthenticateHeaderScheme(header, "Digest", out headerWithoutScheme))
                    {
                        if (scheme == AuthenticationSchemes.None || scheme == AuthenticationSchemes.Basic || scheme == AuthenticationSchemes.Digest)
                        {
                            scheme = AuthenticationSchemes.Digest;
                            realm = getRealm(headerWithoutScheme);
                        }
                    }
                    else if (tryParseProxyAuthenticateHeaderScheme(header, "NTLM", out headerWithoutScheme))
                    {
                        if (scheme == AuthenticationSchemes.None || scheme == AuthenticationSchemes.Basic || scheme == AuthenticationSchemes.Digest || scheme == AuthenticationSchemes.Ntlm)
                        {
                            scheme = AuthenticationSchemes.Ntlm;
                            realm = getRealm(headerWithoutScheme);
                        }
                    }
                    else if (tryParseProxyAuthenticateHeaderScheme(header, "Negotiate", out headerWithoutScheme))
                    {
                        // Negotiate itself is not in this list, so once Negotiate is chosen a
                        // later Negotiate header keeps the first realm; for the other schemes a
                        // repeat of the same scheme replaces it.
                        if (scheme == AuthenticationSchemes.None || scheme == AuthenticationSchemes.Basic || scheme == AuthenticationSchemes.Digest || scheme == AuthenticationSchemes.Ntlm)
                        {
                            scheme = AuthenticationSchemes.Negotiate;
                            realm = getRealm(headerWithoutScheme);
                        }
                    }
                }
            }

            // True when at least one of the four schemes was recognized; headers naming other
            // schemes alone give false.
            return scheme != AuthenticationSchemes.None;
        }

        /// <summary>
        /// 与えられた認証スキーマから、認証スキーマヘッダ値と認証スキーマ値を取得します。
        /// </summary>
        /// <param name="header">'Proxy-Authenticate' HTTP ヘッダ。</param>
        /// <param name="scheme">認証スキーマ名。</param>
        /// <param name="headerWithoutScheme">認証スキーマ名を除いたヘッダ値。</param>
        /// <returns>ヘッダを読み取れた場合は true。</returns>
        private static bool tryParseProxyAuthenticateHeaderScheme(string header, string scheme, out string headerWithoutScheme)
        {
            // Surrounding whitespace is ignored before matching.
            string target = header.Trim();

            // The scheme name is compared case-insensitively, so basic and BASIC also match.
            if (target.StartsWith(scheme, StringComparison.OrdinalIgnoreCase))
            {
                // NOTE: スキーム名の直後が末尾または空白である場合のみ一致とする
                if (target.Length == scheme.Length || char.IsWhiteSpace(target, scheme.Length))
                {
                    // For example, Digest realm="x", nonce="y" yields realm="x", nonce="y"; a bare
                    // NTLM yields an empty string, while NTLMv2 fails the check above because no
                    // whitespace follows the name.
                    headerWithoutScheme = target.Substring(scheme.Length).Trim();
                    return true;
                }
            }

            // The out value is empty, never null, when the scheme does not match.
            headerWithoutScheme = string.Empty;
            return false;
        }

        /// <summary>
        /// "realm" 属性の値を取得します。
        /// </summary>
        /// <param name="target">"realm" 属性を検索する文字列。</param>
        /// <returns>"realm" 属性の値。見つからなかった場合は string.Empty.</returns>
        private static string getRealm(string target)
        {
            // startIndex marks where the next attribute name begins; after each quoted value it
            // moves past the closing quote.
            int startIndex = 0;
            while (startIndex < target.Length)
            {
                int equalsIndex = target.IndexOf('=', startIndex);
                // Stops when no '=' remains or it is the last character, since no value can
                // follow.
                if (equalsIndex < 0 || equalsIndex == target.Length - 1)
                {
                    break;
                }

                // The attribute is everything from the scan position to the '=', so any comma or
                // space left from the previous pair is included. Both are trimmed before
                // comparing.
                string attribute = target.Substring(startIndex, equalsIndex - startIndex);

                // Only quoted values are read: the scan jumps to the next double quote after the
                // '=', wherever it is.
                int valueStartIndex = target.IndexOf('"', equalsIndex + 1);
                // A quote as the last character cannot hold a value, so scanning stops.
                if (valueStartIndex < 0 || valueStartIndex == target.Length - 1)
                {
                    break;
                }

                // index を QuotationIndex の次の文字に置く
                int index = valueStartIndex + 1;

                // "" で括られた値をスキャン
                bool isEscape = false;
                StringBuilder value = new StringBuilder();
                // A backslash escapes the next character, so realm="a\"b" yields a"b.
                for (; index < target.Length; index++)
                {
                    if (isEscape)
                    {
                        value.Append(target[index]);
                        isEscape = false;
                    }
                    else
                    {
                        if (target[index] == '\\')
                        {
                            isEscape = true;
                        }
                        else
                        {
                            // An unescaped quote ends the value; the attribute name is checked
                            // only now, after its value has been consumed.
                            if (target[index] == '"')
                            {
                                // 値を終了
                                if (attribute.Trim().TrimStart(',').Trim().Equals("realm", StringComparison.OrdinalIgnoreCase))
                                {
                                    return value.ToString();
                                }

                                // Leaves the inner loop with index on the closing quote, so the
                                // next attribute starts just after it; for nonce="n", realm="r"
                                // the next attribute text is ", realm", which the trimming above
                                // reduces to realm.
                                break; // scan next attribute
                            }
                            else
                            {
                                value.Append(target[index]);
                            }
                        }
                    }
                }

                // "" で括られた値の次に移動
                startIndex = index + 1;
            }

            // Reached when no realm attribute with a closed quoted value exists, including an
            // unterminated value, where index runs to the end and the outer loop stops.
            return string.Empty;
        }
    }
}
