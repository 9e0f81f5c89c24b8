using System;

namespace HTTPQuery
{
	//handler for Query.OnParseEvent
	public delegate void ParseEventHandler(object sender, ParseEventArgs e);
}
