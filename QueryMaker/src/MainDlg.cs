/*
 * Edits an XML query configuration in a Windows Forms dialog. The root element holds Query
 * elements, and each is shown as a tree of Params, Page, Find, Get, Set, Submit, Jump, GetTable
 * and Col nodes. Each TreeNode's Tag points back at its XmlNode. Selecting a tree node picks the
 * property tab whose Tag equals the element name and fills its text boxes from the attributes
 * named by each box's Tag; leaving a box writes the attribute back and relabels the node. Execute
 * encrypts the whole document, runs the selected query through HTTPQuery's Query, and fills the
 * log, values, tables and content tabs from the results.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using HTTPQuery;

namespace QueryMaker
{
	/// <summary>
	/// Keeps the tree and the XML document in step by hand: Add, Remove, Paste and New Query each
	/// change both m_oDoc and tvNodes, so those handlers never rebuild the tree.
	/// </summary>
	public class MainDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mnuMain;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Splitter splMain;
		private System.Windows.Forms.Panel pnlRight;
		private System.Windows.Forms.Panel pnlTopRight;
		private System.Windows.Forms.Panel pnlBottomRight;
		private System.Windows.Forms.TabControl tcMain;
		private System.Windows.Forms.TabPage tpParseLog;
		private System.Windows.Forms.TabPage tpValues;
		private System.Windows.Forms.TabPage tpTables;
		private System.Windows.Forms.TabControl tcProps;
		private System.Windows.Forms.TabPage tpFind;
		private System.Windows.Forms.TabPage tpSet;
		private System.Windows.Forms.TabPage tpGet;
		private System.Windows.Forms.TabPage tpSubmit;
		private System.Windows.Forms.TabPage tpJump;
		private System.Windows.Forms.TabPage tpGetTable;
		private System.Windows.Forms.TabPage tpQuery;
		private System.Windows.Forms.TabPage tpParam;
		private System.Windows.Forms.MenuItem mnuOpen;
		private System.Windows.Forms.TextBox tbQueryId;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.OpenFileDialog dlgOpen;
		private System.Windows.Forms.TabPage tpPage;
		private System.Windows.Forms.TextBox tbParamId;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tbParamName;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox tbFindNode;
		private System.Windows.Forms.TextBox tbSetName;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox tbSetValue;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox tbGetNode;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox tbGetName;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox tbSubmitMethod;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox tbSubmitPage;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox tbSubmitAction;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.TextBox tbJumpTarget;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox tbJumpNode;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.TextBox tbJumpPage;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox tbGetTableRows;
		private System.Windows.Forms.Label Rows;
		private System.Windows.Forms.TextBox tbGetTableName;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.TextBox tbPageId;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.TabPage tpCol;
		private System.Windows.Forms.TextBox tbColNode;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.TextBox tbColName;
		private System.Windows.Forms.MenuItem mnuSave;
		private System.Windows.Forms.SaveFileDialog dlgSave;
		private System.Windows.Forms.MenuItem mnuSaveAs;
		private System.Windows.Forms.ContextMenu mnuTree;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem mnuRemove;
		private System.Windows.Forms.MenuItem mnuNewQuery;
		private System.Windows.Forms.TextBox tbPageTarget;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.ListBox lbLog;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem mnuExecute;
		private System.Windows.Forms.TextBox tbParamDefault;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.DataGrid dgTables;
		private System.Windows.Forms.DataGrid dgValues;
		private System.Windows.Forms.TreeView tvNodes;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem menuItem15;
		private System.Windows.Forms.MenuItem mnuExec;
		private System.Windows.Forms.MenuItem menuItem17;
		private System.Windows.Forms.MenuItem mnuCopy;
		private System.Windows.Forms.MenuItem mnuPaste;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.MenuItem mnNew;
		private System.Windows.Forms.TabPage tpContent;
		private System.Windows.Forms.TabControl tcContentQuery;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem mnuAbout;
		private System.Windows.Forms.MenuItem mnuRegister;
		private System.Windows.Forms.Label label19;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Tree node last reported by AfterSelect. Prop_Validated relabels it, and AddTag and Paste
		/// add children under it, so it must stay paired with m_oCurrentNode.
		/// </summary>
		private TreeNode m_tvCurrentNode = null;
		/// <summary>
		/// XmlNode taken from the selected tree node's Tag. It is null when nothing is selected or
		/// the node has no element behind it, and the menu and edit handlers return early in that
		/// case.
		/// </summary>
		private XmlNode m_oCurrentNode = null;

		/// <summary>
		/// Document being edited; null until New or Open, and Save, Save As and New Query check it
		/// before use.
		/// </summary>
		private XmlDocument m_oDoc = null;
		/// <summary>
		/// Path of the current file; empty means Save must ask for a name first.
		/// </summary>
		private string m_sFileName = "";

		/// <summary>
		/// Volume serial number of drive C:, read once on load, compared with the licence file and
		/// passed to the Register dialog.
		/// </summary>
		private string m_sDriveSN = "";
		/// <summary>
		/// Set by a matching licence file or a successful Register dialog; SaveDoc writes it into
		/// the document as the registered attribute, and About shows it.
		/// </summary>
		private bool m_bRegistered = false;

		public MainDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainDlg));
			this.mnuTree = new System.Windows.Forms.ContextMenu();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.mnuRemove = new System.Windows.Forms.MenuItem();
			this.menuItem17 = new System.Windows.Forms.MenuItem();
			this.mnuCopy = new System.Windows.Forms.MenuItem();
			this.mnuPaste = new System.Windows.Forms.MenuItem();
			this.menuItem14 = new System.Windows.Forms.MenuItem();
			this.mnuNewQuery = new System.Windows.Forms.MenuItem();
			this.menuItem15 = new System.Windows.Forms.MenuItem();
			this.mnuExec = new System.Windows.Forms.MenuItem();
			this.mnuMain = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnNew = new System.Windows.Forms.MenuItem();
			this.mnuOpen = new System.Windows.Forms.MenuItem();
			this.mnuSave = new System.Windows.Forms.MenuItem();
			this.mnuSaveAs = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this.mnuExecute = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.mnuAbout = new System.Windows.Forms.MenuItem();
			this.splMain = new System.Windows.Forms.Splitter();
			this.pnlRight = new System.Windows.Forms.Panel();
			this.pnlBottomRight = new System.Windows.Forms.Panel();
			this.tcMain = new System.Windows.Forms.TabControl();
			this.tpParseLog = new System.Windows.Forms.TabPage();
			this.lbLog = new System.Windows.Forms.ListBox();
			this.tpValues = new System.Windows.Forms.TabPage();
			this.dgValues = new System.Windows.Forms.DataGrid();
			this.tpTables = new System.Windows.Forms.TabPage();
			this.dgTables = new System.Windows.Forms.DataGrid();
			this.tpContent = new System.Windows.Forms.TabPage();
			this.tcContentQuery = new System.Windows.Forms.TabControl();
			this.pnlTopRight = new System.Windows.Forms.Panel();
			this.tcProps = new System.Windows.Forms.TabControl();
			this.tpQuery = new System.Windows.Forms.TabPage();
			this.tbQueryId = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.tpParam = new System.Windows.Forms.TabPage();
			this.tbParamDefault = new System.Windows.Forms.TextBox();
			this.label21 = new System.Windows.Forms.Label();
			this.tbParamName = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.tbParamId = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.tpCol = new System.Windows.Forms.TabPage();
			this.tbColNode = new System.Windows.Forms.TextBox();
			this.label18 = new System.Windows.Forms.Label();
			this.tbColName = new System.Windows.Forms.TextBox();
			this.label19 = new System.Windows.Forms.Label();
			this.tpFind = new System.Windows.Forms.TabPage();
			this.tbFindNode = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.tpGet = new System.Windows.Forms.TabPage();
			this.tbGetNode = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.tbGetName = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.tpGetTable = new System.Windows.Forms.TabPage();
			this.tbGetTableRows = new System.Windows.Forms.TextBox();
			this.Rows = new System.Windows.Forms.Label();
			this.tbGetTableName = new System.Windows.Forms.TextBox();
			this.label16 = new System.Windows.Forms.Label();
			this.tpSubmit = new System.Windows.Forms.TabPage();
			this.tbSubmitAction = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.tbSubmitMethod = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.tbSubmitPage = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.tpSet = new System.Windows.Forms.TabPage();
			this.tbSetValue = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.tbSetName = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.tpPage = new System.Windows.Forms.TabPage();
			this.tbPageTarget = new System.Windows.Forms.TextBox();
			this.label20 = new System.Windows.Forms.Label();
			this.tbPageId = new System.Windows.Forms.TextBox();
			this.label15 = new System.Windows.Forms.Label();
			this.tpJump = new System.Windows.Forms.TabPage();
			this.tbJumpTarget = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.tbJumpNode = new System.Windows.Forms.TextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.tbJumpPage = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.dlgOpen = new System.Windows.Forms.OpenFileDialog();
			this.dlgSave = new System.Windows.Forms.SaveFileDialog();
			this.tvNodes = new System.Windows.Forms.TreeView();
			this.mnuRegister = new System.Windows.Forms.MenuItem();
			this.pnlRight.SuspendLayout();
			this.pnlBottomRight.SuspendLayout();
			this.tcMain.SuspendLayout();
			this.tpParseLog.SuspendLayout();
			this.tpValues.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgValues)).BeginInit();
			this.tpTables.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgTables)).BeginInit();
			this.tpContent.SuspendLayout();
			this.pnlTopRight.SuspendLayout();
			this.tcProps.SuspendLayout();
			this.tpQuery.SuspendLayout();
			this.tpParam.SuspendLayout();
			this.tpCol.SuspendLayout();
			this.tpFind.SuspendLayout();
			this.tpGet.SuspendLayout();
			this.tpGetTable.SuspendLayout();
			this.tpSubmit.SuspendLayout();
			this.tpSet.SuspendLayout();
			this.tpPage.SuspendLayout();
			this.tpJump.SuspendLayout();
			this.SuspendLayout();
			// 
			// mnuTree
			// 
			this.mnuTree.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.menuItem2,
																					this.mnuRemove,
																					this.menuItem17,
																					this.mnuCopy,
																					this.mnuPaste,
																					this.menuItem14,
																					this.mnuNewQuery,
																					this.menuItem15,
																					this.mnuExec});
			this.mnuTree.Popup += new System.EventHandler(this.mnuTree_Popup);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem3,
																					  this.menuItem4,
																					  this.menuItem5,
																					  this.menuItem6,
																					  this.menuItem7,
																					  this.menuItem8,
																					  this.menuItem9,
																					  this.menuItem10,
																					  this.menuItem13});
			this.menuItem2.Text = "Add ";
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 0;
			this.menuItem3.Text = "Find";
			this.menuItem3.Click += new System.EventHandler(this.AddTag);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 1;
			this.menuItem4.Text = "Get";
			this.menuItem4.Click += new System.EventHandler(this.AddTag);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 2;
			this.menuItem5.Text = "Set";
			this.menuItem5.Click += new System.EventHandler(this.AddTag);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 3;
			this.menuItem6.Text = "Page";
			this.menuItem6.Click += new System.EventHandler(this.AddTag);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 4;
			this.menuItem7.Text = "Submit";
			this.menuItem7.Click += new System.EventHandler(this.AddTag);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 5;
			this.menuItem8.Text = "Jump";
			this.menuItem8.Click += new System.EventHandler(this.AddTag);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 6;
			this.menuItem9.Text = "GetTable";
			this.menuItem9.Click += new System.EventHandler(this.AddTag);
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 7;
			this.menuItem10.Text = "Param";
			this.menuItem10.Click += new System.EventHandler(this.AddTag);
			// 
			// menuItem13
			// 
			this.menuItem13.Index = 8;
			this.menuItem13.Text = "Col";
			this.menuItem13.Click += new System.EventHandler(this.AddTag);
			// 
			// mnuRemove
			// 
			this.mnuRemove.Index = 1;
			this.mnuRemove.Text = "Remove";
			this.mnuRemove.Click += new System.EventHandler(this.mnuRemove_Click);
			// 
			// menuItem17
			// 
			this.menuItem17.Index = 2;
			this.menuItem17.Text = "-";
			// 
			// mnuCopy
			// 
			this.mnuCopy.Index = 3;
			this.mnuCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.mnuCopy.Text = "Copy";
			this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
			// 
			// mnuPaste
			// 
			this.mnuPaste.Index = 4;
			this.mnuPaste.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this.mnuPaste.Text = "Paste";
			this.mnuPaste.Click += new System.EventHandler(this.mnuPaste_Click);
			// 
			// menuItem14
			// 
			this.menuItem14.Index = 5;
			this.menuItem14.Text = "-";
			// 
			// mnuNewQuery
			// 
			this.mnuNewQuery.Index = 6;
			this.mnuNewQuery.Text = "New Query";
			this.mnuNewQuery.Click += new System.EventHandler(this.mnuNewQuery_Click);
			// 
			// menuItem15
			// 
			this.menuItem15.Index = 7;
			this.menuItem15.Text = "-";
			// 
			// mnuExec
			// 
			this.mnuExec.Index = 8;
			this.mnuExec.Shortcut = System.Windows.Forms.Shortcut.F5;
			this.mnuExec.Text = "&Execute";
			this.mnuExec.Click += new System.EventHandler(this.mnuExecute_Click);
			// 
			// mnuMain
			// 
			this.mnuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.menuItem1,
																					this.menuItem11,
																					this.menuItem12});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnNew,
																					  this.mnuOpen,
																					  this.mnuSave,
																					  this.mnuSaveAs});
			this.menuItem1.Text = "&File";
			// 
			// mnNew
			// 
			this.mnNew.Index = 0;
			this.mnNew.Text = "&New";
			this.mnNew.Click += new System.EventHandler(this.mnNew_Click);
			// 
			// mnuOpen
			// 
			this.mnuOpen.Index = 1;
			this.mnuOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.mnuOpen.Text = "&Open";
			this.mnuOpen.Click += new System.EventHandler(this.mnuOpen_Click);
			// 
			// mnuSave
			// 
			this.mnuSave.Index = 2;
			this.mnuSave.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.mnuSave.Text = "&Save";
			this.mnuSave.Click += new System.EventHandler(this.mnuSave_Click);
			// 
			// mnuSaveAs
			// 
			this.mnuSaveAs.Index = 3;
			this.mnuSaveAs.Text = "Save &As";
			this.mnuSaveAs.Click += new System.EventHandler(this.mnuSaveAs_Click);
			// 
			// menuItem11
			// 
			this.menuItem11.Index = 1;
			this.menuItem11.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuExecute});
			this.menuItem11.Text = "&Tools";
			// 
			// mnuExecute
			// 
			this.mnuExecute.Index = 0;
			this.mnuExecute.Text = "&Execute";
			this.mnuExecute.Click += new System.EventHandler(this.mnuExecute_Click);
			// 
			// menuItem12
			// 
			this.menuItem12.Index = 2;
			this.menuItem12.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuRegister,
																					   this.mnuAbout});
			this.menuItem12.Text = "&Help";
			// 
			// mnuAbout
			// 
			this.mnuAbout.Index = 1;
			this.mnuAbout.Text = "&About";
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			// 
			// splMain
			// 
			this.splMain.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.splMain.Dock = System.Windows.Forms.DockStyle.Right;
			this.splMain.Location = new System.Drawing.Point(160, 0);
			this.splMain.Name = "splMain";
			this.splMain.Size = new System.Drawing.Size(8, 393);
			this.splMain.TabIndex = 1;
			this.splMain.TabStop = false;
			// 
			// pnlRight
			// 
			this.pnlRight.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlRight.Controls.Add(this.pnlBottomRight);
			this.pnlRight.Controls.Add(this.pnlTopRight);
			this.pnlRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.pnlRight.Location = new System.Drawing.Point(168, 0);
			this.pnlRight.Name = "pnlRight";
			this.pnlRight.Size = new System.Drawing.Size(536, 393);
			this.pnlRight.TabIndex = 2;
			// 
			// pnlBottomRight
			// 
			this.pnlBottomRight.Controls.Add(this.tcMain);
			this.pnlBottomRight.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlBottomRight.Location = new System.Drawing.Point(0, 216);
			this.pnlBottomRight.Name = "pnlBottomRight";
			this.pnlBottomRight.Size = new System.Drawing.Size(532, 173);
			this.pnlBottomRight.TabIndex = 5;
			// 
			// tcMain
			// 
			this.tcMain.Controls.Add(this.tpParseLog);
			this.tcMain.Controls.Add(this.tpValues);
			this.tcMain.Controls.Add(this.tpTables);
			this.tcMain.Controls.Add(this.tpContent);
			this.tcMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tcMain.Location = new System.Drawing.Point(0, 0);
			this.tcMain.Name = "tcMain";
			this.tcMain.SelectedIndex = 0;
			this.tcMain.Size = new System.Drawing.Size(532, 173);
			this.tcMain.TabIndex = 0;
			// 
			// tpParseLog
			// 
			this.tpParseLog.Controls.Add(this.lbLog);
			this.tpParseLog.Location = new System.Drawing.Point(4, 22);
			this.tpParseLog.Name = "tpParseLog";
			this.tpParseLog.Size = new System.Drawing.Size(524, 147);
			this.tpParseLog.TabIndex = 0;
			this.tpParseLog.Text = "Parse Log";
			// 
			// lbLog
			// 
			this.lbLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbLog.Location = new System.Drawing.Point(0, 0);
			this.lbLog.Name = "lbLog";
			this.lbLog.Size = new System.Drawing.Size(524, 147);
			this.lbLog.TabIndex = 0;
			// 
			// tpValues
			// 
			this.tpValues.Controls.Add(this.dgValues);
			this.tpValues.Location = new System.Drawing.Point(4, 22);
			this.tpValues.Name = "tpValues";
			this.tpValues.Size = new System.Drawing.Size(524, 147);
			this.tpValues.TabIndex = 1;
			this.tpValues.Text = "Values";
			this.tpValues.Visible = false;
			// 
			// dgValues
			// 
			this.dgValues.CaptionVisible = false;
			this.dgValues.DataMember = "";
			this.dgValues.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgValues.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgValues.Location = new System.Drawing.Point(0, 0);
			this.dgValues.Name = "dgValues";
			this.dgValues.ReadOnly = true;
			this.dgValues.Size = new System.Drawing.Size(524, 147);
			this.dgValues.TabIndex = 0;
			// 
			// tpTables
			// 
			this.tpTables.Controls.Add(this.dgTables);
			this.tpTables.Location = new System.Drawing.Point(4, 22);
			this.tpTables.Name = "tpTables";
			this.tpTables.Size = new System.Drawing.Size(524, 147);
			this.tpTables.TabIndex = 2;
			this.tpTables.Text = "Tables";
			this.tpTables.Visible = false;
			// 
			// dgTables
			// 
			this.dgTables.DataMember = "";
			this.dgTables.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgTables.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgTables.Location = new System.Drawing.Point(0, 0);
			this.dgTables.Name = "dgTables";
			this.dgTables.ReadOnly = true;
			this.dgTables.Size = new System.Drawing.Size(524, 147);
			this.dgTables.TabIndex = 0;
			// 
			// tpContent
			// 
			this.tpContent.Controls.Add(this.tcContentQuery);
			this.tpContent.Location = new System.Drawing.Point(4, 22);
			this.tpContent.Name = "tpContent";
			this.tpContent.Size = new System.Drawing.Size(524, 147);
			this.tpContent.TabIndex = 3;
			this.tpContent.Text = "Content";
			// 
			// tcContentQuery
			// 
			this.tcContentQuery.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tcContentQuery.Location = new System.Drawing.Point(0, 0);
			this.tcContentQuery.Name = "tcContentQuery";
			this.tcContentQuery.SelectedIndex = 0;
			this.tcContentQuery.Size = new System.Drawing.Size(524, 147);
			this.tcContentQuery.TabIndex = 0;
			// 
			// pnlTopRight
			// 
			this.pnlTopRight.Controls.Add(this.tcProps);
			this.pnlTopRight.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTopRight.Location = new System.Drawing.Point(0, 0);
			this.pnlTopRight.Name = "pnlTopRight";
			this.pnlTopRight.Size = new System.Drawing.Size(532, 216);
			this.pnlTopRight.TabIndex = 4;
			// 
			// tcProps
			// 
			this.tcProps.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tcProps.Controls.Add(this.tpQuery);
			this.tcProps.Controls.Add(this.tpParam);
			this.tcProps.Controls.Add(this.tpCol);
			this.tcProps.Controls.Add(this.tpFind);
			this.tcProps.Controls.Add(this.tpGet);
			this.tcProps.Controls.Add(this.tpGetTable);
			this.tcProps.Controls.Add(this.tpSubmit);
			this.tcProps.Controls.Add(this.tpSet);
			this.tcProps.Controls.Add(this.tpPage);
			this.tcProps.Controls.Add(this.tpJump);
			this.tcProps.Location = new System.Drawing.Point(0, -23);
			this.tcProps.Name = "tcProps";
			this.tcProps.SelectedIndex = 0;
			this.tcProps.Size = new System.Drawing.Size(536, 242);
			this.tcProps.TabIndex = 0;
			this.tcProps.SelectedIndexChanged += new System.EventHandler(this.tcProps_SelectedIndexChanged);
			// 
			// tpQuery
			// 
			this.tpQuery.Controls.Add(this.tbQueryId);
			this.tpQuery.Controls.Add(this.label1);
			this.tpQuery.Location = new System.Drawing.Point(4, 22);
			this.tpQuery.Name = "tpQuery";
			this.tpQuery.Size = new System.Drawing.Size(528, 216);
			this.tpQuery.TabIndex = 6;
			this.tpQuery.Tag = "Query";
			this.tpQuery.Text = "Query";
			// 
			// tbQueryId
			// 
			this.tbQueryId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbQueryId.Location = new System.Drawing.Point(8, 24);
			this.tbQueryId.Name = "tbQueryId";
			this.tbQueryId.Size = new System.Drawing.Size(508, 20);
			this.tbQueryId.TabIndex = 0;
			this.tbQueryId.Tag = "id";
			this.tbQueryId.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Id";
			// 
			// tpParam
			// 
			this.tpParam.Controls.Add(this.tbParamDefault);
			this.tpParam.Controls.Add(this.label21);
			this.tpParam.Controls.Add(this.tbParamName);
			this.tpParam.Controls.Add(this.label3);
			this.tpParam.Controls.Add(this.tbParamId);
			this.tpParam.Controls.Add(this.label2);
			this.tpParam.Location = new System.Drawing.Point(4, 22);
			this.tpParam.Name = "tpParam";
			this.tpParam.Size = new System.Drawing.Size(528, 216);
			this.tpParam.TabIndex = 7;
			this.tpParam.Tag = "Param";
			this.tpParam.Text = "Param";
			// 
			// tbParamDefault
			// 
			this.tbParamDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbParamDefault.Location = new System.Drawing.Point(8, 104);
			this.tbParamDefault.Name = "tbParamDefault";
			this.tbParamDefault.Size = new System.Drawing.Size(508, 20);
			this.tbParamDefault.TabIndex = 6;
			this.tbParamDefault.Tag = "default";
			this.tbParamDefault.Text = "";
			// 
			// label21
			// 
			this.label21.Location = new System.Drawing.Point(8, 88);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(100, 16);
			this.label21.TabIndex = 7;
			this.label21.Text = "Default";
			// 
			// tbParamName
			// 
			this.tbParamName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbParamName.Location = new System.Drawing.Point(8, 64);
			this.tbParamName.Name = "tbParamName";
			this.tbParamName.Size = new System.Drawing.Size(508, 20);
			this.tbParamName.TabIndex = 4;
			this.tbParamName.Tag = "name req";
			this.tbParamName.Text = "";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 48);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(100, 16);
			this.label3.TabIndex = 5;
			this.label3.Text = "Name";
			// 
			// tbParamId
			// 
			this.tbParamId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbParamId.Location = new System.Drawing.Point(8, 24);
			this.tbParamId.Name = "tbParamId";
			this.tbParamId.Size = new System.Drawing.Size(508, 20);
			this.tbParamId.TabIndex = 2;
			this.tbParamId.Tag = "id req";
			this.tbParamId.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "Id";
			// 
			// tpCol
			// 
			this.tpCol.Controls.Add(this.tbColNode);
			this.tpCol.Controls.Add(this.label18);
			this.tpCol.Controls.Add(this.tbColName);
			this.tpCol.Controls.Add(this.label19);
			this.tpCol.Location = new System.Drawing.Point(4, 22);
			this.tpCol.Name = "tpCol";
			this.tpCol.Size = new System.Drawing.Size(528, 216);
			this.tpCol.TabIndex = 9;
			this.tpCol.Tag = "Col";
			this.tpCol.Text = "Col";
			// 
			// tbColNode
			// 
			this.tbColNode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbColNode.Location = new System.Drawing.Point(8, 64);
			this.tbColNode.Name = "tbColNode";
			this.tbColNode.Size = new System.Drawing.Size(508, 20);
			this.tbColNode.TabIndex = 24;
			this.tbColNode.Tag = "node req";
			this.tbColNode.Text = "";
			// 
			// label18
			// 
			this.label18.Location = new System.Drawing.Point(8, 48);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(100, 16);
			this.label18.TabIndex = 25;
			this.label18.Text = "Node";
			// 
			// tbColName
			// 
			this.tbColName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbColName.Location = new System.Drawing.Point(8, 24);
			this.tbColName.Name = "tbColName";
			this.tbColName.Size = new System.Drawing.Size(508, 20);
			this.tbColName.TabIndex = 22;
			this.tbColName.Tag = "name req";
			this.tbColName.Text = "";
			// 
			// label19
			// 
			this.label19.Location = new System.Drawing.Point(8, 8);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(100, 16);
			this.label19.TabIndex = 23;
			this.label19.Text = "Name";
			// 
			// tpFind
			// 
			this.tpFind.Controls.Add(this.tbFindNode);
			this.tpFind.Controls.Add(this.label4);
			this.tpFind.Location = new System.Drawing.Point(4, 22);
			this.tpFind.Name = "tpFind";
			this.tpFind.Size = new System.Drawing.Size(528, 216);
			this.tpFind.TabIndex = 0;
			this.tpFind.Tag = "Find";
			this.tpFind.Text = "Find";
			// 
			// tbFindNode
			// 
			this.tbFindNode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbFindNode.Location = new System.Drawing.Point(8, 24);
			this.tbFindNode.Name = "tbFindNode";
			this.tbFindNode.Size = new System.Drawing.Size(508, 20);
			this.tbFindNode.TabIndex = 2;
			this.tbFindNode.Tag = "node req";
			this.tbFindNode.Text = "";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 8);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(100, 16);
			this.label4.TabIndex = 3;
			this.label4.Text = "Node";
			// 
			// tpGet
			// 
			this.tpGet.Controls.Add(this.tbGetNode);
			this.tpGet.Controls.Add(this.label7);
			this.tpGet.Controls.Add(this.tbGetName);
			this.tpGet.Controls.Add(this.label8);
			this.tpGet.Location = new System.Drawing.Point(4, 22);
			this.tpGet.Name = "tpGet";
			this.tpGet.Size = new System.Drawing.Size(528, 216);
			this.tpGet.TabIndex = 2;
			this.tpGet.Tag = "Get";
			this.tpGet.Text = "Get";
			// 
			// tbGetNode
			// 
			this.tbGetNode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbGetNode.Location = new System.Drawing.Point(8, 64);
			this.tbGetNode.Name = "tbGetNode";
			this.tbGetNode.Size = new System.Drawing.Size(508, 20);
			this.tbGetNode.TabIndex = 8;
			this.tbGetNode.Tag = "node req";
			this.tbGetNode.Text = "";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(8, 48);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(100, 16);
			this.label7.TabIndex = 9;
			this.label7.Text = "Node";
			// 
			// tbGetName
			// 
			this.tbGetName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbGetName.Location = new System.Drawing.Point(8, 24);
			this.tbGetName.Name = "tbGetName";
			this.tbGetName.Size = new System.Drawing.Size(508, 20);
			this.tbGetName.TabIndex = 6;
			this.tbGetName.Tag = "name req";
			this.tbGetName.Text = "";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(8, 8);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(100, 16);
			this.label8.TabIndex = 7;
			this.label8.Text = "Name";
			// 
			// tpGetTable
			// 
			this.tpGetTable.Controls.Add(this.tbGetTableRows);
			this.tpGetTable.Controls.Add(this.Rows);
			this.tpGetTable.Controls.Add(this.tbGetTableName);
			this.tpGetTable.Controls.Add(this.label16);
			this.tpGetTable.Location = new System.Drawing.Point(4, 22);
			this.tpGetTable.Name = "tpGetTable";
			this.tpGetTable.Size = new System.Drawing.Size(528, 216);
			this.tpGetTable.TabIndex = 5;
			this.tpGetTable.Tag = "GetTable";
			this.tpGetTable.Text = "GetTable";
			// 
			// tbGetTableRows
			// 
			this.tbGetTableRows.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbGetTableRows.Location = new System.Drawing.Point(8, 64);
			this.tbGetTableRows.Name = "tbGetTableRows";
			this.tbGetTableRows.Size = new System.Drawing.Size(508, 20);
			this.tbGetTableRows.TabIndex = 22;
			this.tbGetTableRows.Tag = "rows req";
			this.tbGetTableRows.Text = "";
			// 
			// Rows
			// 
			this.Rows.Location = new System.Drawing.Point(8, 48);
			this.Rows.Name = "Rows";
			this.Rows.Size = new System.Drawing.Size(100, 16);
			this.Rows.TabIndex = 23;
			this.Rows.Text = "Rows";
			// 
			// tbGetTableName
			// 
			this.tbGetTableName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbGetTableName.Location = new System.Drawing.Point(8, 24);
			this.tbGetTableName.Name = "tbGetTableName";
			this.tbGetTableName.Size = new System.Drawing.Size(508, 20);
			this.tbGetTableName.TabIndex = 20;
			this.tbGetTableName.Tag = "name req";
			this.tbGetTableName.Text = "";
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(8, 8);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(100, 16);
			this.label16.TabIndex = 21;
			this.label16.Text = "Name";
			// 
			// tpSubmit
			// 
			this.tpSubmit.Controls.Add(this.tbSubmitAction);
			this.tpSubmit.Controls.Add(this.label11);
			this.tpSubmit.Controls.Add(this.tbSubmitMethod);
			this.tpSubmit.Controls.Add(this.label9);
			this.tpSubmit.Controls.Add(this.tbSubmitPage);
			this.tpSubmit.Controls.Add(this.label10);
			this.tpSubmit.Location = new System.Drawing.Point(4, 22);
			this.tpSubmit.Name = "tpSubmit";
			this.tpSubmit.Size = new System.Drawing.Size(528, 216);
			this.tpSubmit.TabIndex = 3;
			this.tpSubmit.Tag = "Submit";
			this.tpSubmit.Text = "Submit";
			// 
			// tbSubmitAction
			// 
			this.tbSubmitAction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbSubmitAction.Location = new System.Drawing.Point(8, 104);
			this.tbSubmitAction.Name = "tbSubmitAction";
			this.tbSubmitAction.Size = new System.Drawing.Size(508, 20);
			this.tbSubmitAction.TabIndex = 14;
			this.tbSubmitAction.Tag = "action";
			this.tbSubmitAction.Text = "";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(8, 88);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(100, 16);
			this.label11.TabIndex = 15;
			this.label11.Text = "Action";
			// 
			// tbSubmitMethod
			// 
			this.tbSubmitMethod.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbSubmitMethod.Location = new System.Drawing.Point(8, 64);
			this.tbSubmitMethod.Name = "tbSubmitMethod";
			this.tbSubmitMethod.Size = new System.Drawing.Size(508, 20);
			this.tbSubmitMethod.TabIndex = 12;
			this.tbSubmitMethod.Tag = "method";
			this.tbSubmitMethod.Text = "";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(8, 48);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(100, 16);
			this.label9.TabIndex = 13;
			this.label9.Text = "Method";
			// 
			// tbSubmitPage
			// 
			this.tbSubmitPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbSubmitPage.Location = new System.Drawing.Point(8, 24);
			this.tbSubmitPage.Name = "tbSubmitPage";
			this.tbSubmitPage.Size = new System.Drawing.Size(508, 20);
			this.tbSubmitPage.TabIndex = 10;
			this.tbSubmitPage.Tag = "page";
			this.tbSubmitPage.Text = "";
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(8, 8);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(100, 16);
			this.label10.TabIndex = 11;
			this.label10.Text = "Page";
			// 
			// tpSet
			// 
			this.tpSet.Controls.Add(this.tbSetValue);
			this.tpSet.Controls.Add(this.label6);
			this.tpSet.Controls.Add(this.tbSetName);
			this.tpSet.Controls.Add(this.label5);
			this.tpSet.Location = new System.Drawing.Point(4, 22);
			this.tpSet.Name = "tpSet";
			this.tpSet.Size = new System.Drawing.Size(528, 216);
			this.tpSet.TabIndex = 1;
			this.tpSet.Tag = "Set";
			this.tpSet.Text = "Set";
			// 
			// tbSetValue
			// 
			this.tbSetValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbSetValue.Location = new System.Drawing.Point(8, 64);
			this.tbSetValue.Name = "tbSetValue";
			this.tbSetValue.Size = new System.Drawing.Size(507, 20);
			this.tbSetValue.TabIndex = 4;
			this.tbSetValue.Tag = "value req";
			this.tbSetValue.Text = "";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 48);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(100, 16);
			this.label6.TabIndex = 5;
			this.label6.Text = "Value";
			// 
			// tbSetName
			// 
			this.tbSetName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbSetName.Location = new System.Drawing.Point(8, 24);
			this.tbSetName.Name = "tbSetName";
			this.tbSetName.Size = new System.Drawing.Size(507, 20);
			this.tbSetName.TabIndex = 2;
			this.tbSetName.Tag = "name req";
			this.tbSetName.Text = "";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 8);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(100, 16);
			this.label5.TabIndex = 3;
			this.label5.Text = "Name";
			// 
			// tpPage
			// 
			this.tpPage.Controls.Add(this.tbPageTarget);
			this.tpPage.Controls.Add(this.label20);
			this.tpPage.Controls.Add(this.tbPageId);
			this.tpPage.Controls.Add(this.label15);
			this.tpPage.Location = new System.Drawing.Point(4, 22);
			this.tpPage.Name = "tpPage";
			this.tpPage.Size = new System.Drawing.Size(528, 216);
			this.tpPage.TabIndex = 8;
			this.tpPage.Tag = "Page";
			this.tpPage.Text = "Page";
			// 
			// tbPageTarget
			// 
			this.tbPageTarget.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbPageTarget.Location = new System.Drawing.Point(8, 64);
			this.tbPageTarget.Name = "tbPageTarget";
			this.tbPageTarget.Size = new System.Drawing.Size(508, 20);
			this.tbPageTarget.TabIndex = 14;
			this.tbPageTarget.Tag = "target";
			this.tbPageTarget.Text = "";
			// 
			// label20
			// 
			this.label20.Location = new System.Drawing.Point(8, 48);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(100, 16);
			this.label20.TabIndex = 15;
			this.label20.Tag = "";
			this.label20.Text = "Target";
			// 
			// tbPageId
			// 
			this.tbPageId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbPageId.Location = new System.Drawing.Point(8, 24);
			this.tbPageId.Name = "tbPageId";
			this.tbPageId.Size = new System.Drawing.Size(508, 20);
			this.tbPageId.TabIndex = 12;
			this.tbPageId.Tag = "id req";
			this.tbPageId.Text = "";
			// 
			// label15
			// 
			this.label15.Location = new System.Drawing.Point(8, 8);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(100, 16);
			this.label15.TabIndex = 13;
			this.label15.Text = "Id";
			// 
			// tpJump
			// 
			this.tpJump.Controls.Add(this.tbJumpTarget);
			this.tpJump.Controls.Add(this.label12);
			this.tpJump.Controls.Add(this.tbJumpNode);
			this.tpJump.Controls.Add(this.label13);
			this.tpJump.Controls.Add(this.tbJumpPage);
			this.tpJump.Controls.Add(this.label14);
			this.tpJump.Location = new System.Drawing.Point(4, 22);
			this.tpJump.Name = "tpJump";
			this.tpJump.Size = new System.Drawing.Size(528, 216);
			this.tpJump.TabIndex = 4;
			this.tpJump.Tag = "Jump";
			this.tpJump.Text = "Jump";
			// 
			// tbJumpTarget
			// 
			this.tbJumpTarget.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbJumpTarget.Location = new System.Drawing.Point(8, 104);
			this.tbJumpTarget.Name = "tbJumpTarget";
			this.tbJumpTarget.Size = new System.Drawing.Size(508, 20);
			this.tbJumpTarget.TabIndex = 20;
			this.tbJumpTarget.Tag = "target";
			this.tbJumpTarget.Text = "";
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(8, 88);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(100, 16);
			this.label12.TabIndex = 21;
			this.label12.Text = "Target";
			// 
			// tbJumpNode
			// 
			this.tbJumpNode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbJumpNode.Location = new System.Drawing.Point(8, 64);
			this.tbJumpNode.Name = "tbJumpNode";
			this.tbJumpNode.Size = new System.Drawing.Size(508, 20);
			this.tbJumpNode.TabIndex = 18;
			this.tbJumpNode.Tag = "node";
			this.tbJumpNode.Text = "";
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(8, 48);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(100, 16);
			this.label13.TabIndex = 19;
			this.label13.Text = "Node";
			// 
			// tbJumpPage
			// 
			this.tbJumpPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tbJumpPage.Location = new System.Drawing.Point(8, 24);
			this.tbJumpPage.Name = "tbJumpPage";
			this.tbJumpPage.Size = new System.Drawing.Size(508, 20);
			this.tbJumpPage.TabIndex = 16;
			this.tbJumpPage.Tag = "page req";
			this.tbJumpPage.Text = "";
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(8, 8);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(100, 16);
			this.label14.TabIndex = 17;
			this.label14.Text = "Page";
			// 
			// dlgOpen
			// 
			this.dlgOpen.DefaultExt = "htq";
			this.dlgOpen.Filter = "XML Files|*.xml|HTQ Files|*.htq";
			this.dlgOpen.FilterIndex = 2;
			this.dlgOpen.Title = "Open HTTP Query Configuration File";
			// 
			// dlgSave
			// 
			this.dlgSave.DefaultExt = "xml";
			this.dlgSave.Filter = "XML Files|*.xml|HTQ Files|*.htq";
			// 
			// tvNodes
			// 
			this.tvNodes.ContextMenu = this.mnuTree;
			this.tvNodes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tvNodes.HideSelection = false;
			this.tvNodes.HotTracking = true;
			this.tvNodes.ImageIndex = -1;
			this.tvNodes.Location = new System.Drawing.Point(0, 0);
			this.tvNodes.Name = "tvNodes";
			this.tvNodes.SelectedImageIndex = -1;
			this.tvNodes.Size = new System.Drawing.Size(160, 393);
			this.tvNodes.TabIndex = 3;
			this.tvNodes.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvNodes_MouseDown);
			this.tvNodes.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvNodes_AfterSelect);
			// 
			// mnuRegister
			// 
			this.mnuRegister.Index = 0;
			this.mnuRegister.Text = "&Register";
			this.mnuRegister.Click += new System.EventHandler(this.mnuRegister_Click);
			// 
			// MainDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(704, 393);
			this.Controls.Add(this.tvNodes);
			this.Controls.Add(this.splMain);
			this.Controls.Add(this.pnlRight);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mnuMain;
			this.Name = "MainDlg";
			this.Text = "Query Maker";
			this.Load += new System.EventHandler(this.MainDlg_Load);
			this.pnlRight.ResumeLayout(false);
			this.pnlBottomRight.ResumeLayout(false);
			this.tcMain.ResumeLayout(false);
			this.tpParseLog.ResumeLayout(false);
			this.tpValues.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgValues)).EndInit();
			this.tpTables.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgTables)).EndInit();
			this.tpContent.ResumeLayout(false);
			this.pnlTopRight.ResumeLayout(false);
			this.tcProps.ResumeLayout(false);
			this.tpQuery.ResumeLayout(false);
			this.tpParam.ResumeLayout(false);
			this.tpCol.ResumeLayout(false);
			this.tpFind.ResumeLayout(false);
			this.tpGet.ResumeLayout(false);
			this.tpGetTable.ResumeLayout(false);
			this.tpSubmit.ResumeLayout(false);
			this.tpSet.ResumeLayout(false);
			this.tpPage.ResumeLayout(false);
			this.tpJump.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new MainDlg());
		}

		/// <summary>
		/// Hooks every property text box to the validation handlers, then reads the drive serial
		/// and checks for a licence file in the current directory.
		/// </summary>
		private void MainDlg_Load(object sender, System.EventArgs e)
		{
			foreach (TabPage oTab in tcProps.TabPages)
			{
				foreach (Control oChild in oTab.Controls)
				{
					// Exact type test: only plain TextBox children are hooked, and labels are
					// skipped.
					if (oChild.GetType() == typeof(TextBox))
					{
						TextBox oText = (TextBox)oChild;

						oText.Validated +=new EventHandler(Prop_Validated);
						oText.Validating +=new System.ComponentModel.CancelEventHandler(Prop_Validating);
					}
				}
			}

			// *** Grab hardware serial number
			System.Management.ManagementObject disk = new System.Management.ManagementObject("win32_logicaldisk.deviceid=\"c:\"");
			// Get loads the WMI instance so the indexer below can read its properties.
			disk.Get();
			this.m_sDriveSN = disk["VolumeSerialNumber"].ToString();

			if (File.Exists("QueryMaker.lic")) 
			{
				StreamReader file = File.OpenText("QueryMaker.lic");
				string content = file.ReadToEnd();
				file.Close();

				// The licence file is stored encrypted and must decrypt to XML whose root is
				// HttpQueryLic; any other root leaves the program unregistered.
				Cryptor crypt = new Cryptor();
				content = crypt.DecryptMessage(content, "");
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(content);
				if (doc.DocumentElement.Name != "HttpQueryLic") 
				{
					return;
				}

				// Both serials are trimmed before comparing, so surrounding spaces in either do
				// not matter.
				string sKey = doc.DocumentElement.Attributes["drivesn"].Value;
				if (m_sDriveSN.Trim() != sKey.Trim()) 
				{
					return;
				}
				m_bRegistered =true;
			}
		}

		private void mnuOpen_Click(object sender, System.EventArgs e)
		{
			dlgOpen.FilterIndex = 2;
			dlgOpen.DefaultExt = "htq";
			if (dlgOpen.ShowDialog(this) == DialogResult.Cancel)
				return;

			// LoadDoc(string) assigns m_oDoc as it goes, so the previous document is kept here and
			// restored if reading, decrypting or parsing fails.
			XmlDocument oDoc = m_oDoc;
			try
			{
				LoadDoc(dlgOpen.FileName);
			}
			catch (Exception ex)
			{
				// *** Keep the open document
				m_oDoc = oDoc;
				MessageBox.Show(this, ex.Message);
				return;
			}
			// File name and caption change only after a successful load; LoadDoc() then rebuilds
			// the tree from the new document.
			m_sFileName = dlgOpen.FileName;
			this.Text = "Query Maker [" +m_sFileName+ "]";
			LoadDoc();
		}

		/// <summary>
		/// Returns an attribute's value and creates the attribute when it is missing: id and name
		/// default to new, node to a dot, and any other name gets an empty value. Merely loading or
		/// labelling a node can therefore change the document.
		/// </summary>
		string GetRequiredAttribute(XmlNode oNode, string sName)
		{
			XmlAttribute oAtt = oNode.Attributes[sName];
			if (oAtt == null)
			{
				oAtt = m_oDoc.CreateAttribute(sName);
				switch (sName)
				{
					case "id":
						oAtt.Value = "new";
						break;
					case "node":
						oAtt.Value = ".";
						break;
					case "name":
						oAtt.Value = "new";
						break;
				}
				oNode.Attributes.Append(oAtt);
			}

			return oAtt.Value;
		}

		/// <summary>
		/// Rebuilds the whole tree: clears it, loads each Query child of the root element and
		/// expands everything; other root children are not shown.
		/// </summary>
		void LoadDoc()
		{
			tvNodes.Nodes.Clear();

			XmlNodeList oQueries = m_oDoc.DocumentElement.SelectNodes("Query");
			foreach (XmlNode oQuery in oQueries)
			{
				LoadQuery(oQuery);
			}
			tvNodes.ExpandAll();
		}

		private void LoadQuery(XmlNode oQuery)
		{
			// LoadGeneralNodes skips Params elements, so LoadParams adds a Params node of its own
			// and inserts it first under the query.
			TreeNode tnQuery = this.LoadGeneralNodes(oQuery, null);

			LoadParams(oQuery, tnQuery);
		}

		private void LoadParams(XmlNode oQuery, TreeNode tnQuery)
		{
			TreeNode tnParams = new TreeNode("Params");
			tnQuery.Nodes.Insert(0, tnParams);
			XmlNode oParams = oQuery.SelectSingleNode("Params");
			// Tag is the Params element, or null if the query has none, in which case selecting
			// this node edits nothing.
			tnParams.Tag = oParams;
			// Only Param elements directly under Params are listed, each labelled by its id.
			XmlNodeList oParamList = oQuery.SelectNodes("Params/Param");
			foreach (XmlNode oParam in oParamList)
			{
				LoadParam(oParam, tnParams);
			}
		}

		private void LoadParam(XmlNode oParam, TreeNode tnParams)
		{
			string strId = GetRequiredAttribute(oParam, "id");
			TreeNode tn = tnParams.Nodes.Add(strId);
			tn.Tag = oParam;
		}

		/// <summary>
		/// Adds a tree node for oNode under tnNode, or at the top when tnNode is null, and recurses
		/// into every child. It returns the new node, or null when the node is skipped.
		/// </summary>
		private TreeNode LoadGeneralNodes(XmlNode oNode, TreeNode tnNode)
		{
			string sName = NameNode(oNode);
			// Params is skipped because LoadParams builds it; recursion stops here, so its Param
			// children are skipped too.
			if (sName == "" || sName == null || sName == "Params")
			{
				return null;
			}

			TreeNode tn = null;
			// A null parent means a top-level call, which is only valid for a Query element; Paste
			// calls this with a parent.
			if (tnNode == null)
			{
				if (oNode.Name != "Query")
				{
					throw new Exception("Expected Query node at root of tree.");
				}
				tn = tvNodes.Nodes.Add(sName);
			}
			else
			{
				tn = tnNode.Nodes.Add(sName);
			}

			tn.Tag = oNode;

			// Every child is visited, including text and comment nodes, which get their XML node
			// name such as #text as a label through NameNode's default case.
			foreach (XmlNode cNode in oNode.ChildNodes)
			{
				LoadGeneralNodes(cNode, tn);
			}

			return tn;
		}

		/// <summary>
		/// Builds the tree label from the element name and its key attribute. For example, a Page
		/// with id login and target main becomes Page: login (main). Calling it may add a missing
		/// required attribute through GetRequiredAttribute.
		/// </summary>
		private string NameNode(XmlNode oNode)
		{
			string sName = ""; 
			switch (oNode.Name)
			{
				case "Query":
					sName = "Query: " + GetRequiredAttribute(oNode, "id");
					break;
				case "Param":
					sName = GetRequiredAttribute(oNode, "id");
					break;
				case "Params":
					sName = "Params";
					break;
				case "Page":
					sName = "Page: "+ GetRequiredAttribute(oNode, "id");
					if (oNode.Attributes["target"] != null)
					{
						sName = sName +" ("+oNode.Attributes["target"].Value +")";
					}
					break;
				case "Find":
					sName = "Find: " + GetRequiredAttribute(oNode, "node");
					break;
				case "Set":
					sName = "Set: " +GetRequiredAttribute(oNode, "name");
					break;
				case "Get":
					sName = "Get: " +GetRequiredAttribute(oNode, "name");
					break;
				case "GetTable":
					sName = "GetTable: " +GetRequiredAttribute(oNode, "name");
					break;
				case "Col":
					sName = "Col: " +GetRequiredAttribute(oNode, "name");
					break;
				default:
					sName = oNode.Name;
					break;
			}
			return sName;
		}

		private void tcProps_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Points m_oCurrentNode at the XmlNode behind the selection and selects the tab whose Tag
		/// equals the element name. It then fills each text box with the trimmed value of its
		/// attribute, or empty text when the attribute is missing.
		/// </summary>
		private void tvNodes_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			m_tvCurrentNode = e.Node;
			// *** mono selects no node once the selected one is removed
			if (m_tvCurrentNode == null)
			{
				m_oCurrentNode = null;
				return;
			}
			m_oCurrentNode = (XmlNode) m_tvCurrentNode.Tag;

			// A Params tree node whose query has no Params element has a null Tag and stops here.
			if (m_oCurrentNode == null)
				return;

			string sTagName = m_oCurrentNode.Name;

			TabPage oTab = null;
			foreach (TabPage aTab in tcProps.TabPages)
			{
				if (aTab.Tag.ToString() == sTagName)
				{
					tcProps.SelectedTab = aTab;
					oTab = aTab;
					break;
				}
			}
			// Element names without a tab leave the previous tab and its text showing;
			// Prop_Validated guards against writing those back.
			if (oTab == null)
				return;

			foreach (Control oChild in oTab.Controls)
			{
				if (oChild.GetType() == typeof(TextBox))
				{
					TextBox oText = (TextBox) oChild;

					// The Tag holds the attribute name, optionally followed by words such as req,
					// and only the first word is used; for example, name req reads the name
					// attribute.
					string sTag = (string) oText.Tag;
					string[] sFields = sTag.Split(' ');
					sTag = sFields[0];

					string sValue = "";
					if (m_oCurrentNode.Attributes[sTag] != null)
					{
						sValue = m_oCurrentNode.Attributes[sTag].Value.Trim();
					}
					oText.Text = sValue;
				}
			}
		}

		private void Prop_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{	
		}

		/// <summary>
		/// Writes a text box back to the current node when its trimmed text differs from the
		/// trimmed stored value, then relabels the tree node so labels such as Find or Get follow
		/// the edit.
		/// </summary>
		private void Prop_Validated(object sender, System.EventArgs e)
		{
			if (m_oCurrentNode == null)
				return;

			TextBox oEdit = (TextBox) sender;	
			TabPage pPage = (TabPage) oEdit.Parent;

			string sPageTag = (string) pPage.Tag;
			// *** A node without a tab of its own still shows the last tab
			if (sPageTag != m_oCurrentNode.Name)
				return;
			string sTag = (string) oEdit.Tag;
			string[] sFields = sTag.Split(' ');
			sTag = sFields[0];

			string sOldValue = "";
			if (m_oCurrentNode.Attributes[sTag] != null)
			{
				sOldValue = m_oCurrentNode.Attributes[sTag].Value.Trim();
			}
			
			if(oEdit.Text.Trim() != sOldValue) 
			{
				// Appending an attribute with an existing name replaces the old one, so this
				// updates in place rather than adding a duplicate. Clearing a box writes an empty
				// attribute rather than removing it.
				XmlAttribute oAtt = m_oDoc.CreateAttribute(sTag);
				oAtt.Value = oEdit.Text.Trim();
				m_oCurrentNode.Attributes.Append(oAtt);
			}
			m_tvCurrentNode.Text = NameNode(m_oCurrentNode);
		}

		/// <summary>
		/// With no file name this asks for one, as Save As does, but Save always writes encrypted,
		/// whatever extension is chosen or was opened.
		/// </summary>
		private void mnuSave_Click(object sender, System.EventArgs e)
		{
			if (m_oDoc == null)
				return;

			if (m_sFileName == "")
			{
				dlgSave.FilterIndex = 2;
				dlgSave.DefaultExt = "htq";
				if (dlgSave.ShowDialog(this) == DialogResult.Cancel)
					return;

				m_sFileName = dlgSave.FileName;
			}
			this.SaveDoc(m_sFileName, true);
			this.Text = "Query Maker [" +m_sFileName+ "]";
		}

		/// <summary>
		/// Plain files are recognised by the text &lt;HttpQuery anywhere in the content and parsed
		/// straight from the file. Anything else is treated as encrypted text, decrypted with
		/// Cryptor and parsed from the result.
		/// </summary>
		private void LoadDoc(string sFileName)
		{
			// *** Load file
			StreamReader file = File.OpenText(sFileName);
			string content = file.ReadToEnd();
			file.Close();

			// *** Check for unencrypted file
			try 
			{
				if (content.IndexOf("<HttpQuery") >= 0) 
				{
					m_oDoc = new XmlDocument();
					// Clearing XmlResolver stops the parser from fetching external DTDs or
					// entities.
					m_oDoc.XmlResolver = null;
					m_oDoc.Load(sFileName);
					return;
				}
			} 
			catch 
			{
				throw;
			}

			// *** Decrypt
			Cryptor crypt = new Cryptor();
			content = crypt.DecryptMessage(content, "");

			m_oDoc = new XmlDocument();
			m_oDoc.XmlResolver = null;
			m_oDoc.LoadXml(content);
		}

		/// <summary>
		/// Stamps the root element with registered set to true or false before serializing, so the
		/// saved file records the licence state. The stamp stays in m_oDoc, and appending replaces
		/// any earlier registered attribute.
		/// </summary>
		private void SaveDoc(string sFileName, bool bEncrypt)
		{
			XmlAttribute oReg = m_oDoc.CreateAttribute("registered");
			m_oDoc.DocumentElement.Attributes.Append(oReg);
			oReg.Value = "false";
			if (this.m_bRegistered) 
			{
				oReg.Value = "true";
			}

			string sContent = m_oDoc.OuterXml;
			if (bEncrypt) 
			{
				Cryptor crypt = new Cryptor();
				sContent = crypt.EncryptMessage(sContent, 
					"");
			}

			// CreateText overwrites an existing file and writes UTF-8 text.
			StreamWriter file = File.CreateText(sFileName);
			file.Write(sContent);
			file.Close();
		}

		private void mnuSaveAs_Click(object sender, System.EventArgs e)
		{
			if (m_oDoc == null)
				return;

			dlgSave.FilterIndex = 2;
			dlgSave.DefaultExt = "htq";
			if (dlgSave.ShowDialog(this) == DialogResult.Cancel)
				return;

			m_sFileName = dlgSave.FileName;
			// The extension decides the format: .htq, in any letter case, is written encrypted,
			// and any other extension is written as plain XML.
			if (Path.GetExtension(m_sFileName).ToLower() == ".htq") 
			{
				this.SaveDoc(m_sFileName, true);
			} 
			else 
			{
				this.SaveDoc(m_sFileName, false);
			}
			this.Text = "Query Maker [" +m_sFileName+ "]";
		}

		private void mnuSaveAsXML_Click(object sender, System.EventArgs e)
		{
			if (m_oDoc == null)
				return;

			dlgSave.FilterIndex = 1;
			dlgSave.DefaultExt = "xml";
			if (dlgSave.ShowDialog(this) == DialogResult.Cancel)
				return;

			m_sFileName = dlgSave.FileName;
			this.SaveDoc(m_sFileName, false);
			this.Text = "Query Maker [" +m_sFileName+ "]";
		}

		/// <summary>
		/// Hides every Add submenu item, then shows only the child kinds allowed under the selected
		/// element. Query takes Page, Params takes Param, Page takes Find, Find takes Find, Get,
		/// Set, Submit, GetTable and Jump, and GetTable takes Col.
		/// </summary>
		private void mnuTree_Popup(object sender, System.EventArgs e)
		{
			foreach (MenuItem oItem in mnuTree.MenuItems[0].MenuItems)
			{
				oItem.Visible = false;
			}
			if (m_oCurrentNode == null)
				return;
	
			switch (m_oCurrentNode.Name)
			{
				case "Query":
					ShowAddMenuItem("Page");
					break;

				case "Params":
					ShowAddMenuItem("Param");
					break;

				case "Page":
					ShowAddMenuItem("Find");
					break;

				case "Find":
					ShowAddMenuItem("Find");
					ShowAddMenuItem("Get");
					ShowAddMenuItem("Set");
					ShowAddMenuItem("Submit");
					ShowAddMenuItem("GetTable");
					ShowAddMenuItem("Jump");
					break;

				case "GetTable":
					ShowAddMenuItem("Col");
					break;
			}
		}

		/// <summary>
		/// Matches by menu text, so the Add item texts must equal the element names that AddTag
		/// creates.
		/// </summary>
		private void ShowAddMenuItem(string sName)
		{
			foreach (MenuItem oItem in mnuTree.MenuItems[0].MenuItems)
			{
				if (oItem.Text == sName)
				{
					oItem.Visible = true;
				}
			}
		}

		/// <summary>
		/// A left click first pushes every text box on the current tab through Prop_Validated, so
		/// typed edits reach the old node before the selection moves.
		/// </summary>
		private void tvNodes_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				TabPage oTab = tcProps.SelectedTab;
				foreach (Control oChild in oTab.Controls)
				{
					if (oChild.GetType() == typeof(TextBox))
					{
						Prop_Validated(oChild, null);
					}
				}
			}

			// A right click selects the node under the pointer, so the context menu acts on that
			// node.
			if (e.Button == MouseButtons.Right)
			{
				// *** Get the node that the user has clicked
				TreeNode oCurrent = this.tvNodes.GetNodeAt(e.X, e.Y);

				// *** Only if we're over a node
				if (oCurrent != null)
				{
					// *** Select it
					this.tvNodes.SelectedNode = oCurrent;
				}
			}
		}

		/// <summary>
		/// Creates an element named by the clicked menu item's text and appends it to the current
		/// XML node and tree node. Selecting it then fires AfterSelect and shows its tab. For
		/// example, Find gets node set to a dot by NameNode and is labelled Find: .
		/// </summary>
		private void AddTag(object sender, System.EventArgs e)
		{
			MenuItem oMI = (MenuItem) sender;
			string sName = oMI.Text;
			if (m_oCurrentNode == null)
				return;

			// *** Figure out what kind of tag to add
			XmlElement oElement = m_oDoc.CreateElement(sName);

			// *** Append it
			m_oCurrentNode.AppendChild(oElement);

			// *** Label it
			string sLabel = NameNode(oElement);

			// *** Add the node
			TreeNode tnNew = m_tvCurrentNode.Nodes.Add(sLabel);
			tnNew.Tag = oElement;
			tvNodes.SelectedNode = tnNew;
		}

		/// <summary>
		/// Asks first, then removes the element from its XML parent and the node from the tree,
		/// together with their children.
		/// </summary>
		private void mnuRemove_Click(object sender, System.EventArgs e)
		{
			if (m_oCurrentNode == null)
				return;

			if (MessageBox.Show(this, "Delete selected node?", "Delete?", 
				MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
				return;
			
			this.m_oCurrentNode.ParentNode.RemoveChild(m_oCurrentNode);
			this.m_tvCurrentNode.Remove();
		}

		private void mnuNewQuery_Click(object sender, System.EventArgs e)
		{
			// *** No document yet: a new one holds the new query
			if (m_oDoc == null)
			{
				mnNew_Click(sender, e);
				return;
			}

			// Appends a Query with id New Query and an empty Params element to the root, then adds
			// only that query to the tree.
			XmlElement oQuery = m_oDoc.CreateElement("Query");
			m_oDoc.DocumentElement.AppendChild(oQuery);
			XmlAttribute oId = m_oDoc.CreateAttribute("id");
			oId.Value = "New Query";
			oQuery.Attributes.Append(oId);

			// *** Now load it into the tree
			XmlNode oParams = m_oDoc.CreateElement("Params");
			oQuery.AppendChild(oParams);

			this.LoadQuery(oQuery);
		}

		/// <summary>
		/// Walks up from the selection to the enclosing Query and runs it by id against an
		/// encrypted copy of the whole document, so other queries and unsaved edits are included.
		/// </summary>
		private void mnuExecute_Click(object sender, System.EventArgs e)
		{
			if (m_oCurrentNode == null)
				return;

			// *** Find Query ancestor
			XmlNode oNode = m_oCurrentNode;
			while (oNode.Name != "Query" && oNode != null)
			{
				oNode = oNode.ParentNode;
			}
			if (oNode == null)
				return;

			lbLog.Items.Clear();

			// *** Get Query Id
			string sQuery = oNode.Attributes["id"].Value;

			// *** Encrypt doc
			string sContent = m_oDoc.OuterXml;
			Cryptor crypt = new Cryptor();
			string sEContent = crypt.EncryptMessage(sContent, 
				"");

			// *** Create a memory buffer of the memory
			MemoryStream oMem = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(sEContent));

			// *** Create a Query out of it
			Query oQ = new Query(oMem);
			// Parse messages go to the log while Execute runs; an HQException ends the run with
			// its message as the last log line and leaves the grids unchanged.
			oQ.OnParseEvent +=new ParseEventHandler(ParseEvent);
			try
			{
				oQ.Execute(sQuery);
			}
			catch (HQException ex)
			{
				lbLog.Items.Add(ex.Message);
				return;
			}

			dgTables.DataSource = oQ.TableData;
			
			// Values are flattened into a two-column Field/Value table with one row per key.
			DataSet oDataSet = new DataSet("Values");
			DataTable pValues = oDataSet.Tables.Add("Values");
			pValues.Columns.Add("Field");
			pValues.Columns.Add("Value");

			foreach (string sKey in oQ.Values.Keys)
			{	
				DataRow oRow = pValues.NewRow();
				oRow[0] = sKey;
				oRow[1] = oQ.Values[sKey];
				pValues.Rows.Add(oRow);
			}

			// Old content tabs are cleared, then each XHTML key gets its own tab with a
			// RichTextBox holding that content.
			tcContentQuery.TabPages.Clear();
			foreach (string sKey in oQ.XHTML.Keys)
			{
				TabPage oTab = new TabPage(sKey);
				tcContentQuery.TabPages.Add(oTab);
				RichTextBox oBox = new RichTextBox();
				oTab.Controls.Add(oBox);
				oBox.Dock = DockStyle.Fill;
				oBox.Text =oQ.XHTML[sKey];
			}

			dgValues.DataSource = pValues;

			// *** The DataSet shows as one row (mono's Expand has no -1 for all rows)
			dgTables.Expand(0);
		}

		/// <summary>
		/// Adds each parse message from the query to the log list.
		/// </summary>
		protected void ParseEvent(object sender, ParseEventArgs args)
		{
			lbLog.Items.Add(args.Message);
		}

		/// <summary>
		/// Copies the selected element and its subtree as XML text, which Paste reads back.
		/// </summary>
		private void mnuCopy_Click(object sender, System.EventArgs e)
		{
			if (m_oCurrentNode == null)
				return;

			Clipboard.SetDataObject(m_oCurrentNode.OuterXml);
		}

		/// <summary>
		/// Parses clipboard text as a standalone XML document and imports its root. It appends the
		/// root only if that element may go under the selected node, using the same rules as the
		/// Add menu.
		/// </summary>
		private void mnuPaste_Click(object sender, System.EventArgs e)
		{
			if (m_oCurrentNode == null)
				return;

			IDataObject objData = Clipboard.GetDataObject();
			if(objData.GetDataPresent(DataFormats.Text)) 
			{
				string sData = (string) objData.GetData(DataFormats.Text);

				XmlDocument oDoc = new XmlDocument();
				oDoc.XmlResolver = null;
				try
				{
					oDoc.LoadXml(sData);
				}
				catch (XmlException)
				{
					MessageBox.Show(this, "The clipboard holds no XML node.");
					return;
				}
				// ImportNode deep-copies the root into m_oDoc, which AppendChild requires because
				// the node came from another document.
				XmlNode oImport = m_oDoc.ImportNode(oDoc.DocumentElement, true);
				bool bCanInsert = false;
				switch (m_oCurrentNode.Name)
				{
					case "Query":
						bCanInsert = this.TestInsert("Page", oImport, bCanInsert);
						break;

					case "Params":
						bCanInsert = this.TestInsert("Param", oImport, bCanInsert);
						break;

					case "Page":
						bCanInsert = this.TestInsert("Find", oImport, bCanInsert);
						break;

					case "Find":
						bCanInsert = this.TestInsert("Find", oImport, bCanInsert);
						bCanInsert = this.TestInsert("Get", oImport, bCanInsert);
						bCanInsert = this.TestInsert("Set", oImport, bCanInsert);
						bCanInsert = this.TestInsert("Submit", oImport, bCanInsert);
						bCanInsert = this.TestInsert("GetTable", oImport, bCanInsert);
						bCanInsert = this.TestInsert("Jump", oImport, bCanInsert);
						break;
					
					case "GetTable":
						bCanInsert = this.TestInsert("Col", oImport, bCanInsert);
						break;
				} 

				if (!bCanInsert) 
				{
					MessageBox.Show(this, "A "+ oImport.Name +" node may not be inserted in a "+m_oCurrentNode.Name+" node.");
					return;
				}

				m_oCurrentNode.AppendChild(oImport);
				// Builds tree nodes for the pasted subtree under the current tree node.
				LoadGeneralNodes(oImport, m_tvCurrentNode);
			}
		}

		/// <summary>
		/// Accumulates over several calls: once any tag has matched, the result stays true. For
		/// example, pasting Get under Find fails the Find test, matches Get, and stays true through
		/// Jump.
		/// </summary>
		private bool TestInsert(string sTag, XmlNode oNode, bool bCanInsert)
		{
			if (bCanInsert) 
				return true;

			if (oNode.Name == sTag) 
				return true;

			// *** Else false
			return false;
		}

		/// <summary>
		/// Asks before discarding an existing document, then replaces its content with one empty
		/// query and clears the file name so the next Save asks for a path.
		/// </summary>
		private void mnNew_Click(object sender, System.EventArgs e)
		{
			if (m_oDoc != null) 
			{
				if (MessageBox.Show(this, "Creating a new configuration file will discard current changes. Continue?", "Create New?", 
					MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
					return;
			} 
			else 
			{
				m_oDoc = new XmlDocument();
			}

			m_oDoc.LoadXml("<HttpQuery><Query id='New Query'><Params></Params></Query></HttpQuery>");
			m_sFileName = "";
			this.LoadDoc();
		}

		private void mnuShowKey_Click(object sender, System.EventArgs e)
		{
			string sContent = "someone@vendor.example";
			Cryptor crypt = new Cryptor();
			string sEContent = crypt.EncryptMessage(sContent, 
				"YOUR_ENCRYPTION_KEY");
			MessageBox.Show(this, sEContent);
		}

		private void mnuRegister_Click(object sender, System.EventArgs e)
		{
			// The Register dialog gets the drive serial; only a successful registration sets the
			// flag, and a cancelled dialog keeps the current state.
			Register oReg = new Register(this.m_sDriveSN);
			oReg.ShowDialog();

			if (oReg.Registered) 
			{
				this.m_bRegistered = true;
			}
		}

		private void mnuAbout_Click(object sender, System.EventArgs e)
		{
			// About shows the version string and the registration state.
			About dlgAbout = new About("1.1", this.m_bRegistered);
			dlgAbout.ShowDialog();
		}
	}
}
