/*
 * Sends HTTP requests over raw TCP sockets and reads the replies into a Response object, using a
 * shared SmartThreadPool that is created on first use. Send runs the whole exchange as one queued
 * work item. It resolves the host through a static address cache, connects, writes the request
 * with WriteToStream, reads the reply, and then sets state and isDone for callers to poll.
 * Connect, then SendRequest or SendRequest_Blocking, then CloseConnection share one open TcpClient
 * and stream across calls, and must be called in that order. The static address and ETag caches
 * are shared by every instance, and each stage of a request is reported as a tab-separated line
 * through the LogMessage event.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Amib.Threading;
using EvdaFen;
using EvdaFen.Diagnostics;

namespace Http
{
	public class Request 
	{
		
		public string method = "GET";
		public string protocol = "HTTP/1.1";

		// how many times Request will retry the same URL if it gets a 302 redirect back
		public int maximumRetryCount = 2;

		/// <summary>
		/// Milliseconds applied to TcpClient.SendTimeout unless UseDefaults is true.
		/// </summary>
		public int sendTimeout = 10000;
		/// <summary>
		/// Copied to each new Response as its BufferSize: 32 * 1024 = 32768 bytes.
		/// </summary>
		public int BufferSize = 32 * 1024;
		/// <summary>
		/// Body written after the headers; when it is non-empty and no Content-Length header is
		/// set, WriteToStream adds one from its length.
		/// </summary>
		public byte[] postData;

		public Uri uri;
		public Response response;
		public RequestState state;

		private WorkItemPriority _ThreadingPriority;
		public WorkItemPriority ThreadingPriority { get { return _ThreadingPriority; } set { _ThreadingPriority = value; } }
		/// <summary>
		/// One pool shared by every request, built by the property below the first time it is read.
		/// </summary>
		private static Amib.Threading.SmartThreadPool _smartThreadPool = null;
		public static SmartThreadPool SmartThreadPool { 
			get {
				if (_smartThreadPool == null)
                {
					// Idle threads end after 10000 ms, and the pool keeps 1 to 8 workers at lowest
					// thread priority, so at most eight work items run at once and the rest wait
					// in the queue.
					STPStartInfo DefaultSTPStartInfo = new STPStartInfo();
					DefaultSTPStartInfo.IdleTimeout = 10000;
					DefaultSTPStartInfo.MaxWorkerThreads = 8;
					DefaultSTPStartInfo.MinWorkerThreads = 1;
					DefaultSTPStartInfo.ThreadPriority = System.Threading.ThreadPriority.Lowest;
					_smartThreadPool = new SmartThreadPool(DefaultSTPStartInfo);
					// Chains UnityEngine.Debug.LogException onto any existing handler, so
					// exceptions escaping a work item reach the Unity console.
					_smartThreadPool.ExceptionDelegate = (SmartThreadPool.ExceptionHandlerDelegate)Delegate.Combine(_smartThreadPool.ExceptionDelegate, new SmartThreadPool.ExceptionHandlerDelegate(UnityEngine.Debug.LogException) );
				}
				return _smartThreadPool;
			}
		}

		/// <summary>
		/// Queues the action on the shared pool at the given priority; the returned IWorkItemResult
		/// can be used to wait on the item or cancel it.
		/// </summary>
		protected static IWorkItemResult QueueWorkItem( string threadName, Action threadFunction, WorkItemPriority priority = WorkItemPriority.Lowest )
		{
			return SmartThreadPool.QueueWorkItem(threadFunction, priority);	
		}

		protected static IWorkItemResult STPQueueWorkItem(string threadName, Action threadFunction, WorkItemPriority priority = WorkItemPriority.Lowest )
		{
			return SmartThreadPool.QueueWorkItem(threadFunction, priority);	
		}
		
		
		/// <summary>
		/// Maps a host name to the addresses last found for it; being static, it is shared by all
		/// requests until FlushCachedIp removes the entry.
		/// </summary>
		private static Dictionary<string, List<string>> cachedIps = new Dictionary<string, List<string>>();
		private static Random random = new Random();
		public static string ResolveIp(string HostName)
		{
			
			List<string> listOfIps = null;
			lock (cachedIps)
			{


			// A missing, null or empty entry triggers a fresh DNS lookup.
			if(!cachedIps.TryGetValue(HostName, out listOfIps) || listOfIps == null || listOfIps.Count == 0)
			{
				listOfIps = new List<string>();
				IPAddress[] hostIPs = System.Net.Dns.GetHostAddresses(HostName);
				foreach(IPAddress ip in hostIPs)
				{
					if(ip == null) continue;
					listOfIps.Add( ip.ToString() );

				}
				// Only a non-empty result is cached, so a host that yielded no addresses is looked
				// up again on the next call.
				if(listOfIps.Count > 0) cachedIps[HostName] = listOfIps;
			}
			
			if(listOfIps != null && listOfIps.Count > 0)
			{
				// With several addresses, each call picks one at random; for example, with three
				// cached addresses a call returns index 0, 1 or 2.
				if(listOfIps.Count == 1) return listOfIps[0];
				return listOfIps[ random.Next(listOfIps.Count) ];
			}
			
			// With no addresses, the host name itself is returned and later passed to
			// TcpClient.Connect unchanged.
			return HostName;
			}
		}		
		
		/// <summary>
		/// A null or empty name clears the whole cache; otherwise only that host is removed. Send
		/// calls this with the failing host after an exception, so the next request resolves it
		/// again.
		/// </summary>
		public static void FlushCachedIp(string Hostname = null)
		{
			lock (cachedIps)
			{
			if(string.IsNullOrEmpty(Hostname))
			{
				cachedIps.Clear();
			} else
			{
				cachedIps.Remove(Hostname);
			}
			}
		}



		/// <summary>
		/// Fixed at 10000 ms and applied to TcpClient.ReceiveTimeout unless UseDefaults is true.
		/// </summary>
		public int receiveTimeout 
		{
			get 
			{
				return 10000;
			}
		}

		/// <summary>
		/// CR LF ends the request line, every header line and the blank line that closes the
		/// headers.
		/// </summary>
		public static byte[] EOL = new byte[] {13, 10};
		
		/// <summary>
		/// Connection held open between Connect and CloseConnection; Send does not use it and opens
		/// its own socket on every pass.
		/// </summary>
		private TcpClient connectionClient;
		private Stream	iostream;

		// HTTP
		private static Dictionary<string, string> etags = new Dictionary<string, string>();

		public byte[] bytes
		{
			get { return response != null ? response.bytes : null; }
		}

		public string text
		{
			get { return response != null ? response.text : string.Empty; }
		}

		/// <summary>
		/// Fraction of the body read so far, Downloaded over ContentLength; for example, 16384 of
		/// 32768 gives 0.5. With no response or a ContentLength of zero it returns 0 instead of
		/// dividing.
		/// </summary>
		public float progress {
			get { return response != null && response.ContentLength != 0 ? (float)response.Downloaded / (float)response.ContentLength : 0; }
		}

		public Dictionary<string, string> responseHeaders
		{
			get { return response != null ? response.GetHeaders() : null; }
		}

		/// <summary>
		/// The names are case-insensitive, so "host" and "Host" share one entry. Each name holds a
		/// list, so a header can be sent more than once.
		/// </summary>
		Dictionary<string, List<string>> headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Appends rather than replaces, so adding the same name twice writes two header lines. The
		/// name and value are trimmed first.
		/// </summary>
		public void AddHeader(string name, string value)
		{
			name = name.Trim();
			value = value.Trim();
			if (!headers.ContainsKey(name)) headers[name] = new List<string>();
			headers[name].Add(value);
		}

		public void RemoveHeader(string name)
		{
			name = name.Trim();
			if (headers.ContainsKey(name)) headers.Remove(name);
		}

		/// <summary>
		/// Returns only the first value, or an empty string when the name is absent; WriteToStream
		/// checks for that empty string to decide whether to add Content-Length.
		/// </summary>
		public string GetHeader(string name)
		{
			name = name.Trim();
			if (!headers.ContainsKey(name)) return string.Empty;
			return headers[name][0];
		}

		/// <summary>
		/// Creates an empty list for an unknown name so the caller can add to it; an empty list
		/// makes WriteToStream write no line for that name.
		/// </summary>
		public List<string> GetHeaders(string name)
		{
			name = name.Trim();
			if (!headers.ContainsKey(name)) headers[name] = new List<string>();
			return headers[name];
		}

		/// <summary>
		/// Replaces all existing values with this one, so Host, Accept-Encoding and If-None-Match
		/// are not duplicated when a request is sent again.
		/// </summary>
		public void SetHeader(string name, string value)
		{
			name = name.Trim();
			value = value.Trim();
			if (!headers.ContainsKey(name)) headers[name] = new List<string>();
			headers[name].Clear();
			headers[name].Add(value);
		}

		public bool isActive { get; private set; }

		/// <summary>
		/// Clears isActive, which ends the loops in Send, and passes the cancel on to the current
		/// Response; Send also calls this itself once a reply has been read.
		/// </summary>
		public void Cancel()
		{
			isActive = false;

			if(response != null) response.Cancel();

		}

		/// <summary>
		/// Set only as the final step of Send's work item, after state becomes Done, whether the
		/// request succeeded or failed.
		/// </summary>
		public bool isDone;

		/// <summary>
		/// When set, this stream is passed to Response.ReadFromStream together with the socket
		/// stream.
		/// </summary>
		public System.IO.Stream OutputStream;

		public bool acceptGzip;
		/// <summary>
		/// When true, Send sends the cached ETag as If-None-Match and stores the ETag of the reply.
		/// Entries are keyed by absolute URI and shared by all instances.
		/// </summary>
		public bool useCache;

		/// <summary>
		/// Times only the writing of the request; it is stopped before the reply is read.
		/// </summary>
		public Stopwatch SendStopwatch;
		/// <summary>
		/// Resolved only when empty, so setting it beforehand skips the DNS lookup.
		/// </summary>
		public string hostIP;

		public Exception exception;
		public string error;

		private int requestId;

		
		/// <summary>
		/// Static counter behind requestId, so ids start at 1 and rise across all instances; the id
		/// appears only in log lines.
		/// </summary>
		private static int counter = 0;
		
		public Request(string method)
		{
			requestId = ++counter;
			this.method = method;
		}

		public Request(string method, string uri)
		{
			requestId = ++counter;
			this.method = method;
			this.uri = new Uri(uri);
		}

		public Request(string method, string uri, bool useCache)
		{
			requestId = ++counter;
			this.method = method;
			this.uri = new Uri(uri);
			this.useCache = useCache;
		}

		public Request(string method, string uri, byte[] postData)
		{
			requestId = ++counter;
			this.method = method;
			this.uri = new Uri(uri);
			this.postData = postData;
		}
		
		// Callbacks
		public Action<Request> OnHeadersReceived;
		public Action<Request> OnProgress;
		public Action<Request> OnComplete;
		public Action<Request> OnError;

		/// <summary>
		/// When true, sockets keep their default timeout and linger settings.
		/// </summary>
		public bool	UseDefaults = false;

		/// <summary>
		/// Returns at once while the exchange runs on a pool thread. Poll isDone or state;
		/// OnHeadersReceived and OnProgress are raised on that worker thread, not on Unity's main
		/// thread.
		/// </summary>
		public void Send()
		{
			isDone = false;
			state = RequestState.Waiting;
			if (acceptGzip) SetHeader("Accept-Encoding", "gzip");
			QueueWorkItem("DownloadThread",
			                   delegate ()
			                   {
				
				// Marks the worker as a background thread so it does not keep the process alive.
				Thread.CurrentThread.IsBackground = true;
				

				
				// Create Connection
				try {
					int redirectCount = 0;
					this.isActive = true;
					// Repeats while the pre-incremented count stays below maximumRetryCount and
					// the request is still active.
					while (++redirectCount < this.maximumRetryCount && this.isActive) 
					{
						if (useCache)
						{
							string etag = string.Empty;
							lock (etags)
							if (etags.TryGetValue(uri.AbsoluteUri, out etag))
							{
								SetHeader("If-None-Match", etag);
							}
						}
						// Set on every pass so that a pass following a new uri sends that uri's
						// host name.
						SetHeader("Host", uri.Host);
						
						// Each pass opens a new connection, which is disposed at the end of the
						// pass.
						using (TcpClient tcpClient = new TcpClient())
						{
							
							if (!this.UseDefaults)
							{
								tcpClient.SendTimeout = this.sendTimeout;
								tcpClient.ReceiveTimeout = this.receiveTimeout;
								// Linger enabled with a zero timeout makes Close reset the
								// connection at once instead of waiting for unsent data.
								tcpClient.LingerState = new LingerOption(true, 0);
							}
							if(string.IsNullOrEmpty(hostIP)) 
							{
								hostIP = ResolveIp(uri.Host);
							}
							InternalLogMessage("START");
							// Connects by address rather than by name; the Host header still
							// carries the name.
							tcpClient.Connect(hostIP, uri.Port);
							InternalLogMessage("QUEUED");
							
							int encodedLength = 0;
							
							using (var networkStream = tcpClient.GetStream())
                            {
								Stream inputStream = networkStream;

								InternalLogMessage("DOWNLOADING");
								
								do 
								{
									// Send request headers
									
									// Start internet stopwatch;
									SendStopwatch = System.Diagnostics.Stopwatch.StartNew();
									WriteToStream(inputStream);
									SendStopwatch.Stop();
									// A fresh Response for each write. Its header and progress
									// events are forwarded to this request's callbacks, with the
									// Request as the argument.
									this.response = new Response();
									this.response.BufferSize = this.BufferSize;
									this.response.OnHeadersReceived += rsp => 
									{
										if(OnHeadersReceived != null) OnHeadersReceived(this);
									};
									
									this.response.OnProgress += rsp => 
									{
										if(OnProgress != null) OnProgress(this);
									};
										
                                        state = RequestState.Reading;

                                        //Readstatus will throw an exception if the reading fails ,if we don't handle the exception then the following lines will not run
                                        //resulting in us freezing on startup
                                        this.response.OnReadFailure = delegate(Exception ex) {
                                            EvdaFenCrashReporter.StaticLogBreadCrumbs("HTTPRequest:" + uri.Host + ":" + uri.Port + ":" + uri.AbsolutePath);
                                            EvdaFenDebugTrace.TaggedWarning(GetType().Name, "ReadStatusFromStream(inputStream): Exception: {0}", ex);
                                        };

                                        if (OutputStream == null)
                                        {
                                            this.response.ReadFromStream(inputStream);
                                        }
                                        else
                                        {
                                            this.response.ReadFromStream(inputStream, OutputStream);
                                        }

									// Bytes read are summed across passes; the total is compared
									// with the response's TotalLength to decide whether to send
									// and read again.
									encodedLength += response.Downloaded;
									
									// Raised once more after each read, in addition to the
									// progress events from the Response.
									if(OnProgress != null) OnProgress(this);

									// if user aborts
									if (SmartThreadPool.IsWorkItemCanceled )
									{
										// IsWorkItemCanceled refers to the work item running on
										// this thread, so a cancel through the IWorkItemResult
										// stops the read loop here.
										UnityEngine.Debug.Log("HTTP told to cancel");
										break;
									}
									
								} while (encodedLength < response.TotalLength && this.isActive);
								response.Cancel();
							}
							tcpClient.Close();
							
							
							
							// Log
							this.InternalLogMessage("END", response.status.ToString(), encodedLength);
							
							// On 301, 302 or 307, the Location header becomes the new uri; any
							// other status cancels and ends the loop.
							switch (response.status) 
							{
							case 301: // Redirect
							case 302:
							case 307:
								uri = new Uri(uri, response.GetHeader("Location"));
								continue;
							
							default:
								Cancel();
								break;
							}
						}
						if (SmartThreadPool.IsWorkItemCanceled)
						{
							UnityEngine.Debug.Log("HTTP told to cancel");
							break;							
						}
						
					}
					
					// The ETag from the last reply is stored under the final uri, so a later
					// cached request to it sends If-None-Match.
					if (useCache)
					{
						string eTag = response.GetHeader("etag");
						if (eTag.Length > 0) lock (etags) etags[uri.AbsoluteUri] = eTag;
					}
				} catch (Exception e) { 
					// DNS, connect and read failures all land here. The response is dropped, so
					// bytes and text then return null and empty.
					this.exception = e;
					this.error = e.ToString();
					// Line breaks in the trace become a literal backslash-n, so the entry stays on
					// one tab-separated log line.
					this.InternalLogMessage("ERROR", Regex.Replace(e.ToString(), @"\r\n?|\n", @"\n"));
					this.response = null;
					FlushCachedIp(uri.Host);
				}
				// Runs after success and failure alike, so state always reaches Done and isDone
				// becomes true.
				Cancel();
				this.state = RequestState.Done;
				this.isDone = true;
			}, ThreadingPriority );
		}
		
		
		/// <summary>
		/// Writes raw bytes: the request line, one "name:value" line per header value, a blank
		/// line, then the body.
		/// </summary>
		private void WriteToStream(Stream outputStream, bool debug = false)
		{
			BinaryWriter outputStreamWriter = new BinaryWriter(outputStream);
			string startLine = string.Format("{0} {1} {2}", method.ToUpper(), uri.PathAndQuery, protocol);
			if(debug) UnityEngine.Debug.Log("Request:" + startLine);
			outputStreamWriter.Write(System.Text.Encoding.ASCII.GetBytes(startLine));
			outputStreamWriter.Write(EOL);
			
			foreach(var name in headers.Keys)
			{
				foreach(var value in headers[name])
				{
					outputStreamWriter.Write(System.Text.Encoding.ASCII.GetBytes(name));
					// BinaryWriter encodes a char, so ':' takes one byte; no space is written
					// after it.
					outputStreamWriter.Write(':');
					outputStreamWriter.Write(System.Text.Encoding.ASCII.GetBytes(value));
					outputStreamWriter.Write(EOL);
				}
			}
			
			if (postData != null && postData.Length > 0)
			{
				// Adds a lowercase content-length line only when none was set. For example, a
				// 5-byte body gives "content-length: 5", then the blank line, then the 5 bytes.
				if (GetHeader("Content-Length") == string.Empty) 
				{
					outputStreamWriter.Write(System.Text.Encoding.ASCII.GetBytes(string.Format("content-length: {0}", postData.Length.ToString())));
					outputStreamWriter.Write(EOL);
					outputStreamWriter.Write(EOL);
				}
				else
				{
					// end of headers
					outputStreamWriter.Write(EOL);
				}
				outputStreamWriter.Write(postData);
			} 
			else 
			{
				// end of headers
				outputStreamWriter.Write(EOL);
			}
			
		}

		/// <summary>
		/// Fills the log fields from this request; uri must already be set.
		/// </summary>
		private void InternalLogMessage(string logType = "UNKNOWN", string status = "", int receiveLength = 0)
		{
			InternalLogMessage(uri.Host + "/" + hostIP, uri.Port, method, "HR", requestId, uri.PathAndQuery, postData != null ? postData.Length : 0, logType, status, receiveLength);
		}	

        /// <summary>
        /// Starts with an empty handler, so the event is not null until every subscriber, that one
        /// included, has been removed.
        /// </summary>
        public static event Action<string> LogMessage = delegate(string message)
        {
        };

		/// <summary>
		/// Fields are joined by tabs in a fixed order: host/ip, port, method, handler tag, id,
		/// path, bytes sent, stage, status and bytes received.
		/// </summary>
		static private void InternalLogMessage(string host, int port, string method, string handler, int requestId, string pathAndQuery = "", int sendLength = 0, string logType = "UNKNOWN", string status = "", int receiveLength = 0)
		{

            if (LogMessage != null)
            { 
			    string[] parts = new string[] {
				    host, port.ToString(), method, handler, requestId.ToString(), pathAndQuery, sendLength.ToString(), logType, status, receiveLength.ToString()
			    };
			    LogMessage(string.Join("\t", parts));
            }
		}

		#region simplified functions

		/// <summary>
		/// Opens connectionClient and iostream on a pool thread. Wait on the returned result before
		/// calling SendRequest or SendRequest_Blocking, which write to iostream.
		/// </summary>
		public IWorkItemResult Connect()
		{
			IWorkItemResult returnResult = STPQueueWorkItem("Connection", delegate()
			                                                {
				
				connectionClient = new TcpClient();
				
				if (!UseDefaults)
				{
					connectionClient.SendTimeout = sendTimeout;
					connectionClient.ReceiveTimeout = receiveTimeout;
					connectionClient.LingerState = new LingerOption(true, 0);
				}
				if(string.IsNullOrEmpty(hostIP)) 
				{
					hostIP = ResolveIp(uri.Host);
				}
				
				connectionClient.Connect(hostIP, uri.Port);
				iostream = connectionClient.GetStream();
			}, 
			                                                WorkItemPriority.Lowest );
			return returnResult;
		}

		/// <summary>
		/// Closes and nulls both the stream and the client, so Connect can be called again.
		/// </summary>
		public void CloseConnection()
		{
			if(connectionClient != null)
			{
				if (iostream != null)
				{
					iostream.Close();
					iostream.Dispose();
					iostream = null;
				}
				
				connectionClient.Close();
				connectionClient = null;
			}

		}

		public void SetUri(string uri)
		{
			this.uri = new Uri(uri);
		}
		
		/// <summary>
		/// Sends one request on the open connection and reads the reply on the caller's thread,
		/// blocking until done, then raises OnProgress and OnComplete.
		/// </summary>
		public void SendRequest_Blocking(bool debug = false)
		{
			
			if (acceptGzip) SetHeader("Accept-Encoding", "gzip");
			SetHeader("Host", uri.Host);
			// Asks the server to keep the connection open, so several requests can share it before
			// CloseConnection.
			SetHeader("Keep-Alive", "timeout=5, max=20");
			
			int encodedLength = 0;
			
		
			// Send request headers
			
			WriteToStream(iostream, debug);
			this.response = new Response();
			this.response.BufferSize = this.BufferSize;
			this.response.OnHeadersReceived += rsp => 
			{
				Dictionary<string, string> headers = rsp.GetHeaders();
				foreach(KeyValuePair<string, string> kvp in headers)
				{
					
				}
				if(OnHeadersReceived != null) OnHeadersReceived(this);
			};
			
			this.response.OnProgress += rsp => 
			{
				if(OnProgress != null) OnProgress(this);
			};
			
            //Readstatus will throw an exception if the reading fails ,if we don't handle the exception then the following lines will not run
            //resulting in us freezing on startup
            this.response.OnReadFailure = delegate(Exception ex) {
                EvdaFenCrashReporter.StaticLogBreadCrumbs("HTTPRequest:" + uri.Host + ":" + uri.Port + ":" + uri.AbsolutePath);
                EvdaFenDebugTrace.TaggedWarning(GetType().Name, "ReadStatusFromStream(inputStream): Exception: {0}", ex);
            };

            if (OutputStream == null)
            {
                this.response.ReadFromStream(iostream);
            }
            else
            {
                this.response.ReadFromStream(iostream, OutputStream);
            }
			
			encodedLength += response.Downloaded;

			
			// Huge assumption - that we didn't exceed content length
			response.TotalLength = encodedLength;
			
			if(OnProgress != null)
			{
				OnProgress(this);
			}
					
			// OnComplete is raised only here and in SendRequest; Send never raises it.
			if(OnComplete != null)
			{
				OnComplete(this);
			}
		}
		
		
		/// <summary>
		/// Same exchange as SendRequest_Blocking but run on the pool; the headers are set on the
		/// caller's thread before the item is queued.
		/// </summary>
		public IWorkItemResult SendRequest(bool debug = false)
		{
			
			if (acceptGzip) SetHeader("Accept-Encoding", "gzip");
			SetHeader("Host", uri.Host);
			SetHeader("Keep-Alive", "timeout=5, max=20");
	
			IWorkItemResult result = STPQueueWorkItem("Read", delegate()
			                                          {
				int encodedLength = 0;
				
				// Send request headers
				
				WriteToStream(iostream, debug);
				this.response = new Response();
				this.response.BufferSize = this.BufferSize;
				this.response.OnHeadersReceived += rsp => 
				{
					Dictionary<string, string> headers = rsp.GetHeaders();
					foreach(KeyValuePair<string, string> kvp in headers)
					{
						
					}
					if(OnHeadersReceived != null) OnHeadersReceived(this);
				};
				
				this.response.OnProgress += rsp => 
				{
					// Throws from inside the Response's progress event when this work item has
					// been cancelled, to stop the read early.
					if(SmartThreadPool.IsWorkItemCanceled) 
					{
						UnityEngine.Debug.Log("Work is cancelled");
						throw new Exception("Cancelled download");
					}
					if(OnProgress != null) OnProgress(this);
				};
				
                //Readstatus will throw an exception if the reading fails ,if we don't handle the exception then the following lines will not run
                //resulting in us freezing on startup
                this.response.OnReadFailure = delegate(Exception ex) {
                    EvdaFenCrashReporter.StaticLogBreadCrumbs("HTTPRequest:" + uri.Host + ":" + uri.Port + ":" + uri.AbsolutePath);
                    EvdaFenDebugTrace.TaggedWarning(GetType().Name, "ReadStatusFromStream(inputStream): Exception: {0}", ex);
                };

                if (OutputStream == null)
                {
                    this.response.ReadFromStream(iostream);
                }
                else
                {
                    this.response.ReadFromStream(iostream, OutputStream);
                }
				
				encodedLength += response.Downloaded;
				
				// Huge assumption - that we didn't exceed content length
				response.TotalLength = encodedLength;
				
				if(OnProgress != null)
				{
					OnProgress(this);
				}
				
				if(OnComplete != null)
				{
					OnComplete(this);
				}
			}
			                                          , WorkItemPriority.Lowest );
			return result;
			
		}
		#endregion
	}
}
