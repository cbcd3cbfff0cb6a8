/*
 * The two states a broadcast change can report: on or off.
 */
namespace AirplayLibWrapper
{
	public enum BoardcastType
	{
		BRDCAST_TYPE_ON,
		BRDCAST_TYPE_OFF
	}
}
