/*
 * Defines hub connection outcomes and SMS directions, and maps each direction to a Japanese label,
 * returning empty for any other value.
 */
namespace MelvoVik.Client.Enums;

public enum HubConnectResult
{
    none = 0
    ,success = 1
    ,failed = 400
    ,failed_401 = 401
}
public enum SmsDirection
{
	Send = 1
	,Recieve = -1
}

public static class EnumExtensions
{
	public static string ToStringJp(this SmsDirection t)
	{
		switch (t)
		{
			case SmsDirection.Send:
				return "送信";
			case SmsDirection.Recieve:
				return "受信";
			default:
				return "";
		}
	}

}
