/*
 * Runs scripted web queries: a constructor decrypts and loads an XML script, and Execute(id) picks
 * one Query element from it, checks its Params, then fetches each Page that has a target. Each
 * page's HTML is cleaned up, turned into XHTML by SGMLReaderHelper and loaded as XML. The page's
 * Set, Get, Submit, Jump, Find and GetTable children then run against that document, and Submit
 * and Jump pass their responses on to further Page elements. Cookies, values read by Get, form
 * data and base paths are kept in per-instance collections that InitQuery resets, so Execute must
 * run before the result properties hold data. Progress and errors are reported through
 * OnParseEvent rather than thrown.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Xml;
using System.Diagnostics;
using System.Data;
using System.Collections.Specialized;

namespace HTTPQuery
{
	/// <summary>
	/// Query Executor
	/// </summary>
	public class Query
	{
		//our ParseEventHandler delegate
		public event ParseEventHandler OnParseEvent;

		/// <summary>
		/// Decrypted query script; both constructors fill it and InitQuery reads its root element.
		/// </summary>
		protected XmlDocument m_oDoc = null;

		/// <summary>
		/// Query element chosen by id in InitQuery; Submit and Jump look up their target Page
		/// elements under it.
		/// </summary>
		protected XmlNode m_oQueryNode = null;

		/// <summary>
		/// Param id to value, and below it param id to its name attribute, or to the id when there
		/// is no name attribute.
		/// </summary>
		protected NameValueCollection m_oParams = null;

		protected NameValueCollection m_oParamNames = null;

		/// <summary>
		/// Values read by Get, keyed by Get name; repeated Adds under one name read back
		/// comma-joined through the indexer.
		/// </summary>
		protected NameValueCollection m_oValues = null;

		/// <summary>
		/// XHTML and raw HTML text keyed by page id; a page parsed twice gets both texts
		/// comma-joined under its id.
		/// </summary>
		protected NameValueCollection m_oXHTML = null;

		protected NameValueCollection m_oHTML = null;

		/// <summary>
		/// Result tables, one per GetTable name, shared by every page of the query.
		/// </summary>
		protected DataSet m_dsDataSet = null;

		/// <summary>
		/// Cookies gathered from every response and sent on every later request, so a login page's
		/// session carries over.
		/// </summary>
		protected NameValueCollection m_oCookies = null;

		protected string m_sXHTMLPath = "";
		
		/// <summary>
		/// Page id to the directory URL the page came from, used to resolve relative Jump and
		/// Submit URLs.
		/// </summary>
		protected NameValueCollection m_oBasePaths = null;

		/// <summary>
		/// Form data per page id, built up by Set and sent by Submit; the GET block below holds the
		/// same text.
		/// </summary>
		protected NameValueCollection m_oPostBlocks = null;
		
		protected NameValueCollection m_oGetBlocks = null;

		public Query(string sQueryFile)
		{

			// The whole file is read and decrypted with Cryptor before it is parsed as XML.
			StreamReader sr = File.OpenText(sQueryFile);
			string sEncryptedContents = sr.ReadToEnd();
			sr.Close();
			
			Cryptor oCryptor = new Cryptor();

			sEncryptedContents = oCryptor.DecryptMessage(sEncryptedContents,"");

			m_oDoc = new XmlDocument();
			// With no resolver, LoadXml does not fetch external DTDs or entities.
			m_oDoc.XmlResolver = null;
			m_oDoc.LoadXml(sEncryptedContents);

		}

		public Query(Stream oQueryStream)
		{
			// Closing this reader also closes the caller's stream, so the stream cannot be reused
			// afterwards.
			StreamReader sr = new StreamReader(oQueryStream);
			string sEncryptedContents = sr.ReadToEnd();
			sr.Close();
			
			Cryptor oCryptor = new Cryptor();

			// The decrypted text is trimmed here before LoadXml, unlike in the file constructor.
			sEncryptedContents = oCryptor.DecryptMessage(sEncryptedContents,"").Trim();

			m_oDoc = new XmlDocument();
			m_oDoc.XmlResolver = null;
			m_oDoc.LoadXml(sEncryptedContents);

		}
		/// <summary>
		/// Recreates every collection and the DataSet, so each Execute starts with no cookies,
		/// values, form data or tables from an earlier run.
		/// </summary>
		protected void InitQuery(string sQueryId)
		{

			//check license
			string sReg = "false";
			if (m_oDoc.DocumentElement.Attributes["registered"] != null)
			{
				sReg = m_oDoc.DocumentElement.Attributes["registered"].Value;
			}

			// When the root has no registered="true" attribute, the query runs only if a devenv
			// process exists or the current process is named QueryMaker.
			if (sReg != "true")
			{

				Process[] oProcs = Process.GetProcessesByName("devenv");
				Process oCurrent = Process.GetCurrentProcess();

				if ((oProcs.Length == 0) && (oCurrent.ProcessName != "QueryMaker"))
				{
					throw (new HQException("HttpQuerry configuration files created with unregestered versions of QueryMaker can only used when running with Visual Studio."));
				}

			}
			
			try
			{

				// Picks the first Query child whose id attribute equals sQueryId.
				m_oQueryNode = m_oDoc.DocumentElement.SelectSingleNode("Query[@id='" + sQueryId + "']");

				if (m_oQueryNode == null)
				{
					throw(new HQException("Query node '" + sQueryId + "' not found."));
				}

				XmlNodeList oPNodes = m_oQueryNode.SelectNodes("Params/Param");
				// The param collections are sized to the Param count; the others start at 10 and
				// grow as needed.
				m_oParams = new NameValueCollection(oPNodes.Count);
				m_oParamNames = new NameValueCollection(oPNodes.Count);
				m_oValues = new NameValueCollection(10);
				m_oCookies = new NameValueCollection(10);
				m_oBasePaths = new NameValueCollection(10);
				m_oPostBlocks = new NameValueCollection(10);
				m_oXHTML = new NameValueCollection(10);
				m_oHTML = new NameValueCollection(10);
				m_oGetBlocks = new NameValueCollection(10);

				m_dsDataSet = new DataSet(sQueryId);
				m_dsDataSet.Namespace = "http://httpquery.example/httpquery/" + sQueryId;

				foreach (XmlNode oPNode in oPNodes)
				{
					if (oPNode.Attributes["id"] == null)
					{
						throw(new HQException("Param tags must have id attributes."));
					}

					// Value order: trimmed inner text first, then the default attribute, else
					// empty; for <Param id="q" default="x"/> the value is "x".
					string sPID = oPNode.Attributes["id"].Value;
					string sName = sPID;
					if  (oPNode.Attributes["name"] != null)
					{
						sName = oPNode.Attributes["name"].Value;
					}

					string sVal = "";
					if  (oPNode.InnerText.Trim() != "")
					{
						sVal = oPNode.InnerText.Trim();
					}

					if  ((sVal.Trim() == "") && (oPNode.Attributes["default"] != null))
					{

						sVal = oPNode.Attributes["default"].Value;
					}	
		
					// Param ids are expected to be unique, since a repeated id would join both
					// values as "a,b".
					m_oParams.Add(sPID, sVal);
					m_oParamNames.Add(sPID, sName);
				}

			}
			catch (System.Exception e)
			{
				throw e;
			}

		}

		/// <summary>
		/// Null until the first Execute, and replaced by each Execute, so it holds the values read
		/// from the script.
		/// </summary>
		public NameValueCollection Params
		{
			get{return m_oParams;}
		}

		public DataSet TableData
		{
			get{return m_dsDataSet;}
		}

		public string XHTMLPath
		{
			get{return m_sXHTMLPath;}
			set{m_sXHTMLPath = value;}
		}

		public NameValueCollection Values
		{
			get{return m_oValues;}
		}

		public NameValueCollection XHTML
		{
			get{return m_oXHTML;}
		}

		public NameValueCollection HTML
		{
			get{return m_oHTML;}
		}

		/// <summary>
		/// Every param must end up with a non-blank value; the first blank one stops the query with
		/// its id in the message.
		/// </summary>
		protected void CheckParams()
		{
			//check params 
			foreach (string sKey in m_oParams.Keys)
			{
				if (m_oParams[sKey].Trim() == "")
				{
					throw (new HQException("Query Parameter '" + sKey + "' does not have a value."));
				}
			}
		}

		/// <summary>
		/// InitQuery must come first, because CheckParams and the Page lookup use the collections
		/// and query node it sets.
		/// </summary>
		public void Execute(string sQueryId)
		{
			InitQuery(sQueryId);

			CheckParams();

			//Loop over pages in root
			XmlNodeList oPageNodes = m_oQueryNode.SelectNodes("Page");
			
			if (oPageNodes.Count == 0)
			{
				throw (new HQException("Queries must have atleast one Page tag with an target attribute set."));
			}

			ParseLog(ParseEventType.Query,"Query Started");
			foreach (XmlNode oPageNode in oPageNodes)
			{
				
				// Pages without a target are not fetched here; they are only reached when a Submit
				// or Jump names them.
				if (oPageNode.Attributes["target"] != null)
				{
					ParsePageNode(oPageNode);
				}
			}
			
			ParseLog(ParseEventType.Query,"Query Complete");

		}


		protected void ParsePageNode(XmlNode oPageNode)
		{
			ParsePageNode(oPageNode,"");
		}
		
		/// <summary>
		/// An empty sHTML means the page must be fetched from its target; Submit and Jump pass the
		/// HTML they already hold.
		/// </summary>
		protected void ParsePageNode(XmlNode oPageNode, string sHTML)
		{

			// The id check sits outside the try, so a Page without an id stops Execute with an
			// exception instead of being logged.
			if (oPageNode.Attributes["id"] == null)
			{
				throw(new HQException("Page tags must have id attributes."));
			}
			
			string sID = oPageNode.Attributes["id"].Value;
			
			
			string sTarget = "";

			if (oPageNode.Attributes["target"] != null)
			{
				sTarget = oPageNode.Attributes["target"].Value;
			}
		
			// A Submit or Jump that got no response body passes "" here, so that page is then
			// fetched from its own target instead.
			if (sHTML != "")
			{
				ParseHtml(sHTML,oPageNode,sID);
				return;
			}
		
			// Any failure in fetching or parsing, including HQExceptions from nested tags, is
			// reported as an Error event and the next page goes on.
			try 
			{
				//fetch content
				ParseLog(ParseEventType.Page,"Fetching Page: " + sID);
				WebRequest oRequest = WebRequest.Create(sTarget);
				oRequest.Method = "GET";
				//set the cookie headers
				SetCookies(oRequest);
				WebResponse oResponse = oRequest.GetResponse();
				Stream oResponseStream = oResponse.GetResponseStream();
				StreamReader sr = new StreamReader(oResponseStream);
				sHTML = sr.ReadToEnd();
				sr.Close();
				string sTargetDir = GetBasePath(sTarget);
				
				// Stored before parsing so that relative Jumps and Submits on this page can
				// resolve against it.
				m_oBasePaths[sID] = sTargetDir;

				CollectCookies(oResponse);
				ParseLog(ParseEventType.Page,"Page Fetched: " + sID);
				ParseHtml(sHTML,oPageNode,sID);

			}
			catch(Exception ex)
			{
				ParseLog(ParseEventType.Error,ex.Message);
			}


		}

		/// <summary>
		/// Breaks the Set-Cookie header on both ';' and ',' and keeps every name=value piece except
		/// path and expires; "sid=1; path=/, lang=en" gives sid=1 and lang=en.
		/// </summary>
		protected void CollectCookies(WebResponse oResponse)
		{

			//Set Cookies
			string sCookies = oResponse.Headers["Set-Cookie"];
			if (sCookies != null)
			{
				string[] sCookieArray = sCookies.Split(';', ',');

				foreach(string sCookie in sCookieArray)
				{
					// Splitting into at most two parts keeps any '=' inside the value.
					string[] sCookieBits = sCookie.Split(new char[] {'='}, 2);
					if (sCookieBits.Length == 2)
					{

						string sKey = sCookieBits[0].Trim();
						string sValue = sCookieBits[1].Trim();

						if ((sKey != "path") && (sKey != "expires"))
						{

							if (m_oCookies[sKey] == null)
							{
								m_oCookies.Add(sKey,sValue);
							}
							else
							{
								// A cookie seen again replaces the old value, so the newest value
								// is sent.
								m_oCookies[sKey] = sValue;
							}

						}	
						
					}
				}
			}

		}

		/// <summary>
		/// Sends all stored cookies as one header in the form "a=1;b=2;"; no header is added while
		/// none are stored.
		/// </summary>
		protected void SetCookies(WebRequest oRequest)
		{
			//Build cookie expression
			string sCookieExpression = "";
			foreach(string sKey in m_oCookies.Keys)
			{
				sCookieExpression = sCookieExpression + sKey + "=" + m_oCookies[sKey] + ";";
			}

			if (sCookieExpression != "")
			{
				oRequest.Headers.Add("Cookie",sCookieExpression);
			}


		}

		protected void ParseHtml(string sHTML, XmlNode oPageNode, string sBaseId)
		{

			ParseLog(ParseEventType.Information, "Parsing Content: " + sBaseId);
			// Stored before preprocessing, so HTML holds the text exactly as received.
			m_oHTML.Add(oPageNode.Attributes["id"].Value, sHTML);

			//Preprocess HTML
			sHTML = PreProcessHTML(sHTML);
				
			SGMLReaderHelper oSGMLReaderHelper = new SGMLReaderHelper();
			string sXHTML = oSGMLReaderHelper.ProcessString(sHTML);

			// When XHTMLPath is set, each page's XHTML is also written to <path>\<page id>.htm.
			if ((m_sXHTMLPath != "" ) && (m_sXHTMLPath != null))
			{
				StreamWriter oWriter = File.CreateText(m_sXHTMLPath + "\\" + oPageNode.Attributes["id"].Value + ".htm");
				oWriter.WriteLine(sXHTML);
				oWriter.Close();
			}

			m_oXHTML.Add(oPageNode.Attributes["id"].Value, sXHTML);
		
			// XML load and query errors are logged, so a page whose XHTML does not parse yields no
			// values or tables.
			try
			{
				XmlDocument oDoc = new XmlDocument();
				oDoc.XmlResolver = null;
				
				oDoc.LoadXml(sXHTML);

				QueryContent(oDoc.DocumentElement,oPageNode,sBaseId);
			}
			catch(Exception ex)
			{
				ParseLog(ParseEventType.Error, ex.Message);
			}

		}

		/// <summary>
		/// Prepares HTML for the XHTML step: drops the first DOCTYPE, strips comments, then removes
		/// default xmlns declarations so the script's XPaths can use plain element names.
		/// </summary>
		protected string PreProcessHTML(string sHTML)
		{
			//remove doctypes
			int iDOCPos = sHTML.IndexOf("<!DOCTYPE");
			if (iDOCPos >= 0)
			{
				// Only the first DOCTYPE is removed, up to the first '>' after it.
				int iDocEnd = sHTML.IndexOf(">",iDOCPos + 1);
				if (iDocEnd >= 0)
				{
					sHTML = sHTML.Remove(iDOCPos,iDocEnd - iDOCPos + 1);
				}
			}

			//remove comments
			System.Text.RegularExpressions.Regex oCommentRegex = new System.Text.RegularExpressions.Regex(@"<!(?:--[\s\S]*?--\s*)?>\s*");
			// Matches "<!-- ... -->" or a bare "<!>" plus any whitespace after it; a DOCTYPE would
			// not match, which is why it is removed above.
			sHTML = oCommentRegex.Replace(sHTML,"");
		
			//remove xmlns
			System.Text.RegularExpressions.Regex oXmlnsRegex = new System.Text.RegularExpressions.Regex("xmlns[\\s]*=[\\s]*\"[^\"]*\"");
			// Only double-quoted xmlns="..." is matched; prefixed forms such as xmlns:x="..."
			// stay.
			sHTML = oXmlnsRegex.Replace(sHTML,"");

			return sHTML;
		}


		/// <summary>
		/// oQueryNode is a Page or a Find element, and only its direct children run. Sets come
		/// first so Submit sends their form data, and Gets fill values before Jump substitutes
		/// them.
		/// </summary>
		protected void QueryContent(XmlNode oContentNode, XmlNode oQueryNode, string sBaseId)
		{

			//process Get and Set offers - order is important here 
			//eg submit changes the content base
			//submits are processed before jumps

			//process Sets
			XmlNodeList oSetNodes = oQueryNode.SelectNodes("Set");
			foreach (XmlNode oSetNode in oSetNodes)
			{
				Set(oContentNode,oSetNode, sBaseId);
			}

			//process Gets
			XmlNodeList oGetNodes = oQueryNode.SelectNodes("Get");
			foreach (XmlNode oGetNode in oGetNodes)
			{
				Get(oContentNode,oGetNode);
			}

			//process Submits
			XmlNodeList oSubmitNodes = oQueryNode.SelectNodes("Submit");
			foreach (XmlNode oSubmitNode in oSubmitNodes)
			{
				Submit(oContentNode,oSubmitNode, sBaseId);
			}

			//process Jumps
			XmlNodeList oJumpNodes = oQueryNode.SelectNodes("Jump");
			foreach (XmlNode oJumpNode in oJumpNodes)
			{
				Jump(oContentNode, oJumpNode, sBaseId);
			}

			//process Finds
			XmlNodeList oFindNodes = oQueryNode.SelectNodes("Find");
			foreach (XmlNode oFindNode in oFindNodes)
			{
				Find(oContentNode, oFindNode, sBaseId);
			}
			
			//process GetTables
			XmlNodeList oGetTableNodes = oQueryNode.SelectNodes("GetTable");
			foreach (XmlNode oGetTableNode in oGetTableNodes)
			{
				GetTable(oContentNode, oGetTableNode, sBaseId);
			}

		}


		/// <summary>
		/// Turns each node matched by the rows XPath into a row, and each Col child into a string
		/// column whose cell is the trimmed inner text of the Col's node XPath, taken relative to
		/// the row.
		/// </summary>
		protected void GetTable(XmlNode oContentNode, XmlNode oGTNode, string sBaseId)
		{
			//grab the attributes
			XmlAttribute oNameAttr = oGTNode.Attributes["name"];
			if (oNameAttr == null)
			{
				throw(new HQException("GetTable tags must have a 'name' attribute."));
			}
			string sName = oNameAttr.Value;
			
			XmlAttribute oRowsAttr = oGTNode.Attributes["rows"];
			if (oRowsAttr == null)
			{
				throw(new HQException("GetTable tags must have a 'rows' attribute."));
			}
			string sRows = oRowsAttr.Value;

			//select all the matching table rows
			XmlNodeList oRows = oContentNode.SelectNodes(sRows);
			
			ParseLog(ParseEventType.Information,"Found " + oRows.Count + " match(s) for table rows: " + sRows);

			if (oRows == null)
			{
				return;
			}

			//create the new table, or go on with the one that an earlier match of a Find made
			DataTable oTable = m_dsDataSet.Tables[sName];
			if (oTable == null)
			{
				oTable = m_dsDataSet.Tables.Add(sName);
			}

			XmlNodeList oCols = oGTNode.SelectNodes("Col");
			int iColCount = oCols.Count;
			
			//create some arrays
			string[] sColNames = new string[iColCount];
			string[] sColSelects = new string[iColCount];

			//loop over cols passed in and store the info in our arrays

			int iCol = 0;
			foreach (XmlNode oColNode in oCols)
			{
				//grab the col attributes
				XmlAttribute oColNameAttr = oColNode.Attributes["name"];
				if (oColNameAttr == null)
				{
					throw(new HQException("Col tags must have a 'name' attribute."));
				}
				
				sColNames[iCol] = oColNameAttr.Value;
				// Columns are only added when missing, but cells below are set by position, so Col
				// order must match the table's column order when a name is reused.
				if (!oTable.Columns.Contains(oColNameAttr.Value))
				{
					oTable.Columns.Add(oColNameAttr.Value,typeof(string));
				}

				XmlAttribute oColNodeAttr = oColNode.Attributes["node"];
				if (oColNodeAttr == null)
				{
					throw(new HQException("Col tags must have a 'node' attribute."));
				}
				
				sColSelects[iCol] = oColNodeAttr.Value;
				iCol++;

			}

			//now loop over rows and populate table
			foreach (XmlNode oRowNode in oRows)
			{

				DataRow oTRow = oTable.NewRow();
				//over the row
				for (iCol = 0; iCol < iColCount; iCol++)
				{

					XmlNode oSubNode = oRowNode.SelectSingleNode(sColSelects[iCol] );
					// A Col whose XPath matches nothing leaves that cell DBNull.
					if (oSubNode != null)
					{
						string sSubVal = oSubNode.InnerText;
						oTRow[iCol] = sSubVal.Trim();
					}

				}
				//add the row
				oTable.Rows.Add(oTRow);
			}

		}


		/// <summary>
		/// Runs the Find's own nested tags once per matching node, with that node as the content
		/// root, so their XPaths are relative to each match; no match runs nothing.
		/// </summary>
		protected void Find(XmlNode oContentNode, XmlNode oFindNode, string sBaseId)
		{

			//grab the attributes
			XmlAttribute oNodeAttr = oFindNode.Attributes["node"];
			if (oNodeAttr == null)
			{
				throw(new HQException("Find tags must have a 'node' attribute."));
			}
			string sNode = oNodeAttr.Value;
			
			//Try and find the nodes
			XmlNodeList oNodes = oContentNode.SelectNodes(sNode);

			ParseLog(ParseEventType.Information,"Found " + oNodes.Count + " match(s) for: " + sNode);

			foreach (XmlNode oNode in oNodes)
			{
				QueryContent(oNode,oFindNode,sBaseId);
			}

		}



		/// <summary>
		/// Substitutes {param} and {value} placeholders in the value, then appends the field to the
		/// form data of the current page.
		/// </summary>
		protected void Set(XmlNode oContentNode, XmlNode oSetNode, string sBaseId)
		{

			//grab the attributes
			XmlAttribute oNameAttr = oSetNode.Attributes["name"];
			if (oNameAttr == null)
			{
				throw(new HQException("Set tags must have a 'name' attribute."));
			}
			string sName = oNameAttr.Value;
			
			XmlAttribute oValueAttr = oSetNode.Attributes["value"];
			if (oValueAttr == null)
			{
				throw(new HQException("Set tags must have a 'value' attribute."));
			}
			string sValue = oValueAttr.Value;

			sValue = ProcessValue(sValue);

			BuildFormBlock(sName,sValue, sBaseId);
			

		}

		/// <summary>
		/// Replaces "{key}" with params first, then Get values; with param user=bob, "id={user}"
		/// becomes "id=bob". A param value that itself contains "{v}" is then filled from value v,
		/// and a placeholder with no match stays as written.
		/// </summary>
		protected string ProcessValue(string sValue)
		{
		
			string sValue_Out = sValue;

			//Replace instances of params
			foreach(string sKey in m_oParams)
			{
				sValue_Out = sValue_Out.Replace("{" + sKey + "}", m_oParams[sKey]);
			}
				
			//Replace instances of values
			foreach(string sKey in m_oValues)
			{
				sValue_Out = sValue_Out.Replace("{" + sKey + "}", m_oValues[sKey]);
			}

			return sValue_Out;

		}

		protected void Get(XmlNode oContentNode, XmlNode oGetNode)
		{

			//grab the attributes
			XmlAttribute oNameAttr = oGetNode.Attributes["name"];
			if (oNameAttr == null)
			{
				throw(new HQException("Get tags must have a 'name' attribute."));
			}
			string sName = oNameAttr.Value;
			
			XmlAttribute oNodeAttr = oGetNode.Attributes["node"];
			if (oNodeAttr == null)
			{
				throw(new HQException("Get tags must have a 'node' attribute."));
			}
			string sNode = oNodeAttr.Value;
			
			//Try and find the nodes
			XmlNodeList oNodes = oContentNode.SelectNodes(sNode);
			// Every matching node adds its inner text under the same name, so two matches read
			// back as "a,b"; no match leaves the name unset.
			foreach (XmlNode oNode in oNodes)
			{
				
				string sNodeValue = oNode.InnerText;
				m_oValues.Add(sName, sNodeValue);
				ParseLog(ParseEventType.Information, "Getting " + sName  + ": " + sNodeValue);
			}

		}

		protected void Submit(XmlNode oContentNode, XmlNode oSubmitNode, string sBaseId)
		{

			// The page attribute is optional; without it the response is fetched but not parsed.
			XmlAttribute oPageAttr = oSubmitNode.Attributes["page"];
			string sPage = "";
			if (oPageAttr != null)
			{
				sPage = oPageAttr.Value;
			}
		
			XmlNode oPageNode = null;
			if (sPage != "")
			{
				oPageNode = m_oQueryNode.SelectSingleNode("Page[@id='" + sPage + "']");
				if (oPageNode == null)
				{
					throw(new HQException("Page '" + sPage + "' does is not a valid submit query target."));
				}
			}

            
			//defaults to GET
			string sMethod = "GET";
			
			// Method and action come from the content node first, for example a form element
			// matched by a Find, and the Submit tag's own attributes override them.
			XmlAttribute oMethodAttr = oContentNode.Attributes["method"];
			if (oMethodAttr != null)
			{
				sMethod = oMethodAttr.Value;
			}
			oMethodAttr = oSubmitNode.Attributes["method"];
			if (oMethodAttr != null)
			{
				sMethod = oMethodAttr.Value;
			}
			sMethod = sMethod.ToUpper().Trim();
		
			//find url
			string sAction = "";
			XmlAttribute oActionAttr = oContentNode.Attributes["action"];
			if (oActionAttr != null)
			{
				sAction = oActionAttr.Value;
			}
			oActionAttr = oSubmitNode.Attributes["action"];
			if (oActionAttr != null)
			{
				sAction = oActionAttr.Value;
			}

			
			sAction = sAction.Trim();

			if (sAction == "")
			{
				throw(new HQException("An action attribute is required for submit target forms."));
			}

			// Methods other than GET or POST send nothing and raise no error.
			if ((sMethod == "POST") || (sMethod == "GET"))
			{
				PostToURL(oPageNode, sAction, sBaseId, sMethod);
			}

		}


		/// <summary>
		/// Builds a URL from the target attribute after substitution or, when node is set, from the
		/// joined inner text of all node matches. It then GETs that URL and parses the response as
		/// the named Page.
		/// </summary>
		protected void Jump(XmlNode oContentNode, XmlNode oJumpNode, string sBaseId)
		{

			string sInput = "";
			string sSelect = "";

			XmlAttribute oInputAttr = oJumpNode.Attributes["target"];
			if (oInputAttr != null)
			{
				sInput = oInputAttr.Value;
			}

			
			
			XmlAttribute oSelectAttr = oJumpNode.Attributes["node"];
			if (oSelectAttr != null)
			{
				sSelect = oSelectAttr.Value;
			}

			//take input if this has been set
			string sActualInput = "";

			if (sInput != "")
			{
				sActualInput = ProcessValue(sInput);
			}

			//overwrite if select
			if (sSelect != "")
			{

				XmlNodeList oSelectNodes = oContentNode.SelectNodes(sSelect);
				sActualInput = "";
				foreach (XmlNode oSelectNode in oSelectNodes)
				{
					string sNodeValue = oSelectNode.InnerText;
					sActualInput += sNodeValue;
				}
					
			}
				
		
			//get the target id
			XmlAttribute oPageAttr = oJumpNode.Attributes["page"];
			// The page attribute must exist but may be empty; an empty page still fetches the URL
			// without parsing it.
			if (oPageAttr == null)
			{
				throw(new HQException("Jump tags must have a 'page' attribute."));
			}
			string sPage = oPageAttr.Value;

		
			XmlNode oPageNode = null;
			if (sPage != "")
			{
				oPageNode = m_oQueryNode.SelectSingleNode("Page[@id='" + sPage + "']");
				if (oPageNode == null)
				{
					throw(new HQException("Page '" + sPage + "' does is not a valid jump query target."));
				}
			}

			//Combine
			string sURL = sActualInput;
			// Relative URLs use the base path of the page being parsed.
			string sTargetDir = m_oBasePaths[sBaseId];
			sURL = sURL.Replace("./", sTargetDir + "/");
			
			string sURLLower = sURL.ToLower();
			if  ((!sURLLower.StartsWith("http://")) && (!sURLLower.StartsWith("file://")))
			{
				sURL = sTargetDir + "/" + sActualInput;
			}

			ParseLog(ParseEventType.Navigation, "Jumping to: " + sURL);

			WebRequest oRequest = WebRequest.Create(sURL);
			oRequest.Method = "GET";
			SetCookies(oRequest);
			
			// Errors here are not caught in Jump; they reach the catch in ParseHtml and are logged
			// there.
			string sHTML = RetrieveFromURL(oRequest);

			string sBasePath = GetBasePath(sURL);

			// The target page's base is stored before it is parsed so its own relative links
			// resolve.
			m_oBasePaths[sPage] = sBasePath;

			if (oPageNode != null)
			{
				ParsePageNode(oPageNode,sHTML);
			}

		}

		
		/// <summary>
		/// Logs a parsing event
		/// </summary>
		protected void ParseLog(ParseEventType eType, string sMsg)
		{
			//if we have registered, then pass off the ParseEventArgs
			if (OnParseEvent != null)
			{
				// Events are raised only when a handler is attached.
				ParseEventArgs e = new ParseEventArgs(eType, sMsg);
				OnParseEvent(this, e);
			}

		}
		
		//Post Code
		private void BuildFormBlock(string sField, string sValue, string sBaseId)
		{

			ParseLog(ParseEventType.Information, "Setting form value: " + sField + "=" + sValue);
			//both blocks carry the form data URL encoded
			sField = WebUtility.UrlEncode(sField);
			sValue = WebUtility.UrlEncode(sValue);
			string sPostBlock = m_oPostBlocks[sBaseId];
			string sGetBlock = m_oGetBlocks[sBaseId];
			
			if (sPostBlock == null)
			{
				sPostBlock = "";
			}

			if (sGetBlock == null)
			{
				sGetBlock = "";
			}

			// Each field adds "name=value&", so two Sets give "a=1&b=2&" with a trailing '&'.
			sPostBlock += sField;
			sPostBlock += "=";
			sPostBlock += sValue;
			sPostBlock += "&";
			
			sGetBlock += sField;
			sGetBlock += "=";
			sGetBlock += sValue;
			sGetBlock += "&";
			
			m_oPostBlocks[sBaseId] = sPostBlock;
			m_oGetBlocks[sBaseId] = sGetBlock;
		}

		
		/// <summary>
		/// Resolves a relative action against the current page's base path, sends the form data as
		/// the query string or POST body, and parses the response as the target Page when one is
		/// given.
		/// </summary>
		private void PostToURL(XmlNode oPageNode, string sURL, string sBaseId, string sMethod) 
		{

			//Create the Request

			string sURLLower = sURL.ToLower();
			//Combine with Base if relative URL
			if  ((!sURLLower.StartsWith("http://")) && (!sURLLower.StartsWith("file://")))
			{
				
				string sBaseDir = m_oBasePaths[sBaseId];
				sURL = sBaseDir + "/" + sURL;
			}

			bool bNavOk = true;
			string sHTML = "";

			//a GET sends the form data as the query string
			if (sMethod == "GET")
			{
				// With no Set on this page the block is null and only "?" is appended.
				sURL += "?" + m_oGetBlocks[sBaseId];
			}
			WebRequest oRequest = WebRequest.Create(sURL);
			SetCookies(oRequest);
			oRequest.Method = sMethod;

			//Create the post message

			if (sMethod == "POST")
			{
				oRequest.ContentType = "application/x-www-form-urlencoded";
				// A POST with no form data is not sent; sHTML stays "", so the target page is then
				// fetched from its own target.
				bNavOk = WriteToURL(oRequest, sBaseId);
			}
			
			if (bNavOk)
			{
				sHTML = RetrieveFromURL(oRequest);
			}

			//Treat this as a Page
			string sTargetDir = GetBasePath(sURL);
			if (oPageNode != null)
			{
				// The target page's base comes from the action URL, including any query string
				// added above.
				m_oBasePaths[oPageNode.Attributes["id"].Value] = sTargetDir;
				ParsePageNode(oPageNode,sHTML);
			}
			
		}
		
		/// <summary>
		/// Returns false without touching the request when there is no form data. ContentLength
		/// must be set before GetRequestStream.
		/// </summary>
		private bool WriteToURL(WebRequest request, string sBaseId) 
		{
			//Write the collected form data to the request stream.
			
			string sPostRequest = m_oPostBlocks[sBaseId];
			
			if ((sPostRequest != null) && (sPostRequest != ""))
			{

				byte[] buffer = Encoding.ASCII.GetBytes(sPostRequest);
				request.ContentLength = buffer.Length;
				Stream requestStream = request.GetRequestStream();
				requestStream.Write (buffer, 0, buffer.Length);
				requestStream.Close();
				return true;
			
			}

			return false;
		}
		

		/// <summary>
		/// Writes the response headers to the console and collects their cookies before reading the
		/// body.
		/// </summary>
		private string RetrieveFromURL(WebRequest request) 
		{
			//Read the response stream and write the headers to the console.
			
			WebResponse response = request.GetResponse();
			Stream responseStream = response.GetResponseStream();
			StreamReader responseReader = new StreamReader(responseStream);
			Console.WriteLine(response.Headers.ToString());
			CollectCookies(response);
			string sHTML = responseReader.ReadToEnd();
			responseReader.Close();
			return sHTML;
		
		}

		private string GetBasePath(string sPath)
		{

			string sJumpBase = Path.GetDirectoryName(sPath);
			sJumpBase = sJumpBase.Replace("\\","/");
			sJumpBase = sJumpBase.Replace(":/" , "://");
			return sJumpBase;

		}

	}

}
