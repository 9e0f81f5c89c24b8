using System;

namespace  HTTPQuery
{
	public class ParseEventArgs : EventArgs
	{
		//member variables
		private string m_sMsg = "";

		private ParseEventType m_eType = ParseEventType.Information;

		//constructor stores the event type and message
		public ParseEventArgs(ParseEventType eType, string sMsg )
		{
			m_sMsg = sMsg;

			m_eType = eType;
		}



		public string Message 
		{
			get{return m_sMsg;}
		}

		public ParseEventType Type
		{
			get{return m_eType;}
		}


	}
}
