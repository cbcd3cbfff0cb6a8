/*
 * Event data for a broadcast change, holding whether broadcasting turned on or off.
 */
using System;

namespace AirplayLibWrapper
{
	public class BoardcastEventArgs : EventArgs
	{
		public BoardcastEventArgs(BoardcastType boardcastType)
		{
			this.BoardcastType = boardcastType;
		}

		public BoardcastType BoardcastType { get; }
	}
}
