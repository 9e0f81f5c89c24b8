/*
 * Command-line runner: loads a query file, echoes every parse event to the console, optionally
 * saves each page's XHTML to a folder, runs the named query, then prints its values and each
 * table's rows. The exit code is 2 for too few arguments, 1 for an HQException and 0 on success;
 * other exceptions are not caught.
 */
using System;
using System.Data;

using HTTPQuery;

namespace RunQuery
{
	/// <summary>
	/// Runs one query of an HTTP query configuration file and prints what it found:
	/// RunQuery file.htq queryId [XHTML folder]
	/// </summary>
	class Program
	{
		static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.WriteLine("Usage: RunQuery file.htq queryId [XHTML folder]");
				return 2;
			}

			try
			{
				Query oQuery = new Query(args[0]);
				oQuery.OnParseEvent += new ParseEventHandler(ParseEvent);
				if (args.Length > 2)
				{
					oQuery.XHTMLPath = args[2];
				}
				oQuery.Execute(args[1]);

				foreach (string sKey in oQuery.Values.Keys)
				{
					Console.WriteLine(sKey + " = " + oQuery.Values[sKey]);
				}

				foreach (DataTable oTable in oQuery.TableData.Tables)
				{
					Console.WriteLine("Table " + oTable.TableName);
					foreach (DataRow oRow in oTable.Rows)
					{
						Console.WriteLine(string.Join(" | ", oRow.ItemArray));
					}
				}
			}
			catch (HQException e)
			{
				Console.WriteLine("HQException: " + e.Message);
				return 1;
			}

			return 0;
		}

		static void ParseEvent(object sender, ParseEventArgs e)
		{
			Console.WriteLine(e.Type + ": " + e.Message);
		}
	}
}
