/*
 * xUnit builds a fresh instance for each test, and so a fresh shown MainDlg, which Dispose closes.
 * The tests reach the dialog's private handlers and fields by reflection, feed it plain XML files
 * written to the temp folder, and read results back from its tree, grids, log and tabs. A handler
 * that opens another window is preceded by Dismiss, so that the test doesn't block.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using QueryMaker;
using Xunit;

namespace Tests
{
	//drives a real MainDlg through its private handlers, as its menus do
	public class QueryMakerTests : IDisposable
	{
		private MainDlg m_oDlg = new MainDlg();

		public QueryMakerTests()
		{
			m_oDlg.Show();
		}

		public void Dispose()
		{
			m_oDlg.Close();
		}

		private static object Call(object oTarget, string sName, params object[] oArgs)
		{
			// Picks the first non-public instance method with this name and argument count, so
			// overloads are told apart only by how many arguments are passed; Open relies on this.
			MethodInfo oMethod = oTarget.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
				.First(m => m.Name == sName && m.GetParameters().Length == oArgs.Length);
			return oMethod.Invoke(oTarget, oArgs);
		}

		private void Click(string sHandler, object oSender = null)
		{
			// Handlers are called the way an event would call them, with EventArgs.Empty.
			Call(m_oDlg, sHandler, oSender, EventArgs.Empty);
		}

		private static T Field<T>(object oTarget, string sName)
		{
			// GetField returns null for an unknown name, so a misspelled field fails with a
			// NullReferenceException.
			return (T)oTarget.GetType().GetField(sName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(oTarget);
		}

		private T Field<T>(string sName)
		{
			return Field<T>(m_oDlg, sName);
		}

		private TreeNodeCollection Tree
		{
			get { return Field<TreeView>("tvNodes").Nodes; }
		}

		private void Select(TreeNode oNode)
		{
			Field<TreeView>("tvNodes").SelectedNode = oNode;
		}

		//closes the next message box that the dialog shows
		private void Dismiss()
		{
			// Started before the call that opens the window, because that call doesn't return
			// until the window closes; every 100 ms the timer looks for a form other than the
			// dialog, and it stops once it has closed one.
			Timer oTimer = new Timer();
			oTimer.Interval = 100;
			oTimer.Tick += delegate
			{
				Form oBox = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != m_oDlg);
				if (oBox != null)
				{
					oTimer.Stop();
					oBox.Close();
				}
			};
			oTimer.Start();
		}

		private static string TempFile(string sExtension)
		{
			return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + sExtension);
		}

		//what File > Open does once its dialog has a file
		private void Open(string sFile)
		{
			Call(m_oDlg, "LoadDoc", sFile);
			Call(m_oDlg, "LoadDoc");
		}

		private void OpenXml(string sQuery, string sRoot = "<HttpQuery>")
		{
			string sFile = TempFile(".xml");
			// The file is plain, unencrypted XML, and the default root carries no registered
			// attribute.
			File.WriteAllText(sFile, sRoot + sQuery + "</HttpQuery>");
			Open(sFile);
		}

		/// <summary>
		/// One query holding a Param, a Page, a Find and a Get, so the tree has a node at every
		/// level the tests index into.
		/// </summary>
		private const string QUERY = "<Query id='q1'><Params><Param id='p'/></Params><Page id='pg' target='http://host/a.html'>"
			+ "<Find node='//form'><Get name='g'/></Find></Page></Query>";

		[Fact]
		public void StartsUnregisteredAndNewMakesAnEmptyQuery()
		{
			Assert.False(Field<bool>("m_bRegistered"));
			Assert.NotEmpty(Field<string>("m_sDriveSN"));
			Assert.Empty(Tree);

			Click("mnNew_Click");

			Assert.Equal("Query: New Query", Tree[0].Text);
			Assert.Equal("Params", Tree[0].Nodes[0].Text);
		}

		[Fact]
		public void OpenShowsAnXmlFileAsATree()
		{
			OpenXml(QUERY);

			TreeNode oQuery = Tree[0];
			Assert.Equal("Query: q1", oQuery.Text);
			Assert.Equal("p", oQuery.Nodes[0].Nodes[0].Text);
			Assert.Equal("Page: pg (http://host/a.html)", oQuery.Nodes[1].Text);
			Assert.Equal("Get: g", oQuery.Nodes[1].Nodes[0].Nodes[0].Text);
		}

		[Fact]
		public void SaveWritesAnHtqThatOpensAgainAndSaveAsXmlWritesPlainXml()
		{
			string sHtq = TempFile(".htq");
			// Setting the file name directly lets Save write without asking for one.
			typeof(MainDlg).GetField("m_sFileName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(m_oDlg, sHtq);
			//with no document there is nothing to save
			Click("mnuSave_Click");
			Assert.False(File.Exists(sHtq));

			OpenXml(QUERY);
			Click("mnuSave_Click");
			string sXml = TempFile(".xml");
			Call(m_oDlg, "SaveDoc", sXml, false);

			// The saved .htq doesn't show the root name in plain text, yet Open reads it back;
			// SaveDoc with false writes readable XML with registered="false" added to the root.
			Assert.DoesNotContain("HttpQuery", File.ReadAllText(sHtq));
			Assert.StartsWith("<HttpQuery registered=\"false\"><Query id=\"q1\">", File.ReadAllText(sXml));
			Open(sHtq);
			Assert.Equal("Page: pg (http://host/a.html)", Tree[0].Nodes[1].Text);
		}

		[Fact]
		public void SelectingANodeShowsItsTabAndAnEditChangesTheAttributeAndLabel()
		{
			OpenXml(QUERY);
			TreeNode oPage = Tree[0].Nodes[1];
			Select(oPage);
			TextBox tbPageId = Field<TextBox>("tbPageId");

			Assert.Equal("Page", Field<TabControl>("tcProps").SelectedTab.Tag);
			Assert.Equal("pg", tbPageId.Text);

			tbPageId.Text = "pg2";
			Call(m_oDlg, "Prop_Validated", tbPageId, EventArgs.Empty);

			// The tree node's Tag is the XmlNode itself, so the edit lands in the document and the
			// label is rebuilt from it.
			Assert.Equal("pg2", ((XmlNode)oPage.Tag).Attributes["id"].Value);
			Assert.Equal("Page: pg2 (http://host/a.html)", oPage.Text);

			//Params has no tab of its own: a click in the tree leaves the Page tab's boxes out of it
			Select(Tree[0].Nodes[0]);
			Call(m_oDlg, "tvNodes_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
			Assert.Equal("<Params><Param id=\"p\" /></Params>", ((XmlNode)Tree[0].Nodes[0].Tag).OuterXml);
		}

		[Fact]
		public void AddOffersOnlyTheAllowedChildrenAndAddsOne()
		{
			OpenXml(QUERY);
			TreeNode oFind = Tree[0].Nodes[1].Nodes[0];
			Select(oFind);
			Click("mnuTree_Popup");
			MenuItem oAdd = Field<ContextMenu>("mnuTree").MenuItems[0];

			// Popup leaves visible only the tags a Find may hold, in menu order.
			Assert.Equal(new string[] { "Find", "Get", "Set", "Submit", "Jump", "GetTable" },
				oAdd.MenuItems.Cast<MenuItem>().Where(m => m.Visible).Select(m => m.Text).ToArray());

			Click("AddTag", oAdd.MenuItems.Cast<MenuItem>().First(m => m.Text == "Set"));

			// The new Set gets the name "new" and goes after the existing Get, both in the XML and
			// in the tree.
			Assert.Equal("Set: new", oFind.Nodes[1].Text);
			Assert.Equal("<Find node=\"//form\"><Get name=\"g\" /><Set name=\"new\" /></Find>", ((XmlNode)oFind.Tag).OuterXml);
		}

		[Fact]
		public void CopyAndPasteDuplicateANode()
		{
			OpenXml(QUERY);
			TreeNode oFind = Tree[0].Nodes[1].Nodes[0];
			Select(oFind.Nodes[0]);
			Click("mnuCopy_Click");
			Select(oFind);
			Click("mnuPaste_Click");

			// Paste appends a copy under the selected node and doesn't replace anything.
			Assert.Equal(2, ((XmlNode)oFind.Tag).SelectNodes("Get").Count);
			Assert.Equal("Get: g", oFind.Nodes[1].Text);

			//text that is no XML node is refused
			Clipboard.SetDataObject("not a node");
			// Refusing the paste opens a window, which Dismiss closes.
			Dismiss();
			Click("mnuPaste_Click");
			Assert.Equal(2, oFind.Nodes.Count);
		}

		[Fact]
		public void NewQueryAddsAQueryWithParams()
		{
			//before any document, Copy does nothing and New Query makes one
			Click("mnuCopy_Click");
			Click("mnuNewQuery_Click");
			Assert.Equal("Query: New Query", Tree[0].Text);

			OpenXml(QUERY);
			Click("mnuNewQuery_Click");

			Assert.Equal("Query: New Query", Tree[1].Text);
			Assert.Equal("Params", Tree[1].Nodes[0].Text);
		}

		[Fact]
		public void ExecuteFillsTheLogValuesTablesAndContent()
		{
			//a query that can't run says why in the log
			OpenXml("<Query id='q0'/>", "<HttpQuery registered='true'>");
			Select(Tree[0]);
			Click("mnuExecute_Click");
			Assert.Contains("Queries must have atleast one Page tag with an target attribute set.", Field<ListBox>("lbLog").Items.Cast<string>());

			using (LocalServer oServer = new LocalServer().Page("/p1.html", "<p>hello</p><table><tr><td>1</td></tr></table>"))
			{
				OpenXml("<Query id='q1'><Page id='p1' target='" + oServer.Root + "/p1.html'><Get name='v' node='//p'/>"
					+ "<GetTable name='t' rows='//tr'><Col name='c' node='td'/></GetTable></Page></Query>", "<HttpQuery registered='true'>");
				Select(Tree[0].Nodes[1]);
				Click("mnuExecute_Click");

				Assert.Contains("Query Complete", Field<ListBox>("lbLog").Items.Cast<string>());
				// Values are shown as a table of name and value rows, and tables as a DataSet
				// whose first table is expanded. Each fetched page gets a content tab titled with
				// its page id that holds the page's text.
				DataRow oValue = ((DataTable)Field<DataGrid>("dgValues").DataSource).Rows[0];
				Assert.Equal(new object[] { "v", "hello" }, oValue.ItemArray);
				Assert.Equal("1", ((DataSet)Field<DataGrid>("dgTables").DataSource).Tables["t"].Rows[0]["c"]);
				Assert.True(Field<DataGrid>("dgTables").IsExpanded(0));
				TabPage oContent = Field<TabControl>("tcContentQuery").TabPages[0];
				Assert.Equal("p1", oContent.Text);
				Assert.Contains("<p>hello</p>", oContent.Controls[0].Text);
			}
		}

		[Fact]
		public void RegisterRefusesAMadeUpKey()
		{
			using (Register oRegister = new Register(Field<string>("m_sDriveSN")))
			{
				// QueryMaker.lic would be written to the working directory, so its absence there
				// shows that nothing was saved.
				Field<TextBox>(oRegister, "tbKey").Text = "AAAAAAAAAAAAAAAAAAAAAA==";
				Call(oRegister, "btnRegister_Click", null, EventArgs.Empty);

				Assert.False(oRegister.Registered);
				Assert.False(File.Exists("QueryMaker.lic"));
				Assert.Equal("This licence key is not valid.", Field<Label>(oRegister, "lblStatus").Text);
			}
		}
	}
}
