/*
 * Downloads one file over HTTP or HTTPS in the background, resumes from a partial file already on
 * disk when it can, and reports progress and completion through events. DownloadFile checks its
 * arguments, resolves the URI against a cached base URI and builds the request. If the destination
 * already holds some of the file, the request asks only for the remaining bytes. It then starts
 * BeginGetResponse and a thread-pool timeout wait. The response callback checks the length against
 * the expected bounds, opens the file and starts a chain of 1024-byte reads until the stream ends.
 * Static state shared by all instances holds the proxy credentials, the base URI and a user-agent
 * string that carries a GUID kept in a file.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security;
using System.Threading;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Messaging;

namespace CaltaTor.MicomTool.Update
{
    public class WebAccess : IDisposable
    {
        /// <summary>
        /// This is 1 MiB, the least number of new bytes between two progress reports, so files
        /// under 1 MiB raise no progress event at all.
        /// </summary>
        private const int UNIT_OF_DOWNLOAD_PROGRESS = 1048576;
        /// <summary>
        /// Each BeginRead asks for at most this many bytes, so a download is written to disk in
        /// chunks of up to 1024 bytes.
        /// </summary>
        private const int FILE_BUFFER_SIZE = 1024;
        private const int GUID_BINARY_SIZE = 16;
        private const string BASE_URI_FILE_NAME = "UpdateBaseUri";
        /// <summary>
        /// A base-URI override file is accepted only if it yields fewer characters than this;
        /// longer content is ignored and the built-in base URI is used.
        /// </summary>
        private const int MAX_BASE_URI_FILE_SIZE = 2086;
        private AsyncCompletedEventHandler downloadFileCompleted;
        private ProgressChangedEventHandler downloadProgressChanged;
        /// <summary>
        /// Path of the file holding the 16 raw bytes of the GUID that ends the user-agent string;
        /// it is set once in the static constructor.
        /// </summary>
        private static readonly string userAgentGuidFile;
        private static string userAgentString;
        private static ICredentials proxyCredentials;
        private byte[] downloadBuffer;
        /// <summary>
        /// Expected size bounds, first for the whole file; after a 206 reply they are reduced to
        /// bounds on the bytes still to come.
        /// </summary>
        private long minSize;
        private long maxSize;
        /// <summary>
        /// Total byte count of the finished file, used as the denominator of the progress
        /// percentage.
        /// </summary>
        private long downloadingSize;
        /// <summary>
        /// DownloadedSize and percentage at the last progress report, so the next report needs both
        /// a higher percentage and another 1 MiB.
        /// </summary>
        private long downloadProgressSize;
        private int downloadProgressPercentage;
        private FileStream fileStream;
        private readonly int downloadHeadTimeout;
        private readonly int downloadGetTimeout;
        /// <summary>
        /// Set only by the timeout callback, so an abort it causes is reported as a failure, not as
        /// a user cancellation.
        /// </summary>
        private bool timedOut;
        private Stream downloadStream;
        private HttpWebRequest webRequest;
        private HttpWebResponse webResponse;
        private IAsyncResult webRequestResult;
        private IAsyncResult webResponseResult;
        private bool wasDisposed;
        /// <summary>
        /// Cached on first use by getAbsoluteUri and shared by all instances; once set, the
        /// override file is not read again.
        /// </summary>
        private static Uri baseUri;
        private static readonly string alternativeBaseUriFile;

        /// <summary>
        /// The head timeout (100,000 ms) limits the wait for the response headers. The get timeout
        /// (300,000 ms) becomes the request's ReadWriteTimeout for each read of the body.
        /// </summary>
        public WebAccess()
        {
            this.downloadBuffer = new byte[FILE_BUFFER_SIZE];
            this.downloadHeadTimeout = 100000;
            this.downloadGetTimeout = 300000;
        }

        public bool IsDisposed
        {
            get {
                return this.wasDisposed;
            }
        }

        public long DownloadedSize
        {
            get;
            set;
        }

        public string DownloadDestination
        {
            get;
            set;
        }

        /// <summary>
        /// Passing one size as both bounds demands an exact length; the catch rethrows unchanged,
        /// so any WebAccessException reaches the caller as-is.
        /// </summary>
        public void DownloadFile(Uri uri, string filePath, long expectedFileSize)
        {
            try
            {
                this.DownloadFile(uri, filePath, expectedFileSize, expectedFileSize);
            }
            catch (WebAccessException)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns once the request is started; the result arrives later on a thread-pool thread
        /// through DownloadFileCompleted, whose handler must be attached first because it is
        /// invoked without a null check.
        /// </summary>
        public void DownloadFile(Uri uri, string filePath, long expectedFileSizeMinimum, long expectedFileSizeMaximum)
        {
            if (uri == null)
            {
                throw new WebAccessException(LibraryMessageNumbers.DownloadSourceNull, new string[0], null);
            }
            if (filePath == null)
            {
                throw new WebAccessException(LibraryMessageNumbers.DownloadDestinationNull, new string[0], null);
            }
            // webRequest is set here and not cleared in this class, so each instance serves one
            // download; a second call throws DownloadMultiple.
            if (this.webRequest != null)
            {
                throw new WebAccessException(LibraryMessageNumbers.DownloadMultiple, new string[0], null);
            }
            this.DownloadDestination = filePath;
            this.minSize = expectedFileSizeMinimum;
            this.maxSize = expectedFileSizeMaximum;
            try
            {
                // A relative uri is joined to the base URI. A URI that is not HTTP makes the
                // as-cast yield null, which is reported as an invalid source.
                this.webRequest = WebRequest.Create(WebAccess.getAbsoluteUri(uri)) as HttpWebRequest;
                if (this.webRequest == null)
                {
                    throw new WebAccessException(LibraryMessageNumbers.DownloadSourceInvalid, new string[0], null);
                }
                this.webRequest.ReadWriteTimeout = this.downloadGetTimeout;
                // Reading userAgent may create the GUID file, and a WebAccessException from that
                // escapes DownloadFile, since the catches below do not handle it.
                this.webRequest.UserAgent = WebAccess.userAgent;
                // The static credentials are read when each request is built, so
                // SetProxyCredential affects only downloads started after it.
                this.webRequest.Proxy.Credentials = WebAccess.proxyCredentials;
                // Bypassing every cache keeps a stale copy from being served or stored, which
                // matters when resuming with a byte range.
                this.webRequest.CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
            }
            catch (UriFormatException ex)
            {
                throw new WebAccessException(LibraryMessageNumbers.DownloadSourceInvalid, new string[0], ex);
            }
            catch (NotSupportedException ex)
            {
                throw new WebAccessException(LibraryMessageNumbers.DownloadSourceInvalid, new string[0], ex);
            }
            catch (SecurityException ex)
            {
                throw new WebAccessException(LibraryMessageNumbers.DownloadSecurityException, new string[0], ex);
            }
            if (File.Exists(filePath))
            {
                try
                {
                    long fileLength = new FileInfo(filePath).Length;
                    // A file already exactly the expected size gets no range, so it is downloaded
                    // again in full and overwritten.
                    if (fileLength == expectedFileSizeMaximum && fileLength == expectedFileSizeMinimum)
                    {
                        this.DownloadedSize = 0L;
                    }
                    else if (fileLength < expectedFileSizeMaximum && fileLength < int.MaxValue)
                    {
                        this.webRequest.AddRange((int)fileLength);
                        this.DownloadedSize = fileLength;
                    }
                    else
                    {
                        this.DownloadedSize = 0L;
                    }
                }
                catch (FileNotFoundException)
                {
                    this.DownloadedSize = 0L;
                }
                catch (InvalidOperationException)
                {
                    this.DownloadedSize = 0L;
                }
                catch (PathTooLongException ex)
                {
                    throw new WebAccessException(LibraryMessageNumbers.DownloadDestinationPathTooLong, new string[0], ex);
                }
                catch (NotSupportedException ex)
                {
                    throw new WebAccessException(LibraryMessageNumbers.DownloadDestinationNotSupported, new string[0], ex);
                }
                catch (IOException ex)
                {
                    throw new WebAccessException(LibraryMessageNumbers.DownloadDestinationCannotRead, new string[] {
                        filePath
                    }, ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    throw new WebAccessException(LibraryMessageNumbers.DownloadDestinationUnauthorisedAccess, new string[] {
                        filePath
                    }, ex);
                }
                catch (SecurityException ex)
                {
                    throw new WebAccessException(LibraryMessageNumbers.DownloadSecurityException, new string[0], ex);
                }
            }
            try
            {
                // The instance is passed as the async state, because both static callbacks recover
                // it from IAsyncResult.AsyncState.
                this.webRequestResult = this.webRequest.BeginGetResponse(WebAccess.responseCallbackByRequest, this);
            }
            catch (WebException ex)
            {
                throw WebAccessException.ConvertFromWebException(ex, false);
            }
            // Waits up to the head timeout on the response's wait handle, then calls
            // requestTimeoutCallback once, with timedOut false if the response came in time.
            ThreadPool.RegisterWaitForSingleObject(this.webRequestResult.AsyncWaitHandle, new WaitOrTimerCallback(WebAccess.requestTimeoutCallback), this, this.downloadHeadTimeout, true);
        }

        /// <summary>
        /// Abort makes the pending EndGetResponse or EndRead fail with RequestCanceled. Because
        /// timedOut is still false, completion then reports canceled as true.
        /// </summary>
        public void CancelDownload()
        {
            if (this.webRequest != null)
            {
                this.webRequest.Abort();
            }
        }

        /// <summary>
        /// Replaces the proxy credentials for every instance, disposing the previous ones when they
        /// are a WebProxyCredential; the default credentials from the static constructor are not
        /// disposed.
        /// </summary>
        public static void SetProxyCredential(AuthenticationSchemes authScheme, string userName, SecureString password)
        {
            if (WebAccess.proxyCredentials is WebProxyCredential)
            {
                ((WebProxyCredential)WebAccess.proxyCredentials).Dispose();
            }
            WebAccess.proxyCredentials = new WebProxyCredential(authScheme, userName, password);
        }

        /// <summary>
        /// A relative URI has no scheme, so it is never counted as secure. Uri keeps the scheme in
        /// lower case, so the ordinal comparison matches any spelling of https.
        /// </summary>
        public static bool IsSecureWebSite(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            if (!uri.IsAbsoluteUri)
            {
                return false;
            }
            return uri.Scheme.Equals("https", StringComparison.Ordinal);
        }

        /// <summary>
        /// Accepts only absolute http or https URIs; this is the gate for both Navigate and the
        /// base-URI check.
        /// </summary>
        public static bool IsWebSite(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            if (!uri.IsAbsoluteUri)
            {
                return false;
            }
            return uri.Scheme.Equals("http", StringComparison.Ordinal) || uri.Scheme.Equals("https", StringComparison.Ordinal);
        }

        public static bool IsMySite(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            // Host must equal one of the two listed names or end with a dot plus one of them. For
            // example, a subdomain such as cdn under either name matches, while a name that only
            // ends with the same letters without the dot does not.
            return WebAccess.IsWebSite(uri) && (uri.Host.Equals("legacy-vendor.example", StringComparison.OrdinalIgnoreCase) || uri.Host.Equals("vendor.example", StringComparison.OrdinalIgnoreCase) || uri.Host.EndsWith(".legacy-vendor.example", StringComparison.OrdinalIgnoreCase) || uri.Host.EndsWith(".vendor.example", StringComparison.OrdinalIgnoreCase));
        }

        public static void Navigate(Uri uri)
        {
            if (WebAccess.IsWebSite(uri))
            {
                // Only http and https URIs reach the shell, where they open in the default
                // browser; anything else is ignored. Mono's shell execute fails on an address, so
                // on Unix the desktop's opener gets it.
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                {
                    System.Diagnostics.Process.Start("xdg-open", uri.AbsoluteUri);
                }
                else
                {
                    System.Diagnostics.Process.Start(uri.ToString());
                }
            }
        }

        /// <summary>
        /// Standard dispose pattern: releases the streams now and skips finalisation, since the
        /// class defines no finalizer work of its own.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public event AsyncCompletedEventHandler DownloadFileCompleted
        {
            // Lock-free subscribe: combine the handler with the current list, then swap it in only
            // if the field still holds that list. If another thread changed it first, retry with
            // the value it stored.
            add {
                AsyncCompletedEventHandler current = this.downloadFileCompleted;
                AsyncCompletedEventHandler previous;
                do
                {
                    previous = current;
                    AsyncCompletedEventHandler changed = (AsyncCompletedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<AsyncCompletedEventHandler>(ref this.downloadFileCompleted, changed, previous);
                }
                while (current != previous);
            }
            remove {
                AsyncCompletedEventHandler current = this.downloadFileCompleted;
                AsyncCompletedEventHandler previous;
                do
                {
                    previous = current;
                    AsyncCompletedEventHandler changed = (AsyncCompletedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<AsyncCompletedEventHandler>(ref this.downloadFileCompleted, changed, previous);
                }
                while (current != previous);
            }
        }

        public event ProgressChangedEventHandler DownloadProgressChanged
        {
            // Same compare-and-swap loop as DownloadFileCompleted, so handlers attached from
            // several threads are not lost.
            add {
                ProgressChangedEventHandler current = this.downloadProgressChanged;
                ProgressChangedEventHandler previous;
                do
                {
                    previous = current;
                    ProgressChangedEventHandler changed = (ProgressChangedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<ProgressChangedEventHandler>(ref this.downloadProgressChanged, changed, previous);
                }
                while (current != previous);
            }
            remove {
                ProgressChangedEventHandler current = this.downloadProgressChanged;
                ProgressChangedEventHandler previous;
                do
                {
                    previous = current;
                    ProgressChangedEventHandler changed = (ProgressChangedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<ProgressChangedEventHandler>(ref this.downloadProgressChanged, changed, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Runs its body only once; it closes the network stream, the file and the response but
        /// does not abort a running request.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.wasDisposed)
            {
                this.wasDisposed = true;
                if (disposing)
                {
                    if (this.downloadStream != null)
                    {
                        this.downloadStream.Close();
                    }
                    if (this.fileStream != null)
                    {
                        this.fileStream.Close();
                    }
                    if (this.webResponse != null)
                    {
                        this.webResponse.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the base URI on first call: an override file is tried first, and any read or
        /// format error is swallowed so the built-in URI is used instead.
        /// </summary>
        private static Uri getAbsoluteUri(Uri relativeUri)
        {
            if (WebAccess.baseUri == null)
            {
                if (File.Exists(WebAccess.alternativeBaseUriFile))
                {
                    // One extra slot lets ReadBlock reveal content that is at or beyond the limit,
                    // which the length test below then rejects.
                    char[] buffer = new char[MAX_BASE_URI_FILE_SIZE + 1];
                    try
                    {
                        using (StreamReader streamReader = new StreamReader(WebAccess.alternativeBaseUriFile))
                        {
                            int length = streamReader.ReadBlock(buffer, 0, buffer.Length);
                            if (length < MAX_BASE_URI_FILE_SIZE)
                            {
                                WebAccess.baseUri = new Uri(new string(buffer, 0, length), UriKind.Absolute);
                            }
                        }
                    }
                    catch (UriFormatException)
                    {
                    }
                    catch (IOException)
                    {
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                    catch (SecurityException)
                    {
                    }
                }
                // An override that is missing, unreadable or not one of the known hosts falls back
                // to the fixed HTTPS base URI.
                if (WebAccess.baseUri == null || !WebAccess.IsMySite(WebAccess.baseUri))
                {
                    WebAccess.baseUri = new Uri("https://secure-resource.vendor.example/800270lirpa/", UriKind.Absolute);
                }
            }
            // With an absolute relativeUri this constructor yields that URI itself, so callers can
            // also pass full addresses.
            return new Uri(WebAccess.baseUri, relativeUri);
        }

        /// <summary>
        /// Runs on a thread-pool thread when the headers arrive or the request is aborted. Each
        /// failure it catches is raised as DownloadFileCompleted rather than thrown.
        /// </summary>
        private static void responseCallbackByRequest(IAsyncResult result)
        {
            WebAccess webAccess = result.AsyncState as WebAccess;
            try
            {
                webAccess.webResponse = webAccess.webRequest.EndGetResponse(result) as HttpWebResponse;
            }
            catch (IOException ex)
            {
                webAccess.riseDownloadFileCompletedEvent(new WebAccessException(LibraryMessageNumbers.DownloadIOError, new string[0], ex), false);
                return;
            }
            catch (WebException ex)
            {
                // An abort shows up as RequestCanceled; it counts as a user cancellation only when
                // the timeout callback did not cause it.
                bool canceled = !webAccess.timedOut && ex.Status == WebExceptionStatus.RequestCanceled;
                webAccess.riseDownloadFileCompletedEvent(WebAccessException.ConvertFromWebException(ex, canceled), canceled);
                return;
            }
            // A 206 means the range was honoured, so the bounds now apply to the remaining bytes.
            // Example: bounds of 1000 with 400 on disk become 600.
            if (webAccess.webResponse.StatusCode == HttpStatusCode.PartialContent)
            {
                webAccess.minSize -= webAccess.DownloadedSize;
                webAccess.maxSize -= webAccess.DownloadedSize;
            }
            else
            {
                // Any other status means the server sent the whole file, so counting restarts at
                // zero and the file is recreated below.
                webAccess.DownloadedSize = 0L;
            }
            long contentLength = webAccess.webResponse.ContentLength;
            // ContentLength is -1 when the server sends no length, which fails this check whenever
            // the minimum is positive.
            if (contentLength < webAccess.minSize)
            {
                webAccess.riseDownloadFileCompletedEvent(new WebAccessException(LibraryMessageNumbers.DownloadContentLengthTooSmall, new string[0], null), false);
                return;
            }
            if (webAccess.maxSize < contentLength)
            {
                webAccess.riseDownloadFileCompletedEvent(new WebAccessException(LibraryMessageNumbers.DownloadContentLengthTooLarge, new string[0], null), false);
                return;
            }
            // This holds the byte count of the whole file: the bytes already on disk and this
            // response's, which DownloadedSize counts up to.
            webAccess.downloadingSize = webAccess.DownloadedSize + contentLength;
            try
            {
                // Append continues the partial file after a 206; Create truncates it for a full
                // response.
                if (webAccess.webResponse.StatusCode == HttpStatusCode.PartialContent)
                {
                    webAccess.fileStream = new FileStream(webAccess.DownloadDestination, FileMode.Append);
                }
                else
                {
                    webAccess.fileStream = new FileStream(webAccess.DownloadDestination, FileMode.Create);
                }
            }
            catch (FileNotFoundException ex)
            {
                webAccess.riseDownloadFileCompletedEvent(new WebAccessException(LibraryMessageNumbers.DownloadDestinationFileNotFound, new string[0], ex), false);
                return;
            }
            catch (DirectoryNotFoundException ex)
            {
                webAccess.riseDownloadFileCompletedEvent(new WebAccessException(LibraryMessageNumbers.DownloadDestinationDirectoryNotFound, new string[] {
                    webAccess.DownloadDestination
                }, ex), false);
                return;
            }
            catch (IOException ex)
            {
                webAccess.riseDownloadFileCompletedEvent(new WebAccessException(LibraryMessageNumbers.DownloadDestinationCannotWrite, new string[] {
                    webAccess.DownloadDestination
                }, ex), false);
                return;
            }
            catch (UnauthorizedAccessException ex)
            {
                webAccess.riseDownloadFileCompletedEvent(new WebAccessException(LibraryMessageNumbers.DownloadDestinationUnauthorisedAccess, new string[] {
                    webAccess.DownloadDestination
                }, ex), false);
                return;
            }
            catch (SecurityException ex)
            {
                webAccess.riseDownloadFileCompletedEvent(new WebAccessException(LibraryMessageNumbers.DownloadSecurityException, new string[0], ex), false);
                return;
            }
            // Starts the read loop that responseCallbackByResponse continues; the instance again
            // travels as the async state.
            webAccess.downloadStream = webAccess.webResponse.GetResponseStream();
            webAccess.webResponseResult = webAccess.downloadStream.BeginRead(webAccess.downloadBuffer, 0, webAccess.downloadBuffer.Length, new AsyncCallback(WebAccess.responseCallbackByResponse), webAccess);
        }

        /// <summary>
        /// Each call finishes one read, writes its bytes, maybe reports progress and starts the
        /// next read. The loop stops on an error or on a zero-byte read.
        /// </summary>
        private static void responseCallbackByResponse(IAsyncResult result)
        {
            WebAccess webAccess = result.AsyncState as WebAccess;
            int bytesRead;
            try
            {
                bytesRead = webAccess.downloadStream.EndRead(result);
            }
            catch (IOException ex)
            {
                webAccess.riseDownloadFileCompletedEvent(new WebAccessException(LibraryMessageNumbers.DownloadIOError, new string[0], ex), false);
                return;
            }
            catch (WebException ex)
            {
                bool canceled = !webAccess.timedOut && ex.Status == WebExceptionStatus.RequestCanceled;
                webAccess.riseDownloadFileCompletedEvent(WebAccessException.ConvertFromWebException(ex, canceled), canceled);
                return;
            }
            if (0 < bytesRead)
            {
                try
                {
                    webAccess.fileStream.Write(webAccess.downloadBuffer, 0, bytesRead);
                }
                catch (IOException ex)
                {
                    webAccess.riseDownloadFileCompletedEvent(new WebAccessException(LibraryMessageNumbers.DownloadDestinationCannotWrite, new string[] {
                        webAccess.DownloadDestination
                    }, ex), false);
                    return;
                }
                webAccess.DownloadedSize += bytesRead;
                // Example: 3 MiB done of a 10 MiB file gives 3145728 * 100 / 10485760 = 30.
                int percentage = (int)(webAccess.DownloadedSize * 100 / webAccess.downloadingSize);
                // Progress is raised directly on the download thread, so handlers that touch UI
                // must marshal the call themselves.
                if (webAccess.downloadProgressPercentage < percentage && UNIT_OF_DOWNLOAD_PROGRESS <= webAccess.DownloadedSize - webAccess.downloadProgressSize)
                {
                    webAccess.downloadProgressChanged(webAccess, new ProgressChangedEventArgs(percentage, webAccess));
                    webAccess.downloadProgressPercentage = percentage;
                    webAccess.downloadProgressSize = webAccess.DownloadedSize;
                }
                // The buffer is reused for every read; this is safe because the next read starts
                // only after the write above has finished.
                webAccess.webResponseResult = webAccess.downloadStream.BeginRead(webAccess.downloadBuffer, 0, webAccess.downloadBuffer.Length, new AsyncCallback(WebAccess.responseCallbackByResponse), webAccess);
                return;
            }
            // A zero-byte read marks the end of the stream. The file is closed before completion
            // is reported, so the handler can read or move it.
            webAccess.fileStream.Close();
            webAccess.riseDownloadFileCompletedEvent(null, false);
        }

        /// <summary>
        /// Built once from the assembly title, the description and the GUID, separated by spaces,
        /// then cached for all later requests.
        /// </summary>
        private static string userAgent
        {
            get {
                if (WebAccess.userAgentString != null)
                {
                    return WebAccess.userAgentString;
                }
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                AssemblyTitleAttribute assemblyTitleAttribute = Attribute.GetCustomAttribute(executingAssembly, typeof(AssemblyTitleAttribute)) as AssemblyTitleAttribute;
                AssemblyDescriptionAttribute assemblyDescriptionAttribute = Attribute.GetCustomAttribute(executingAssembly, typeof(AssemblyDescriptionAttribute)) as AssemblyDescriptionAttribute;
                try
                {
                    WebAccess.userAgentString = assemblyTitleAttribute.Title + " " + assemblyDescriptionAttribute.Description + " " + WebAccess.userAgentGuid;
                }
                catch (WebAccessException)
                {
                    throw;
                }
                return WebAccess.userAgentString;
            }
        }

        /// <summary>
        /// Returns the stored GUID when the file holds exactly 16 bytes. Otherwise, or if reading
        /// fails, it makes a new GUID and overwrites the file, and write failures become
        /// WebAccessExceptions.
        /// </summary>
        private static string userAgentGuid
        {
            get {
                if (File.Exists(WebAccess.userAgentGuidFile))
                {
                    try
                    {
                        using (FileStream fileStream = new FileStream(WebAccess.userAgentGuidFile, FileMode.Open, FileAccess.Read))
                        {
                            byte[] guidBytes = new byte[GUID_BINARY_SIZE];
                            // ReadByte returning -1 confirms that nothing follows the 16 bytes, so
                            // a longer file is treated as invalid.
                            if (fileStream.Read(guidBytes, 0, GUID_BINARY_SIZE) == GUID_BINARY_SIZE && fileStream.ReadByte() < 0)
                            {
                                return new Guid(guidBytes).ToString();
                            }
                        }
                    }
                    catch (IOException)
                    {
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                    catch (SecurityException)
                    {
                    }
                }
                Guid guid = Guid.NewGuid();
                try
                {
                    File.WriteAllBytes(WebAccess.userAgentGuidFile, guid.ToByteArray());
                }
                catch (PathTooLongException ex)
                {
                    throw new WebAccessException(LibraryMessageNumbers.DownloadGuidPathTooLong, new string[0], ex);
                }
                catch (DirectoryNotFoundException ex)
                {
                    throw new WebAccessException(LibraryMessageNumbers.DownloadGuidDirectoryNotFound, new string[0], ex);
                }
                catch (IOException ex)
                {
                    throw new WebAccessException(LibraryMessageNumbers.DownloadGuidCannotWrite, new string[0], ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    throw new WebAccessException(LibraryMessageNumbers.DownloadGuidUnauthorisedAccess, new string[0], ex);
                }
                catch (SecurityException ex)
                {
                    throw new WebAccessException(LibraryMessageNumbers.DownloadSecurityException, new string[0], ex);
                }
                return guid.ToString();
            }
        }

        /// <summary>
        /// Invoked without a null check, so a DownloadFileCompleted handler must be attached before
        /// the download starts.
        /// </summary>
        private void riseDownloadFileCompletedEvent(Exception error, bool canceled)
        {
            AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(error, canceled, this);
            this.downloadFileCompleted(this, e);
        }

        /// <summary>
        /// The timedOut argument is false when the response finished before the head timeout; only
        /// a real timeout marks the instance and aborts the request.
        /// </summary>
        private static void requestTimeoutCallback(object state, bool timedOut)
        {
            WebAccess webAccess = state as WebAccess;
            if (timedOut)
            {
                webAccess.timedOut = true;
                webAccess.webRequest.Abort();
            }
        }

        /// <summary>
        /// The GUID file goes under the common application-data base path and the base-URI override
        /// under the local one. Proxy credentials start as the current user's default credentials.
        /// </summary>
        static WebAccess()
        {
            WebAccess.userAgentGuidFile = Path.Combine(UpdateManagerEnvironment.GetBasePath(BasePath.UpdateManagerCommonApplicationData), "GUID");
            WebAccess.proxyCredentials = CredentialCache.DefaultCredentials;
            WebAccess.alternativeBaseUriFile = Path.Combine(UpdateManagerEnvironment.GetBasePath(BasePath.UpdateManagerLocalApplicationData), BASE_URI_FILE_NAME);
        }
    }
}
