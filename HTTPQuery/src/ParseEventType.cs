using System;

namespace HTTPQuery
{
	/// <summary>
	/// Kinds of parse events
	/// </summary>
	public enum ParseEventType
	{
		Information,
		Error,
		Navigation,
		Query,
		Page
	}
}
