using System;

namespace HTTPQuery
{
	/// <summary>
	/// Query Exceptions
	/// </summary>
	public class HQException : Exception
	{

		public HQException(string sMsg) : base(sMsg)
		{

		}


	}
}
