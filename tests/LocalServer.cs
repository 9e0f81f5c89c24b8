/*
 * Test web server: a background thread answers each request on a loopback port with the page
 * registered for its path, or with an empty 404, and always sets an sid cookie. In a page, {query}
 * becomes Url.Query, which keeps its leading '?'. Each request is logged as "METHOD rawurl body
 * cookie:header"; for example, in "GET /a/find.html?a=1&b=2&  cookie:sid=czE=;" the empty GET body
 * leaves two spaces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests
{
	//serves the tests' pages on 127.0.0.1 and records what it is sent
	public class LocalServer : IDisposable
	{
		private HttpListener m_oListener = new HttpListener();
		private Dictionary<string, string> m_oPages = new Dictionary<string, string>();
		public List<string> Requests = new List<string>();
		public string Root;

		public LocalServer()
		{
			// Binding to port 0 lets the system pick a free port, which is read, released and then
			// given to the HttpListener prefix.
			TcpListener oPort = new TcpListener(IPAddress.Loopback, 0);
			oPort.Start();
			Root = "http://127.0.0.1:" + ((IPEndPoint)oPort.LocalEndpoint).Port;
			oPort.Stop();
			m_oListener.Prefixes.Add(Root + "/");
			m_oListener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		//a page's body; {query} stands for the query string it was asked with
		public LocalServer Page(string sPath, string sBody)
		{
			m_oPages[sPath] = sBody;
			return this;
		}

		private void Serve()
		{
			while (m_oListener.IsListening)
			{
				HttpListenerContext oContext;
				try
				{
					oContext = m_oListener.GetContext();
				}
				catch (Exception)
				{
					// GetContext throws once Dispose closes the listener, and returning here ends
					// the thread.
					return;
				}
				HttpListenerRequest oRequest = oContext.Request;
				string sBody = new StreamReader(oRequest.InputStream).ReadToEnd();
				lock (Requests)
				{
					Requests.Add(oRequest.HttpMethod + " " + oRequest.RawUrl + " " + sBody + " cookie:" + oRequest.Headers["Cookie"]);
				}
				string sPage;
				if (!m_oPages.TryGetValue(oRequest.Url.AbsolutePath, out sPage))
				{
					sPage = "";
					oContext.Response.StatusCode = 404;
				}
				byte[] oBytes = Encoding.UTF8.GetBytes(sPage.Replace("{query}", oRequest.Url.Query));
				oContext.Response.Headers.Add("Set-Cookie", "sid=czE=; path=/");
				oContext.Response.ContentLength64 = oBytes.Length;
				oContext.Response.OutputStream.Write(oBytes, 0, oBytes.Length);
				oContext.Response.Close();
			}
		}

		public void Dispose()
		{
			m_oListener.Close();
		}
	}
}
