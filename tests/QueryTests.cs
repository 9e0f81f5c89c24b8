/*
 * Runs Query end to end against LocalServer pages. Each test wraps query XML in a root, encrypts
 * it with Cryptor, loads it from a stream or a file, and runs query "q". It then checks Values,
 * TableData, the server's request log and the parse events gathered in m_oEvents, which starts
 * empty because xUnit makes a new instance for each test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using HTTPQuery;
using Xunit;

namespace Tests
{
	public class QueryTests
	{
		private List<ParseEventArgs> m_oEvents = new List<ParseEventArgs>();

		//a query file as the caller hands it to Query: encrypted
		private string Encrypt(string sQueries, string sRoot)
		{
			return new Cryptor().EncryptMessage(sRoot + sQueries + "</HttpQuery>", "");
		}

		private Query Load(string sQueries, string sRoot = "<HttpQuery registered='true'>")
		{
			// The handler is attached after the constructor, so only events raised from then on,
			// such as those during Execute, are collected.
			Query oQuery = new Query(new MemoryStream(Encoding.UTF8.GetBytes(Encrypt(sQueries, sRoot))));
			oQuery.OnParseEvent += delegate(object sender, ParseEventArgs e) { m_oEvents.Add(e); };
			return oQuery;
		}

		private Query Run(string sQueries)
		{
			Query oQuery = Load(sQueries);
			oQuery.Execute("q");
			return oQuery;
		}

		[Fact]
		public void GetReadsAValueFromTheFetchedPage()
		{
			using (LocalServer oServer = new LocalServer().Page("/a/p1.html",
				"<html xmlns=\"http://www.w3.org/1999/xhtml\" lang=\"en\"><head><title>Shop &amp; Co</title></head><body><p class=\"x\">hello</p></body></html>"))
			{
				Query oQuery = Run("<Query id='q'><Page id='p1' target='" + oServer.Root + "/a/p1.html'><Get name='v' node='//p'/>"
					+ "<Get name='title' node='//title'/></Page></Query>");

				Assert.Equal("hello", oQuery.Values["v"]);
				// The entity &amp; in the title comes back decoded, and the XHTML namespace on the
				// page doesn't stop //p and //title from matching.
				Assert.Equal("Shop & Co", oQuery.Values["title"]);
				Assert.Contains(m_oEvents, e => e.Type == ParseEventType.Query && e.Message == "Query Complete");
			}
		}

		[Fact]
		public void JumpAndSubmitByGetAndPostFollowRelativeLinksWithTheCookieAndParseEachAnswer()
		{
			using (LocalServer oServer = new LocalServer())
			{
				//an absolute link keeps its case; a relative link on a page that a Submit reached goes on from that page's folder; a cookie keeps its '='
				oServer.Page("/a/p1.html", "<a href='next.html'>next</a>"
					+ "<form action='find.html' method='get'></form><form action='post.html' method='post'><input name='x'></form>")
					.Page("/a/next.html", "<p>there</p><a href='" + oServer.Root + "/a/Up.html'>up</a>")
					.Page("/a/find.html", "<p>{query}</p><a href='more.html'>more</a>").Page("/a/post.html", "<p>done</p><form action='none.html' method='post'></form>")
					.Page("/a/Up.html", "<p>up</p>").Page("/a/more.html", "<p>more</p>");
				// Trace: p1's link next.html resolves to /a/next.html (p2, j="there"), and that
				// page's absolute link reaches /a/Up.html (p5). The GET form sends a=1&b=2& as its
				// query string, which find.html echoes into g, and that page's relative link
				// more.html resolves in /a/ (p6).
				Query oQuery = Run("<Query id='q'><Page id='p1' target='" + oServer.Root + "/a/p1.html'><Jump node='//a/@href' page='p2'/>"
					+ "<Find node='//form[@method=\"get\"]'><Set name='a' value='1'/><Set name='b' value='2'/><Submit page='p3'/></Find>"
					+ "<Find node='//form[@method=\"post\"]'><Set name='x' value='1'/><Submit page='p4'/></Find></Page>"
					+ "<Page id='p2'><Get name='j' node='//p'/><Jump node='//a/@href' page='p5'/></Page>"
					+ "<Page id='p3'><Get name='g' node='//p'/><Jump node='//a/@href' page='p6'/></Page>"
					+ "<Page id='p4'><Get name='r' node='//p'/><Find node='//form'><Submit/></Find></Page>"
					+ "<Page id='p5'><Get name='u' node='//p'/></Page><Page id='p6'><Get name='m' node='//p'/></Page></Query>");

				Assert.Equal("there", oQuery.Values["j"]);
				Assert.Equal("up", oQuery.Values["u"]);
				Assert.Contains("GET /a/find.html?a=1&b=2&  cookie:sid=czE=;", oServer.Requests);
				Assert.Equal("?a=1&b=2&", oQuery.Values["g"]);
				Assert.Equal("more", oQuery.Values["m"]);
				// The POST body also holds a and b, set under the earlier Find, so Sets made on a
				// page carry into the page's later submits. Each pair ends in '&', and the cookie
				// the server set comes back with a trailing ';'.
				Assert.Contains("POST /a/post.html a=1&b=2&x=1& cookie:sid=czE=;", oServer.Requests);
				Assert.Equal("done", oQuery.Values["r"]);
				//a POST form that no Set fills sends nothing and breaks nothing
				Assert.DoesNotContain(oServer.Requests, s => s.StartsWith("POST /a/none.html"));
				Assert.DoesNotContain(m_oEvents, e => e.Type == ParseEventType.Error);
			}
		}

		[Fact]
		public void FindRunsItsChildrenOnEveryMatch()
		{
			using (LocalServer oServer = new LocalServer().Page("/p1.html", "<div><span>a</span></div><div><span>b</span></div>"))
			{
				Query oQuery = Run("<Query id='q'><Page id='p1' target='" + oServer.Root + "/p1.html'>"
					+ "<Find node='//div'><Get name='s' node='span'/></Find></Page></Query>");

				// The relative node 'span' is evaluated inside each matched div, and GetValues
				// returns both values in page order.
				Assert.Equal(new string[] { "a", "b" }, oQuery.Values.GetValues("s"));
			}
		}

		[Fact]
		public void GetTableFillsAColumnPerCol()
		{
			using (LocalServer oServer = new LocalServer().Page("/p1.html",
				"<table><tr><td>1</td><td> one </td></tr><tr><td>2</td><td>two</td></tr></table><div><b>x</b></div><div><b>y</b></div>"))
			{
				// Col nodes are relative to each row and their values are trimmed, so " one "
				// becomes "one"; every cell holds a string.
				Query oQuery = Run("<Query id='q'><Page id='p1' target='" + oServer.Root + "/p1.html'>"
					+ "<GetTable name='t' rows='//table/tr'><Col name='n' node='td[1]'/><Col name='w' node='td[2]'/></GetTable>"
					+ "<Find node='//div'><GetTable name='d' rows='b'><Col name='c' node='.'/></GetTable></Find></Page></Query>");

				DataTable oTable = oQuery.TableData.Tables["t"];
				Assert.Equal(2, oTable.Rows.Count);
				Assert.Equal("one", oTable.Rows[0]["w"]);
				Assert.Equal("2", oTable.Rows[1]["n"]);
				//a GetTable in a Find fills one table from every match
				Assert.Equal(new object[] { "x", "y" }, oQuery.TableData.Tables["d"].Rows.Cast<DataRow>().Select(r => r["c"]).ToArray());
			}
		}

		[Fact]
		public void AParamDefaultIsPutIntoASetValue()
		{
			using (LocalServer oServer = new LocalServer().Page("/p1.html", "<form action='post.html' method='post'></form>"))
			{
				// {who} takes the Param's default, and &amp; is a plain '&' once the XML is read.
				// The POST body is form-encoded, so spaces become '+' and '&' becomes %26, giving
				// "x=hi+bob+%26+co&".
				Run("<Query id='q'><Params><Param id='who' default='bob'/></Params><Page id='p1' target='" + oServer.Root + "/p1.html'>"
					+ "<Find node='//form'><Set name='x' value='hi {who} &amp; co'/><Submit/></Find></Page></Query>");

				Assert.Contains("POST /post.html x=hi+bob+%26+co& cookie:sid=czE=;", oServer.Requests);
			}
		}

		[Fact]
		public void XHTMLPathGetsOneFilePerPage()
		{
			// A fresh folder for each run, so the file list holds only this run's pages.
			string sDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(sDir);
			using (LocalServer oServer = new LocalServer().Page("/p1.html", "<p>1").Page("/p2.html", "<p>2"))
			{
				Query oQuery = Load("<Query id='q'><Page id='p1' target='" + oServer.Root + "/p1.html'/>"
					+ "<Page id='p2' target='" + oServer.Root + "/p2.html'/></Query>");
				oQuery.XHTMLPath = sDir;
				oQuery.Execute("q");

				// Each page's converted XHTML is saved under its page id plus ".htm", and the
				// unclosed <p>2 comes back closed.
				Assert.Equal(new string[] { "p1.htm", "p2.htm" }, Array.ConvertAll(Directory.GetFiles(sDir), Path.GetFileName));
				Assert.Contains("<p>2</p>", File.ReadAllText(Path.Combine(sDir, "p2.htm")));
			}
		}

		[Fact]
		public void QueryRunsAnEncryptedFile()
		{
			string sFile = Path.GetTempFileName();
			using (LocalServer oServer = new LocalServer().Page("/p1.html", "<p>filed</p>"))
			{
				File.WriteAllText(sFile, Encrypt("<Query id='q'><Page id='p1' target='" + oServer.Root + "/p1.html'>"
					+ "<Get name='v' node='//p'/></Page></Query>", "<HttpQuery registered='true'>"));
				// The path constructor reads the same encrypted text that Load passes in as a
				// stream.
				Query oQuery = new Query(sFile);
				oQuery.Execute("q");

				Assert.Equal("filed", oQuery.Values["v"]);
			}
		}

		[Fact]
		public void AnUnregisteredFileIsRefusedOutsideQueryMaker()
		{
			Query oQuery = Load("<Query id='q'><Page id='p1' target='http://localhost/'/></Query>", "<HttpQuery registered='false'>");

			// A root with registered='false' is refused when Execute is called, before any parse
			// event is raised.
			HQException oError = Assert.Throws<HQException>(() => oQuery.Execute("q"));
			Assert.Contains("unregestered", oError.Message);
			Assert.Empty(m_oEvents);
		}

		[Fact]
		public void AnUnknownQueryIdIsRefused()
		{
			HQException oError = Assert.Throws<HQException>(() => Load("<Query id='q'/>").Execute("other"));
			// Execute throws when no Query has the given id; Load itself accepts the file.
			Assert.Equal("Query node 'other' not found.", oError.Message);
		}

		[Fact]
		public void AParamWithNoValueIsRefused()
		{
			// A Param with neither a default nor a value stops the run before any parse event is
			// raised.
			HQException oError = Assert.Throws<HQException>(() => Run("<Query id='q'><Params><Param id='who'/></Params><Page id='p1' target='http://localhost/'/></Query>"));
			Assert.Equal("Query Parameter 'who' does not have a value.", oError.Message);
			Assert.Empty(m_oEvents);
		}

		[Fact]
		public void AGetWithoutANameIsLoggedAndTheRunGoesOn()
		{
			using (LocalServer oServer = new LocalServer().Page("/p1.html", "<p>1</p>").Page("/p2.html", "<p>2</p>"))
			{
				Query oQuery = Run("<Query id='q'><Page id='p1' target='" + oServer.Root + "/p1.html'><Get node='//p'/></Page>"
					+ "<Page id='p2' target='" + oServer.Root + "/p2.html'><Get name='v' node='//p'/></Page></Query>");

				// A Get without a name is reported as an Error event and skipped; page p2 is still
				// fetched and read.
				Assert.Contains(m_oEvents, e => e.Type == ParseEventType.Error && e.Message == "Get tags must have a 'name' attribute.");
				Assert.Equal("2", oQuery.Values["v"]);
			}
		}
	}
}
